//游戏数据改变的类型（GameData.OnGameDataChange）
public enum DataType
{
    /// <summary>
    /// Members take the values 0 to 8 in order, so inserting one renumbers every member after it.
    /// </summary>
    Coins,
    Diamonds,
    Exp,
    Grade,
    DoubleReward,
    DoubleBuild,
    Products,
    Everything,
    kUserMoney,
}
