using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Shop = "UIShopWindow/ShopBg/ShopScrollView";
    const string Props = Shop + "/Viewport/Content/Props/";
    const string Fruit = "FruitView/FruitOBJ(Clone)";

    static float Scroll()
    {
        // 1 is the top of the list and 0 the bottom.
        return Game.Find(Shop).GetComponent<ScrollRect>().verticalNormalizedPosition;
    }

    static bool On(string path)
    {
        return Game.Find(path).GetComponent<Button>().interactable;
    }

    [Fact]
    public void ThePlusesOpenTheShopAtCoinsOrDiamonds()
    {
        Game.StartAfterGuide();
        // The wait lets the scroll to the coin packs settle near the middle.
        Game.Run("tap UIMainWindow/CoinPanel/Btn_addCoin", "wait 0.8");
        Assert.InRange(Scroll(), 0.49f, 0.51f);
        Game.Run("tap UIShopWindow/CloseBtn", "tap UIMainWindow/DiamondPanel/Btn_addDiamond", "wait 0.8");
        // The diamond packs are at the bottom.
        Assert.True(Scroll() < 0.01f);
        Assert.False(On(Props + "item1/Button_P1"));
    }

    [Fact]
    public void CoinsBoughtForDiamondsShowInTheMainWindow()
    {
        Game.StartAfterGuide();
        // Button_G1 trades all 10 diamonds for coins: 124 + 500 = 624.
        Game.Run("tap UIMainWindow/CoinPanel/Btn_addCoin", "tap Button_G1", "wait 1.8");
        Assert.Equal("624", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.Equal("0", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
    }

    [Fact]
    public void TooFewDiamondsNoticeLeadsToTheShopAtDiamonds()
    {
        Game.StartAfterGuide();
        // Button_G2 costs more than the 10 diamonds held.
        Game.Run("tap UIMainWindow/CoinPanel/Btn_addCoin", "tap Button_G2");
        Assert.Equal(GameBaseData.GetStringByKey("lackofDiamondsText"), Game.Text("UINoDiamondNoticeWindow/Bg/InfoTxt"));
        Game.Run("tap UINoDiamondNoticeWindow/Bg/OKBtn", "wait 0.8");
        Assert.False(Game.Exists("UINoDiamondNoticeWindow"));
        Assert.True(Scroll() < 0.01f);
        // The mask closes only the notice, leaving the shop open and the coins unchanged.
        Game.Run("tap Button_G3", "tap UINoDiamondNoticeWindow/Mask");
        Assert.False(Game.Exists("UINoDiamondNoticeWindow"));
        Assert.True(Game.Exists("UIShopWindow"));
        Assert.Equal(124, Game.Data.UserCoin);
    }

    [Fact]
    public void PurchaseShortOfCoinsCompletesThroughDiamondToCoin()
    {
        Game.StartAfterGuide();
        // After land 79 only 24 coins remain, which is short of land 80's price.
        Game.Run("tap LandItem79/SaleSign", "tap UIBuyLandWindow/Bg/BuyBtn", "tap LandItem80/SaleSign", "tap UIBuyLandWindow/Bg/BuyBtn");
        Assert.Equal("2", Game.Text("UIDiamondToCoinWindow/Bg/OKBtn/DiamondCountTxt"));
        // Closing the window buys nothing.
        Game.Run("tap UIDiamondToCoinWindow/CloseBtn");
        Assert.False(Game.Exists("LandItem80/OwnedImg"));
        Game.Run("tap LandItem80/SaleSign", "tap UIBuyLandWindow/Bg/BuyBtn", "tap UIDiamondToCoinWindow/Bg/OKBtn", "wait 0.1");
        Assert.True(Game.Exists("LandItem80/OwnedImg"));
        // The 2 diamonds cover the shortfall exactly: 0 coins and 10 - 2 = 8 diamonds remain.
        Assert.Equal("0", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.Equal("8", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
    }

    [Fact]
    public void DoubleHarvestForTenDiamondsDoublesTheBasketsHarvest()
    {
        Game.StartAfterGuide();
        // TestSaveBtn adds 1000 diamonds and double harvest takes 10: 10 + 1000 - 10 = 1000. The
        // timer may already read 29:59.
        Game.Run("tap UIMainWindow/TestSaveBtn", "tap UIMainWindow/BasketBg/DoubleRewardBtn", "tap DoubleRewardByDiamondBtn", "wait 0.1");
        Assert.Matches("^(30:00|29:59)$", Game.Text("UIMainWindow/BasketBg/DoubleRewardBtn/Double"));
        Assert.Equal(1000, Game.Data.UserDiamond);
        Game.Run("tap FruitMaker0", "tap " + Fruit, "tap UIFruitDetailWindow/FruitDetail/Bg/BuildingPanel/FastByDiamondBtn",
            "tap UIFruitDetailWindow/FruitDetail/Bg/ProductPanel/FastByDiamondBtn", "tap UIFruitDetailWindow/CloseBtn");
        // Finishing both stages with diamonds fills the fruit to 3.
        Assert.Equal("3", Game.Text(Fruit + "/ShowProduct/AmountTxt"));
        Game.Run("drag UIMainWindow/BasketBg/Basket " + Fruit);
        // Doubling turns the 3 collected into 6.
        Assert.Equal(6, Game.Data.UserStorageData["WHEAT"]);
    }

    [Fact]
    public void DoubleEndsWhenItsTimeIsUpAndAfterARestart()
    {
        Game.StartAfterGuide();
        Game.Run("tap UIMainWindow/CoinPanel/Btn_addCoin", "tap " + Props + "item2/Button_P2", "tap UIMainWindow/Test2Btn");
        // While a double is on, both packs are off.
        Assert.False(On(Props + "item2/Button_P2"));
        Assert.False(On(Props + "item3/Button_P3"));
        // A deadline of now ends double harvest within the next 1.2 s and re-enables its pack.
        // Double build keeps running.
        Game.Data.DoubleRewardDeadline = TimeHelper.GetTotalSecond();
        Game.Run("wait 1.2");
        Assert.True(Game.Exists("UIMainWindow/BasketBg/DoubleRewardBtn/NotDouble"));
        Assert.True(On(Props + "item2/Button_P2"));
        Assert.False(Game.Data.DoubleReward);
        Assert.True(Game.Data.DoubleBuild);
        // A deadline already past turns double build off at load.
        Game.Data.DoubleBuildDeadline = TimeHelper.GetTotalSecond() - 1;
        Game.Restart();
        Assert.True(Game.Exists("UIMainWindow/DoubleBuildBtn/NotDouble"));
        Assert.False(Game.Data.DoubleBuild);
    }

    [Fact]
    public void DoubleBuildWindowNeedsTenDiamondsAndHasNoVideo()
    {
        Game.StartAfterGuide();
        // G1 spends all 10 diamonds first, leaving none of the 10 this button needs.
        Game.Run("tap UIMainWindow/CoinPanel/Btn_addCoin", "tap Button_G1", "tap UIShopWindow/CloseBtn", "tap UIMainWindow/DoubleBuildBtn");
        Assert.False(On("DoubleBuildByVidBtn"));
        Game.Run("tap DoubleBuildByDiamondBtn");
        Assert.True(Game.Exists("UINoDiamondNoticeWindow"));
        Assert.False(Game.Data.DoubleBuild);
    }

    [Fact]
    public void TestButtonsAddDiamondsAndAGradeAndTurnDoubleBuildOn()
    {
        Game.StartAfterGuide();
        Game.Run("tap UIMainWindow/TestSaveBtn", "tap UIMainWindow/Test2Btn", "wait 0.1");
        // 10 + 1000 from TestSaveBtn.
        Assert.Equal("1010", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
        Assert.Equal("2", Game.Text("UIMainWindow/GradePanel/Img_exp/GradeTxt"));
        Assert.Matches("^(30:00|29:59)$", Game.Text("UIMainWindow/DoubleBuildBtn/Double"));
    }

    [Fact]
    public void ADiamondPackAnswersUnpaidUnlessPurchasesArePaid()
    {
        Game.StartAfterGuide();
        // Unpaid, the pack adds nothing, so diamonds stay at 10.
        Game.Run("tap UIMainWindow/DiamondPanel/Btn_addDiamond", "tap Button_D1");
        Assert.Equal("10", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
        Singleton<GameSdkManage>.Instance.PurchasesPaid = true;
        Game.Run("tap Button_D2");
        // Turned off before the assert, so a failed check doesn't leave it on. Paid, D2 adds 110:
        // 10 + 110 = 120.
        Singleton<GameSdkManage>.Instance.PurchasesPaid = false;
        Assert.Equal("120", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
    }

    [Fact]
    public void NoticeClosesByOkCloseOrMask()
    {
        Game.StartAfterGuide();
        foreach (string close in new[] { "Bg/OKBtn", "CloseBtn", "Mask" })
        {
            // The first round plants on all nine lands before the notice appears. Later rounds
            // need only one tap, since the lands stay full.
            for (int i = 0; i < 10 && !Game.Exists("UINoticeWindow"); i++)
            {
                Game.Run("tap FruitMaker0");
            }
            Assert.Equal(GameBaseData.GetStringByKey("buildingNoEmpty"), Game.Text("UINoticeWindow/Bg/InfoTxt"));
            Game.Run("tap UINoticeWindow/" + close);
            Assert.False(Game.Exists("UINoticeWindow"));
        }
    }
}
