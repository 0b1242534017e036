/*
 * Plays building scenarios through typed tap, drag and wait commands on UI paths, then checks the
 * resulting texts, saved data and land keys. Each test starts from a new player whose guide is
 * done. It then raises grade and money with the test buttons or direct GameData calls before
 * building. Build turns a window item path into a tap on that item's build button. BuildCoop runs
 * the whole buy-and-finish flow for the first breeding building.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    const string Items = "UIBuildingWindow/MainPanel/";
    /// <summary>
    /// Placed buildings carry Unity's "(Clone)" suffix from instantiation, so these names find them
    /// on the farm view.
    /// </summary>
    const string Factory = "FruitView/FactoryOBJ(Clone)";
    const string Ornament = "FruitView/OrnamentOBJ(Clone)";
    const string Lands = "UIMainWindow/MainView/Viewport/Content/LandView/";
    const string Product = "UIProcessingFactoryWindow/bgFactory/ScrollView/Viewport/Content/FactoryItem0/UnlockPanel/";

    /// <summary>
    /// For example, Build("BreedView/Viewport/Content/BreedItem0") gives "tap
    /// UIBuildingWindow/MainPanel/BreedView/Viewport/Content/BreedItem0/Bg/UnlockPanel/BuildBtn".
    /// </summary>
    static string Build(string item)
    {
        return "tap " + Items + item + "/Bg/UnlockPanel/BuildBtn";
    }

    // Grade 3 and +2000 diamonds
    static void Grade3()
    {
        // The effect comes from two TestSaveBtn taps, so tests that need more stack further calls
        // or extra taps.
        Game.Run("tap UIMainWindow/TestSaveBtn", "tap UIMainWindow/TestSaveBtn");
    }

    // A chicken coop bought and finished now for diamonds
    static void BuildCoop(string which = "")
    {
        // which is appended to the factory path to choose which placed building to open, e.g.
        // "#1". Finishing with diamonds leaves the processing window open, so the flow closes it
        // to keep the farm tappable.
        Game.Run("tap UIMainWindow/FactoryBtn", Build("BreedView/Viewport/Content/BreedItem0"),
            "tap " + Factory + which, "tap UIBuildingFactoryWindow/bgFactory/Bg/FastByDiamondBtn", "tap UIProcessingFactoryWindow/CloseBtn");
    }

    [Fact]
    public void WindowListsBuildingsWithPricesLockedAboveTheGrade()
    {
        Game.StartAfterGuide();
        Grade3();
        Game.Run("tap UIMainWindow/FactoryBtn");
        // StoreItem0 shows a grade lock of 6 while the player is at grade 3, and the first
        // breeding item shows its price of 200 on the build button.
        Assert.Equal("Juice Factory", Game.Text(Items + "StoreView/Viewport/Content/StoreItem0/Bg/BuildingNameTxt"));
        Assert.Equal("6", Game.Text(Items + "StoreView/Viewport/Content/StoreItem0/Bg/LockPanel/GradeTxt"));
        Assert.Equal("200", Game.Text(Items + "BreedView/Viewport/Content/BreedItem0/Bg/UnlockPanel/BuildBtn/CoinCountTxt"));
        Assert.Equal("5", Game.Text(Items + "BreedView/Viewport/Content/BreedItem1/Bg/LockPanel/GradeTxt"));
        Assert.Equal("50", Game.Text(Items + "DecorateView/Viewport/Content/DecorateItem0/Bg/UnlockPanel/BuildBtn/CoinCountTxt"));
        Assert.False(Game.Exists(Items + "DecorateView/Viewport/Content/DecorateItem3/Bg/UnlockPanel"));
    }

    [Fact]
    public void FactoryIsBoughtBuildsAndIsFinishedWithDiamonds()
    {
        Game.StartAfterGuide();
        Grade3();
        Grade3();
        Game.Run("tap UIMainWindow/TestSaveBtn");
        // The top-up is chosen so that building the Juice Factory leaves exactly 0 coins, which
        // the CoinTxt assertion then checks.
        Game.Data.AddCoin(600 - 124);
        Game.Run("tap UIMainWindow/FactoryBtn", Build("StoreView/Viewport/Content/StoreItem0"), "wait 0.1");
        Assert.Equal("0", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.Equal("01:30", Game.Text(Factory + "/BuildTxt"));
        // GetBelongLandsComplex returns the four land keys under the placed factory, in this
        // order.
        Assert.Equal(new[] { 86, 87, 93, 94 }, Singleton<LandData>.Instance.GetBelongLandsComplex(Game.Find(Factory).GetComponent<FactoryOBJ>()).Select(l => l.key));

        Game.Run("tap " + Factory);
        Assert.Equal("Juice Factory", Game.Text("UIBuildingFactoryWindow/FactoryNameTitle"));
        // Finishing now costs 1 diamond, and the video button is not interactable because
        // GameSdkManage never reports a video as ready.
        Assert.Equal("1", Game.Text("UIBuildingFactoryWindow/bgFactory/Bg/FastByDiamondBtn/DiamondCountTxt"));
        Assert.False(Game.Find("UIBuildingFactoryWindow/bgFactory/Bg/FastByVidBtn").GetComponent<Button>().interactable);
        Game.Run("tap UIBuildingFactoryWindow/bgFactory/Bg/FastByDiamondBtn");
        Assert.Equal(5009, Game.Data.UserDiamond);
        Assert.False(Game.Exists(Factory + "/BuildTxt"));
        Assert.Equal("Apple Juice", Game.Text(Product + "NameTxt"));
        // The saved factory record is checked as well, through its isBuildFinished flag.
        Assert.True(Game.Data.UserFactoryOBJList.Values.Single().GetBool("isBuildFinished", false));
    }

    [Fact]
    public void RanchProducesFromStorageAndTheBasketCollects()
    {
        Game.StartAfterGuide();
        Grade3();
        Game.Data.AddCoin(76);
        // 3 corn against a need of 2, as StuffCount1 then shows "3/2".
        Game.Data.AddFruitProduct("CORN", 3);
        BuildCoop();
        Game.Run("tap " + Factory);
        Assert.Equal("3/2", Game.Text(Product + "ProductShowPanel/StuffCount1"));
        // Producing takes 2 corn at once, leaving 1, and starts a 20-second timer on the factory.
        Game.Run("tap " + Product + "ProductShowPanel/ProduceBtn");
        Assert.Equal(1, Game.Data.GetFruitProduct("CORN"));
        Assert.Equal("00:20", Game.Text(Factory + "/ProductingPanel/TimeTxt"));
        // Finishing with diamonds puts 2 eggs on the factory, and the stuff count drops to "1/2".
        Game.Run("tap " + Product + "ProductingPanel/FastByDiamondBtn", "wait 0.1");
        Assert.Equal("2", Game.Text(Factory + "/ShowProduct/AmountTxt"));
        Assert.Equal("1/2", Game.Text(Product + "ProductShowPanel/StuffCount1"));

        // The basket drag ends on a land tile, not on the factory object, and the eggs still reach
        // storage.
        Game.Run("drag UIMainWindow/BasketBg/Basket " + Lands + "LandItem87");
        Assert.Equal(2, Game.Data.GetFruitProduct("EGG"));
        Assert.False(Game.Exists(Factory + "/ShowProduct"));
    }

    [Fact]
    public void TwoEqualIdleFactoriesMergeAndSellAtTheirLevel()
    {
        Game.StartAfterGuide();
        Grade3();
        Game.Data.AddCoin(600 - 124);
        // Buys lands 107 and 108 first so that a second four-land coop has room; without them the
        // build meets the no-room notice, as BuildingNeedsCoinsRoomAndStuff shows.
        Game.Run("tap " + Lands + "LandItem107", "tap UIBuyLandWindow/Bg/BuyBtn", "tap " + Lands + "LandItem108", "tap UIBuyLandWindow/Bg/BuyBtn");
        BuildCoop();
        BuildCoop("#1");
        // The second coop is dragged onto land 87, and the two idle equal coops become one coop at
        // level 2.
        Game.Run("drag " + Factory + "#1 " + Lands + "LandItem87");
        Assert.False(Game.Exists(Factory + "#1"));
        Game.Run("tap " + Factory);
        Assert.Equal("Level 2", Game.Text("UIProcessingFactoryWindow/FactoryTitleLevel"));

        Game.Run("tap UIProcessingFactoryWindow/DeleteBtn");
        // After the sale the balance equals the offered 200, so coins stood at 0 before it.
        Assert.Equal("+ 200", Game.Text("UISellingWindow/Bg/OKBtn/CoinCountTxt"));
        Game.Run("tap UISellingWindow/Bg/OKBtn");
        Assert.Equal(200, Game.Data.UserCoin);
        Assert.False(Game.Exists(Factory));
        // Selling also removes the saved factory record.
        Assert.Empty(Game.Data.UserFactoryOBJList);
    }

    [Fact]
    public void BuildingNeedsCoinsRoomAndStuff()
    {
        Game.StartAfterGuide();
        Grade3();
        // With too few coins the build opens the diamond-to-coin window at 2 diamonds instead of
        // building.
        Game.Run("tap UIMainWindow/FactoryBtn", Build("BreedView/Viewport/Content/BreedItem0"));
        Assert.Equal("2", Game.Text("UIDiamondToCoinWindow/Bg/OKBtn/DiamondCountTxt"));
        Game.Run("tap UIDiamondToCoinWindow/CloseBtn");
        Assert.False(Game.Exists(Factory));

        // Confirming the exchange lets the same build go through, and coins end at 0.
        Game.Run(Build("BreedView/Viewport/Content/BreedItem0"), "tap UIDiamondToCoinWindow/Bg/OKBtn", "tap " + Factory, "tap UIBuildingFactoryWindow/bgFactory/Bg/FastByDiamondBtn");
        Assert.Equal(0, Game.Data.UserCoin);
        // With no corn the produce button is greyed out, and tapping it starts nothing.
        Assert.False(Game.Find(Product + "ProductShowPanel/ProduceBtn").GetComponent<Button>().interactable);
        Game.Run("tap " + Product + "ProductShowPanel/ProduceBtn");
        Assert.Equal(string.Empty, Game.Find(Factory).GetComponent<FactoryOBJ>().ProductingName);

        Game.Data.AddCoin(200);
        // A second coop finds no room, opens the notice and keeps the 200 coins.
        Game.Run("tap UIMainWindow/FactoryBtn", Build("BreedView/Viewport/Content/BreedItem0"));
        Assert.Equal(GameBaseData.GetStringByKey("buildingNoEmpty"), Game.Text("UINoticeWindow/Bg/InfoTxt"));
        Assert.Equal(200, Game.Data.UserCoin);
        // no four free lands together, but room for a one-land ornament
        Game.Run(Build("DecorateView/Viewport/Content/DecorateItem0"));
        // The flowers cost 50, the price the window listed for DecorateItem0.
        Assert.Equal(150, Game.Data.UserCoin);
        Assert.True(Game.Exists(Ornament));
    }

    [Fact]
    public void ProducingShortOfTheSecondStuffTakesNoneOfTheFirst()
    {
        Game.StartAfterGuide();
        Grade3();
        Grade3();
        Grade3();
        Game.Run("tap UIMainWindow/TestSaveBtn");
        Game.Data.AddCoin(900 - 124);
        // 4 wheat covers the first stuff but 1 corn falls short of the second, so a produce
        // attempt must leave the wheat untouched.
        Game.Data.AddFruitProduct("WHEAT", 4);
        Game.Data.AddFruitProduct("CORN", 1);
        Game.Run("tap UIMainWindow/FactoryBtn", Build("StoreView/Viewport/Content/StoreItem1"), "tap " + Factory, "tap UIBuildingFactoryWindow/bgFactory/Bg/FastByDiamondBtn");
        Assert.Equal("Bread", Game.Text(Product + "NameTxt"));
        // a press that hardly moves reaches the button's touch callback even while it is greyed out
        Game.Run("drag " + Product + "ProductShowPanel/ProduceBtn " + Product + "ProductShowPanel/ProduceBtn");
        Assert.Equal(4, Game.Data.GetFruitProduct("WHEAT"));
        Assert.Equal(string.Empty, Game.Find(Factory).GetComponent<FactoryOBJ>().ProductingName);
    }

    [Fact]
    public void OrnamentIsBuiltShowsItsWindowAndSells()
    {
        Game.StartAfterGuide();
        Game.Run("tap UIMainWindow/TestSaveBtn", "tap UIMainWindow/FactoryBtn", Build("DecorateView/Viewport/Content/DecorateItem0"));
        // Coins read 74 after the build and 99 after the sale, so the flowers sell for 25.
        Assert.Equal(74, Game.Data.UserCoin);
        Game.Run("tap " + Ornament);
        Assert.Equal("Flowers", Game.Text("UIOrnamentWindow/OrnamentDetail/OrnamentTitle"));
        Assert.Equal(GameBaseData.GetStringByKey("Flowers_O_D"), Game.Text("UIOrnamentWindow/OrnamentDetail/Bg/Des"));
        Game.Run("tap UIOrnamentWindow/DeleteBtn", "tap UISellingWindow/Bg/OKBtn");
        Assert.Equal(99, Game.Data.UserCoin);
        Assert.False(Game.Exists(Ornament));
        Assert.Empty(Game.Data.UserOrnamentOBJList);
    }

    [Fact]
    public void TestCoinBtnPlacesAFountain()
    {
        Game.StartAfterGuide();
        // TestCoinBtn places a fountain that spans four lands.
        Game.Run("tap UIMainWindow/TestCoinBtn", "tap " + Ornament);
        Assert.Equal("Fountain", Game.Text("UIOrnamentWindow/OrnamentDetail/OrnamentTitle"));
        Assert.Equal(4, Singleton<LandData>.Instance.GetBelongLandsComplex(Game.Find(Ornament).GetComponent<OrnamentOBJ>()).Count);
    }

    [Fact]
    public void BuildingsComeBackAfterARestart()
    {
        Game.StartAfterGuide();
        Grade3();
        Game.Data.AddCoin(200);
        Game.Data.AddFruitProduct("CORN", 2);
        Game.Run("tap UIMainWindow/FactoryBtn", Build("DecorateView/Viewport/Content/DecorateItem0"));
        BuildCoop();
        // "wait 1.1" lets over a second pass, so the restored timer reads under 20 seconds.
        Game.Run("tap " + Factory, "tap " + Product + "ProductShowPanel/ProduceBtn", "tap UIProcessingFactoryWindow/CloseBtn", "wait 1.1");

        Game.Restart();
        // Only the prefix is checked, because the remaining time after the restart depends on how
        // much real time passed.
        Assert.StartsWith("00:1", Game.Text(Factory + "/ProductingPanel/TimeTxt"));
        Game.Run("tap " + Factory);
        Assert.True(Game.Exists(Product + "ProductingPanel"));
        Game.Run("tap UIProcessingFactoryWindow/CloseBtn", "tap " + Ornament);
        Assert.Equal("Flowers", Game.Text("UIOrnamentWindow/OrnamentDetail/OrnamentTitle"));
    }
}
