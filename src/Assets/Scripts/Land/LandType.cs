//土地的状态
public enum LandType
{
    //未拥有，也不可购买
    None,
    //已拥有
    Owned,
    //可购买
    Selling
}
