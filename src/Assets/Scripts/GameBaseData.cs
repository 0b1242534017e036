/*
 * Loads the game's configuration tables into shared static JsonData fields and answers lookups on
 * them by linear scan. initBaseData must run before any getter, because every getter indexes its
 * table directly. Most tables come from GameManage.LoadJson by resource path; user defaults and
 * land values are parsed from inline literals. CreateOrder ties several tables together: it takes
 * the player's grade from GameData and reads that grade's order row. It then draws A, B and C
 * products, prices them from the products table and picks a name from the order-name table.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class GameBaseData
{
    public static int[] DefaultLands = new int[] {86,87,88,93,94,95,100,101,102};
    // 钻石换需要加速的时间比例（5分钟）
    public static int PerDiamondSecond = 300;
    // 钻石换金币比例
    public static int PerDiamondCoin = 50;
    /// <summary>
    /// Each table stays null until initBaseData assigns it, and later calls to initBaseData replace
    /// it.
    /// </summary>
    public static JsonData FruitBaseData;
    public static JsonData FactoryBaseData;
    public static JsonData OrnamentBaseData;
    public static JsonData LandBaseData;
    public static JsonData UserDefaultBaseData;
    public static JsonData GradeBaseData;
    public static JsonData ProductsBaseData;
    public static JsonData OrderBaseData;
    public static JsonData LanguageBaseData;
    public static JsonData OrderNameBaseData;

    /// <summary>
    /// Loads the tables in a fixed order; if a parse throws, the fields after that point keep their
    /// previous values. The language table is always read from the English file path.
    /// </summary>
    public static void initBaseData()
    {
        // 读取用户默认data
        string userDefaultStr = "{\"coin\":124,\"diamond\":10,\"grade\":1,\"exp\":0,\"doubleReward\":false,\"doubleBuild\":false,\"doubleRewardDeadline\":0,\"doubleBuildDeadline\":0,\"guideFront\":false}";
        UserDefaultBaseData = JsonMapper.ToObject(userDefaultStr);
        // 读取水果配置表
        string fruitDataStr = Singleton<GameManage>.Instance.LoadJson("Data/FruitData");
        FruitBaseData = JsonMapper.ToObject(fruitDataStr);
        // 读取基础土地信息
        string landDataStr = "[-1,-1,-1,-1,-1,-1,-1,80000,80000,80000,80000,80000,80000,-1,63500,63500,63500,63500,63500,63500,-1,51000,51000,51000,51000,51000,51000,-1,37500,37500,37500,37500,37500,37500,-1,26000,26000,26000,26000,26000,26000,-1,18500,18500,18500,18500,18500,18500,-1,12000,12000,12000,12000,12000,12000,-1,7000,7000,7000,7000,7000,7000,-1,2000,2000,2000,2000,2000,2000,-1,600,600,600,600,600,600,-1,600,100,100,100,100,100,-1,600,100,0,0,0,100,-1,600,100,0,0,0,100,-1,600,100,0,0,0,100,-1,600,100,100,100,100,100,-1,600,600,600,600,600,600,-1,2000,2000,2000,2000,2000,2000,-1,7000,7000,7000,7000,7000,7000,-1,12000,12000,12000,12000,12000,12000,-1,18500,18500,18500,18500,18500,18500,-1,26000,26000,26000,26000,26000,26000,-1,37500,37500,37500,37500,37500,37500,-1,51000,51000,51000,51000,51000,51000,-1,63500,63500,63500,63500,63500,63500,-1,80000,80000,80000,80000,80000,80000,-1,-1,-1,-1,-1,-1,-1,-1]";
        // Parsed as a flat JSON array of integers rather than objects, so it is read by index.
        LandBaseData = JsonMapper.ToObject(landDataStr);
        // 读取厂房配置表
        string factoryDataStr = Singleton<GameManage>.Instance.LoadJson("Data/FactoryData");
        FactoryBaseData = JsonMapper.ToObject(factoryDataStr);
        // 读取装饰物配置表
        string ornamentDataStr = Singleton<GameManage>.Instance.LoadJson("Data/OrnamentData");
        OrnamentBaseData = JsonMapper.ToObject(ornamentDataStr);
        // 读取升级表
        string gradeDataStr = Singleton<GameManage>.Instance.LoadJson("Data/GradeData");
        GradeBaseData = JsonMapper.ToObject(gradeDataStr);
        // 读取产品表
        string productsDataStr = Singleton<GameManage>.Instance.LoadJson("Data/productsData");
        ProductsBaseData = JsonMapper.ToObject(productsDataStr);
        // 读取订单创建表
        string orderDataStr = Singleton<GameManage>.Instance.LoadJson("Data/orderData");
        OrderBaseData = JsonMapper.ToObject(orderDataStr);
        // 读取语言表
        string languageDataStr = Singleton<GameManage>.Instance.LoadJson("Data/language_en");
        LanguageBaseData = JsonMapper.ToObject(languageDataStr);
        // 读取订单称号表
        string orderNameDataStr = Singleton<GameManage>.Instance.LoadJson("Data/OrderNameData");
        OrderNameBaseData = JsonMapper.ToObject(orderNameDataStr);
    }
    // 通过名字获取水果的基础信息
    public static JsonData GetFruitBaseDataByName(string name) {
        for (var i = 0; i < FruitBaseData.Count; i++) {
            JsonData baseData = FruitBaseData[i];
            if (baseData["name"].ToString() == name) {
                return baseData;
            }
        }
        return null;
    }
    // 通过名字获取厂房的基础信息
    public static JsonData GetFactoryBaseDataByName(string name) {
        for (var i = 0; i < FactoryBaseData.Count; i++) {
            JsonData baseData = FactoryBaseData[i];
            if (baseData["name"].ToString() == name){
                return baseData;
            }
        }
        return null;
    }
    // 通过名字获得装饰物的基本数据
    public static JsonData GetOrnamentBaseDataByName(string name) {
        for (var i = 0; i < OrnamentBaseData.Count; i++) {
            JsonData baseData = OrnamentBaseData[i];
            if (baseData["name"].ToString() == name){
                return baseData;
            }
        }
        return null;
    }
    // 获取所有类型为厂房的数据
    public static List<JsonData> GetFactoryBaseDataByType(int type) {
        var factoryArr = new List<JsonData>();
        for (var i = 0; i < FactoryBaseData.Count; i++) {
            JsonData baseData = FactoryBaseData[i];
            if ((int)baseData["factoryType"] == type) {
                factoryArr.Add(baseData);
            }
        }
        if (factoryArr.Count > 0) {
            return factoryArr;
        }
        return null;
    }
    // 获取所有装饰物的基础数据
    public static List<JsonData> GetOrnamentBaseData() {
        var ornamentArr = new List<JsonData>();
        for (var i = 0; i < OrnamentBaseData.Count; i++) {
            JsonData baseData = OrnamentBaseData[i];
            ornamentArr.Add(baseData);
        }
        if (ornamentArr.Count > 0) {
            return ornamentArr;
        }
        return null;
    }
    // 通过grade值获取相应的等级升级信息
    public static JsonData GetGradeDataByGrade(int grade) {
        for (var i = 0; i < GradeBaseData.Count; i++) {
            JsonData baseData = GradeBaseData[i];
            if ((int)baseData["grade"] == grade){
                return baseData;
            }
        }
        return null;
    }
    // 通过exp值获取相应的等级升级信息
    public static JsonData GetGradeDataByExp(int exp) {
        for (var i = 0; i < GradeBaseData.Count; i++) {
            JsonData baseData = GradeBaseData[i];
            int currentExp = (int)baseData["totalExp"];
            if (currentExp > exp) {
                if (i == 0) {
                    return baseData;
                } else {
                    JsonData preBaseData = GradeBaseData[i - 1];
                    int preExp = (int)preBaseData["totalExp"];
                    if (exp >= preExp) {
                        return baseData;
                    }
                }
            }
        }
        return GradeBaseData[GradeBaseData.Count - 1];
    }
    // 获取相邻等级的exp信息，并返回一个含有下一级exp和总得exp数组
    public static List<int> GetNeighborGradeDataByExp(int exp) {
        var result = new List<int>();
        for (var i = 0; i < GradeBaseData.Count; i++) {
            JsonData baseData = GradeBaseData[i];
            int currentExp = (int)baseData["totalExp"];
            if (currentExp > exp) {
                if (i == 0) {
                    result.Add(exp);
                    result.Add((int)baseData["exp"]);
                    return result;
                } else {
                    JsonData preBaseData = GradeBaseData[i - 1];
                    int preExp = (int)preBaseData["totalExp"];
                    if (exp >= preExp) {
                        result.Add(exp - preExp);
                        result.Add((int)baseData["exp"]);
                        return result;
                    }
                }
            }
        }
        JsonData secondLastData = GradeBaseData[GradeBaseData.Count - 2];
        JsonData lastData = GradeBaseData[GradeBaseData.Count - 1];
        result.Add(exp - (int)secondLastData["totalExp"]);
        result.Add((int)lastData["exp"]);
        return result;
    }
    // 通过grade获取订单创建所需的材料
    public static JsonData GetOrderDataByGrade(int grade) {
        for (var i = 0; i < OrderBaseData.Count; i++) {
            JsonData baseData = OrderBaseData[i];
            int level = (int)baseData["level"];
            if (level == grade){
                return baseData;
            }
        }
        return null;
    }
    // 根据GetOderDataByGrade获取的基础值生成一个订单json
    public static JsonData CreateOrder() {
        int grade = Singleton<GameData>.Instance.UserGrade;
        JsonData gradeOrderData = GetOrderDataByGrade(grade);
        // 订单价格范围
        int priceMin = (int)JsonMapper.ToObject(gradeOrderData["price"].ToString())[0];
        int priceMax = (int)JsonMapper.ToObject(gradeOrderData["price"].ToString())[1];
        // 订单经验范围
        int expMin = (int)JsonMapper.ToObject(gradeOrderData["exp"].ToString())[0];
        int expMax = (int)JsonMapper.ToObject(gradeOrderData["exp"].ToString())[1];
        int orderExp = Random.Range(expMin, expMax + 1);
        // 订单时间
        int orderTime = (int)JsonMapper.ToObject(gradeOrderData["time"].ToString())[1];
        // 订单所需的水果类型
        JsonData typeA = JsonMapper.ToObject(gradeOrderData["A"].ToString());
        JsonData typeB = JsonMapper.ToObject(gradeOrderData["B"].ToString());
        JsonData typeC = JsonMapper.ToObject(gradeOrderData["C"].ToString());

        int remainPrice;                                             // 剩余的订单价格
        // Reward multiplier: 1.0 with A alone, 1.1 once a distinct B is drawn, 1.2 once C is used.
        float rate = 1.0f;
        int priceTarget = Random.Range(priceMin, priceMax + 1);       // 生成的订单总价格
        int rand1 = Random.Range(0, typeA.Count);
        int fruitID1 = (int)typeA[rand1];                             // 所需的A类水果编号
        Debug.Log("ANumber:" + fruitID1.ToString());
        string priceAStr = GetProductDataByNumber(fruitID1)["price"].ToString();
        double priceA = double.Parse(priceAStr);
        string AProductName = GetProductDataByNumber(fruitID1)["productName"].ToString();
        // Example: target 100 and A price 30 give a base count of 3, so countA is 1 to 3. With
        // countA 2, 40 remains. If A costs more than the target, the base count is 0 and
        // Random.Range(1, 1) returns 1.
        int fruitBaseCount = (int)(priceTarget / priceA);
        int countA = Random.Range(1, fruitBaseCount + 1);            // 所需A类水果数量
        remainPrice = (int)(priceTarget - priceA * countA);
        int countB = 0;                                              // 所需B水果的数量
        int fruitBaseCount2 = 0;
        string BProductName = string.Empty;
        double priceB = 0;
        int rand2 = Random.Range(0, typeB.Count);
        int fruitID2 = (int)typeB[rand2];                            // 所需的B类水果编号
        // B is used only when it is nonzero and differs from A. In the example, B at 15 fits twice
        // in 40, so countB is 0 to 2, and a draw of 0 clears fruitID2.
        if (fruitID2 != 0 && fruitID2 != fruitID1) {
            string priceBStr = GetProductDataByNumber(fruitID2)["price"].ToString();
            priceB = double.Parse(priceBStr);
            BProductName = GetProductDataByNumber(fruitID2)["productName"].ToString();
            fruitBaseCount2 = (int)(remainPrice / priceB);           // remainPrice中装载价格最大的B类水果的数量
            countB = Random.Range(0, fruitBaseCount2 + 1);           // 所需B水果的数量
            if (countB == 0) {
                fruitID2 = 0;
            } else {
                remainPrice = (int)(remainPrice - priceB * countB);  // 去除B类水果后的价格
            }
            rate = 1.1f;                                             // A，B类水果的金币比率
        } else {
            // With no distinct B, A alone fills the target at its full count, which is 3 in the
            // example.
            countA = fruitBaseCount;                               // A和B类水果相同，那么A类水果的数量即为总数
        }
        int fruitID3 = 0;                                          // 所需C类水果的编号
        int countC = 0;                                             // C类水果的数量
        double priceC = 0;
        string CProductName = string.Empty;
        // C is only tried when B was kept with a nonzero count.
        if (fruitID2 == 0 || countB == 0) {                                      // 如果fruitID2 = 0，那么C是指无
            fruitID3 = 0;
            countC = 0;
        } else {
            int rand3 = Random.Range(0, typeC.Count);
            fruitID3 = (int)typeC[rand3];
            if (fruitID3 != 0 && fruitID3 != fruitID1 && fruitID3 != fruitID2) {
                string priceCStr = GetProductDataByNumber(fruitID3)["price"].ToString();
                priceC = double.Parse(priceCStr);
                CProductName = GetProductDataByNumber(fruitID3)["productName"].ToString();
                // Unlike A and B, C gets no random count; it fills whatever remains. Example: with
                // countB 1, 25 remains, and C at 10 gives countC 2.
                int fruitBaseCount3 = (int)(remainPrice / priceC);     // remainPrice中装载价格最大的C类水果的数量
                countC = fruitBaseCount3;                               // 所需C水果的数量
                rate = 1.2f;                                            // A，B，C类水果的金币比率
            } else {
                // When C is none or repeats A or B, B is raised to its full fit instead.
                countB = fruitBaseCount2;
            }
            // If C fits zero times, its number and name are cleared so the order has no C slot.
            if (countC == 0) {
                fruitID3 = 0;
                CProductName = string.Empty;
            }
        }


        // Each term is scaled by the rate and the sum is truncated. In the example at rate 1.2:
        // 60*1.2 + 15*1.2 + 20*1.2 = 114.
        int price = (int)(priceA * countA * rate + priceB * countB * rate + priceC * countC * rate);
        JsonData namePeople = OrderNameBaseData["people"];
        JsonData nameAction = OrderNameBaseData["action"];
        // The fixed upper bounds require at least 25 people entries and 10 action entries. Both
        // name parts are drawn but never placed in the order.
        int rand4 = Random.Range(0, 25);
        int rand5 = Random.Range(0, 10);
        string people = namePeople[rand4].ToString();
        string action = nameAction[rand5].ToString();

        // The order lists name, count and number for each slot. A slot with count 0 asks for
        // nothing.
        JsonData orderData = new JsonData();
        orderData["AName"] = AProductName;
        orderData["ACount"] = countA;
        orderData["BName"] = BProductName;
        orderData["BCount"] = countB;
        orderData["CName"] = CProductName;
        orderData["CCount"] = countC;
        orderData["price"] = price;
        orderData["exp"] = orderExp;
        orderData["time"] = orderTime;
        orderData["AID"] = fruitID1;
        orderData["BID"] = fruitID2;
        orderData["CID"] = fruitID3;

        return orderData;
    }
    // 通过number获取相应商品的数据
    public static JsonData GetProductDataByNumber(int number) {
        for (var i = 0; i < ProductsBaseData.Count; i++){
            JsonData baseData = ProductsBaseData[i];
            int productNum = (int)baseData["productNum"];
            if (productNum == number) {
                return baseData;
            }
        }
        return null;
    }
    // 通过key获取语言表中的字符串数据
    public static string GetStringByKey(string key) {
        if (!LanguageBaseData.Keys.Contains(key)) {
            return string.Empty;
        }
        return LanguageBaseData[key].ToString();
    }
}
