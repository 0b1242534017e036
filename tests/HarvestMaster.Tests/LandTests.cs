/*
 * Starts each test after the guide, then drives the game through Game commands and checks land
 * state in two places: on screen and in the LandData singleton. The tests cover which lands are
 * for sale, what buying one does to coins and to its neighbours, which taps open no buy window,
 * and how a dragged fruit moves to or swaps between lands. Land turns a key into its LandFrame,
 * ForSale looks for that land's SaleSign, and Fruit finds a fruit's FruitFrame by its "#index"
 * suffix.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LandTests
{
    const string Lands = "UIMainWindow/MainView/Viewport/Content/LandView/";
    const string Fruits = "UIMainWindow/MainView/Viewport/Content/FruitView/";
    const string Maker = "tap UIMainWindow/FruitScrollView/Content/FruitMaker0";

    static LandFrame Land(int key)
    {
        return Singleton<LandData>.Instance.LandList[key];
    }

    static bool ForSale(int key)
    {
        return Game.Exists(Lands + "LandItem" + key + "/SaleSign");
    }

    static FruitFrame Fruit(int index)
    {
        return Game.Find(Fruits + "FruitOBJ(Clone)#" + index).GetComponent<FruitFrame>();
    }

    [Fact]
    public void TheLandsNextToTheOwnedOnesAreForSale()
    {
        Game.StartAfterGuide();
        // Keys of every land whose type is Selling, sorted so that the check does not depend on
        // the order of the dictionary.
        int[] forSale = Singleton<LandData>.Instance.LandList.Values.Where(l => l.LandType == LandType.Selling).Select(l => l.key).OrderBy(k => k).ToArray();
        Assert.Equal(new[] { 79, 80, 81, 85, 89, 92, 96, 99, 103, 107, 108, 109 }, forSale);
        Assert.Equal("100", Game.Text(Lands + "LandItem85/SaleSign/PriceTxt"));
        Assert.True(Game.Exists(Lands + "LandItem86/OwnedImg"));
        Assert.False(ForSale(78) || Game.Exists(Lands + "LandItem78/OwnedImg"));
        // The numbers fit a grid of 188-unit cells with a 94-unit half-cell offset. Land 85 sits
        // in column 85 / 7 = 12 and row 85 % 7 = 1.
        Assert.Equal(new Vector2(94 + 188 * 12, -94 - 188 * 1), ((RectTransform)Land(85).transform).anchoredPosition);
    }

    [Fact]
    public void BuyingALandMakesItOwnedAndPutsItsNeighboursUpForSale()
    {
        Game.StartAfterGuide();
        Game.Run("tap " + Lands + "LandItem89");
        Assert.Equal("100", Game.Text("UIBuyLandWindow/Bg/BuyBtn/CoinCountTxt"));
        Game.Run("tap UIBuyLandWindow/Bg/BuyBtn", "wait 0.1");
        Assert.False(Game.Exists("UIBuyLandWindow"));
        // Coins start at 124, and buying land 89 for 100 leaves 24.
        Assert.Equal("24", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.True(Game.Exists(Lands + "LandItem89/OwnedImg"));
        Assert.True(ForSale(82));
        Assert.False(ForSale(90)); // price -1

        // After the reload, both the ownership and the new sale sign must come back from saved
        // data.
        Game.Restart();
        Assert.True(Game.Exists(Lands + "LandItem89/OwnedImg"));
        Assert.True(ForSale(82));
        Assert.Contains(89, Singleton<LandData>.Instance.OwnedLandList.Keys);
    }

    [Fact]
    public void AnOwnedLandOrOneNotForSaleOpensNoBuyWindow()
    {
        Game.StartAfterGuide();
        // None of these three lands is in the for-sale list, so no buy window opens and the coins
        // stay at 124.
        Game.Run("tap " + Lands + "LandItem86", "tap " + Lands + "LandItem78", "tap " + Lands + "LandItem90");
        Assert.False(Game.Exists("UIBuyLandWindow"));
        Assert.Equal(124, Game.Data.UserCoin);
    }

    [Fact]
    public void AFruitMovesToAnEmptyLandAndSwapsWithOneOfTheSameSize()
    {
        Game.StartAfterGuide();
        // Two taps make fruits #0 and #1. Fruit #0 stands on land 86, and the swap below shows
        // that #1 stands on 87.
        Game.Run(Maker, Maker);
        FruitFrame a = Fruit(0);
        FruitFrame b = Fruit(1);
        Game.Run("drag " + Fruits + "FruitOBJ(Clone)#0 " + Lands + "LandItem100");
        Assert.Null(Land(86).CurrentFrame);
        Assert.Same(a, Land(100).CurrentFrame);
        Assert.Equal(((RectTransform)Land(100).transform).anchoredPosition, ((RectTransform)a.transform).anchoredPosition);

        // Fruit a now stands on 100 and is dropped where b stands. They are the same size, so they
        // trade places instead of merging.
        Game.Run("drag " + Fruits + "FruitOBJ(Clone)#0 " + Lands + "LandItem87");
        Assert.Same(a, Land(87).CurrentFrame);
        Assert.Same(b, Land(100).CurrentFrame);
        Assert.Equal(((RectTransform)Land(100).transform).anchoredPosition, ((RectTransform)b.transform).anchoredPosition);
        // The saved landData JSON in PlayerPrefs must already record that land 100 holds b.
        Assert.Contains("\"lkey\":100,\"curFrame\":" + b.FruitID + "}", PlayerPrefs.GetString("landData"));
    }
}
