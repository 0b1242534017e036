namespace LitJson { }
