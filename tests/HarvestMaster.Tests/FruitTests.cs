/*
 * Plays the fruit cycle through UI commands: planting from the first fruit maker, growing,
 * producing, collecting with the basket, merging, selling and restoring after a restart. GrowNow
 * finishes growth for a diamond in the detail window and closes it. Land reaches an owned land by
 * key to check which frame it holds. Some tests rely on real time, through waits and a
 * Thread.Sleep, so their timing assertions rest on those durations.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class FruitTests
{
    const string Maker = "tap UIMainWindow/FruitScrollView/Content/FruitMaker0";
    const string Fruits = "UIMainWindow/MainView/Viewport/Content/FruitView/";
    const string Detail = "UIFruitDetailWindow/FruitDetail/Bg/";

    static LandFrame Land(int key)
    {
        return Singleton<LandData>.Instance.OwnedLandList[key];
    }

    // Taps the fruit and finishes its growing now for one diamond.
    static void GrowNow(string fruit)
    {
        Game.Run("tap " + Fruits + fruit, "tap " + Detail + "BuildingPanel/FastByDiamondBtn", "tap UIFruitDetailWindow/CloseBtn");
    }

    [Fact]
    public void PlantingPaysThePriceAndPlantsOnTheFirstEmptyLand()
    {
        Game.StartAfterGuide();
        Game.Run(Maker, "wait 0.1");
        Assert.Equal("114", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        GameObject fruit = Game.Find(Fruits + "FruitOBJ(Clone)");
        // The fruit takes the first empty land, 86. It is stored as that land's frame and placed
        // at the land's anchored position.
        Assert.Same(fruit.GetComponent<FruitOBJ>(), Land(86).CurrentFrame);
        Assert.Equal(((RectTransform)Land(86).transform).anchoredPosition, ((RectTransform)fruit.transform).anchoredPosition);
        // A new wheat shows a 3-second growth timer.
        Assert.Equal("00:03", Game.Text(Fruits + "FruitOBJ(Clone)/BuildTxt"));
    }

    [Fact]
    public void AGrownFruitProducesAndTheBasketBringsItIntoStorage()
    {
        Game.StartAfterGuide();
        // The wait runs well past the 3-second growth, long enough for one product, as AmountTxt
        // then shows.
        Game.Run(Maker, "wait 5.2");
        Assert.False(Game.Exists(Fruits + "FruitOBJ(Clone)/BuildTxt"));
        Assert.Equal("1", Game.Text(Fruits + "FruitOBJ(Clone)/ShowProduct/AmountTxt"));

        Game.Run("drag UIMainWindow/BasketBg/Basket " + Fruits + "FruitOBJ(Clone)", "wait 0.1");
        Assert.False(Game.Exists(Fruits + "FruitOBJ(Clone)/ShowProduct"));
        // The collection is written at once to the storageData pref, where the wheat count appears
        // as "WHEAT":1.
        Assert.Contains("\"WHEAT\":1", PlayerPrefs.GetString("storageData"));
        Game.Run("tap UIMainWindow/WarehouseBtn");
        Assert.Equal("1", Game.Text("UIStorageWindow/StorageBg/ScrollView/Viewport/Content/StorageItem0/Bg/FruitCount"));
    }

    [Fact]
    public void TwoEqualWheatsMergeIntoALevelTwoOne()
    {
        Game.StartAfterGuide();
        Game.Run(Maker, Maker);
        GrowNow("FruitOBJ(Clone)#0");
        GrowNow("FruitOBJ(Clone)#1");
        // Both wheats are finished, and the extra wait passes before one is dragged onto the
        // other.
        Game.Run("wait 2.2", "drag " + Fruits + "FruitOBJ(Clone)#0 " + Fruits + "FruitOBJ(Clone)#1", "wait 0.1");
        Assert.False(Game.Exists(Fruits + "FruitOBJ(Clone)#1"));
        Assert.Equal(2, Game.Find(Fruits + "FruitOBJ(Clone)").GetComponent<FruitOBJ>().Level);
        // A merge to a new level opens the discovery window and saves the WHEAT_P_2 achievement.
        Assert.Equal("Lv. 2 Wheat", Game.Text("UIFruitDiscoveryWindow/FruitDetail/Bg/DesTxt"));
        Assert.Contains("\"WHEAT_P_2\":\"true\"", PlayerPrefs.GetString("userAchievementData"));
        Game.Restart();
        Assert.Equal(2, Game.Data.GetFruitProduct("WHEAT"));
    }

    [Fact]
    public void TheFruitsWindowFinishesNowForDiamondsAndSells()
    {
        Game.StartAfterGuide();
        Game.Run(Maker, "tap " + Fruits + "FruitOBJ(Clone)");
        // Finishing growth now costs 1 diamond.
        Assert.Equal("1", Game.Text(Detail + "BuildingPanel/FastByDiamondBtn/DiamondCountTxt"));

        Game.Run("tap " + Detail + "BuildingPanel/FastByDiamondBtn");
        // The product counter reads made against 3: "0/3" after growth and "3/3" after finishing
        // production with diamonds.
        Assert.Equal("0/3", Game.Text(Detail + "ProductPanel/ProduceTxt"));
        Assert.False(Game.Exists(Detail + "ProductPanel/FruitBar/Viewport/Content/FruitBarItem0/Lock"));
        Assert.True(Game.Exists(Detail + "ProductPanel/FruitBar/Viewport/Content/FruitBarItem1/Lock"));
        Game.Run("tap " + Detail + "ProductPanel/FastByDiamondBtn");
        Assert.Equal("3/3", Game.Text(Detail + "ProductPanel/ProduceTxt"));
        Assert.Equal("8", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
        Game.Run("tap " + Detail + "ProductPanel/HarvestBtn");
        // The restart shows that the harvested 3 wheat were saved.
        Game.Restart();
        Assert.Equal(3, Game.Data.GetFruitProduct("WHEAT"));

        Game.Run("tap " + Fruits + "FruitOBJ(Clone)", "tap UIFruitDetailWindow/DeleteBtn");
        // The sale offers 5 coins, and 119 is the 114 left after planting plus those 5.
        Assert.Equal("+ 5", Game.Text("UISellingWindow/Bg/OKBtn/CoinCountTxt"));
        Game.Run("tap UISellingWindow/Bg/OKBtn");
        Assert.Equal(119, Game.Data.UserCoin);
        Assert.False(Game.Exists(Fruits + "FruitOBJ(Clone)"));
        Assert.Null(Land(86).CurrentFrame);
    }

    [Fact]
    public void PlantingWithNoRoomOrTooFewCoinsOpensANotice()
    {
        Game.StartAfterGuide();
        // Ten plantings on one farm: the tenth finds no empty land and opens the no-room notice.
        for (int i = 0; i < 10; i++)
        {
            Game.Run(Maker);
        }
        Assert.Equal(GameBaseData.GetStringByKey("buildingNoEmpty"), Game.Text("UINoticeWindow/Bg/InfoTxt"));
        Assert.Equal(34, Game.Data.UserCoin);
        Assert.True(Game.Exists(Fruits + "FruitOBJ(Clone)#8"));

        // A second StartAfterGuide resets to a fresh farm within the same test.
        Game.StartAfterGuide();
        // 5 coins is below the seed price, so the exchange window opens at 1 diamond and nothing
        // is planted.
        Game.Data.UserCoin = 5;
        Game.Run(Maker);
        Assert.Equal("1", Game.Text("UIDiamondToCoinWindow/Bg/OKBtn/DiamondCountTxt"));
        Assert.False(Game.Exists(Fruits + "FruitOBJ(Clone)"));
        Assert.Equal(5, Game.Data.UserCoin);
    }

    [Fact]
    public void ARestoredFruitCountsWhatItMadeWhileClosed()
    {
        Game.StartAfterGuide();
        Game.Run(Maker);
        GrowNow("FruitOBJ(Clone)");
        // Resetting the loop, sleeping in real time and restarting stand for a closed game. The
        // restored fruit must count the product it made while closed.
        Loop.Reset();
        Thread.Sleep(2100);
        Game.Restart();
        Assert.Equal("1", Game.Text(Fruits + "FruitOBJ(Clone)/ShowProduct/AmountTxt"));
    }
}
