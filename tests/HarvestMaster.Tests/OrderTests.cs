/*
 * Checks orders end to end. Product counts in Game.Data decide whether an order can be delivered,
 * and the detail panel shows its price, exp, description and counts. Delivering pays coins and exp
 * and removes the order; a replacement appears waiting, then turns normal. Gaining a grade shows
 * what it unlocks, and grade five brings up a rate-us window. Orders and their waiting time must
 * survive a restart. OpenOrder taps an order's head button and waits 0.1 s for the panel to show,
 * and PanelNumber reads a number from that panel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OrderTests
{
    const string Panel = "UIMainWindow/OrderDetailPanel";

    static void OpenOrder(int index)
    {
        Game.Run("tap OrderItem" + index + "/NormalPanel/HeadBtn", "wait 0.1");
    }

    static int PanelNumber(string child)
    {
        return int.Parse(Game.Text(Panel + "/" + child));
    }

    [Fact]
    public void OrderWithItsProductsInStorageIsDeliveredAndANewOneWaitsThenShows()
    {
        Game.StartAfterGuide();
        // No WHEAT is stored yet, so order 0 is not marked deliverable.
        Assert.False(Game.Exists("OrderItem0/NormalPanel/OrderImg/OrderCanBuy"));
        Game.Data.AddFruitProduct("WHEAT", 4);
        // The short wait lets the list refresh after the products are added. Order 0 needs exactly
        // 4 WHEAT, as the 4/4 count shows.
        Game.Run("wait 0.1");
        OpenOrder(0);
        int price = PanelNumber("CoinTxt"), exp = PanelNumber("ExpTxt");
        Assert.Equal("+" + price, Game.Text("OrderItem0/NormalPanel/OrderImg/OrderCanBuy/SellPriceTxt"));
        Assert.True(Game.Exists("OrderItem0/NormalPanel/ShineImg"));
        Assert.Equal(Game.Data.UserOrderOBJList.Values.First().GetString("Des", ""), Game.Text(Panel + "/DesTxt"));
        Assert.Equal("4/4", Game.Text(Panel + "/Product1/CountTxt"));
        // deliverable orders stand before the others
        UIOrderItem[] items = Game.Find("OrderScrollView/Viewport/Content").GetComponentsInChildren<UIOrderItem>();
        // Takes the largest x among the deliverable items. Every item that can't be delivered must
        // sit further right than that.
        float lastDeliverable = items.Where(i => i.CanCollect).Max(i => i.transform.localPosition.x);
        Assert.All(items.Where(i => !i.CanCollect), i => Assert.True(i.transform.localPosition.x > lastDeliverable));

        Game.Run("tap " + Panel + "/ActionBtn");
        Assert.Equal("+" + price, Game.Text("UIMainWindow/AddCoinEffect"));
        Assert.Equal(0, Game.Data.GetFruitProduct("WHEAT"));
        // Coins go from 124 to 124 plus the price, and exp goes from 0 to the order's exp.
        Assert.Equal(124 + price, Game.Data.UserCoin);
        Assert.Equal(exp, Game.Data.Exp);
        Assert.False(Game.Exists(Panel));
        Assert.False(Game.Exists("OrderItem0"));
        // The count stays at ten because the delivered order is replaced by one that starts in its
        // waiting panel.
        Assert.Equal(10, Game.Data.UserOrderOBJList.Count);
        Assert.True(Game.Exists("OrderItem9#1/WaitingPanel/OrderImg/Time"));

        Game.Run("wait 0.5");
        Game.Data.AddExp(1);
        // In all, 10.3 s pass after delivery, and by then the replacement shows its normal head
        // button. The extra 1 exp shows in the grade panel as exp + 1 out of 10.
        Game.Run("wait 9.8");
        Assert.True(Game.Exists("OrderItem9#1/NormalPanel/HeadBtn"));
        Assert.Equal((124 + price).ToString(), Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.Equal(exp + 1 + "/10", Game.Text("UIMainWindow/GradePanel/ExpTxt"));
    }

    [Fact]
    public void OrderShortOfAProductIsNotDelivered()
    {
        Game.StartAfterGuide();
        Game.Data.AddFruitProduct("WHEAT", 3);
        OpenOrder(0);
        Assert.Equal("3/4", Game.Text(Panel + "/Product1/CountTxt"));
        Assert.False(Game.Exists("OrderItem0/NormalPanel/OrderImg/OrderCanBuy"));
        // With only 3 of 4 WHEAT, the tap changes nothing: the panel stays open and the products,
        // coins, exp and order are untouched.
        Game.Run("tap " + Panel + "/ActionBtn", "wait 0.1");
        Assert.True(Game.Exists(Panel));
        Assert.Equal(3, Game.Data.GetFruitProduct("WHEAT"));
        Assert.Equal(124, Game.Data.UserCoin);
        Assert.Equal(0, Game.Data.Exp);
        Assert.True(Game.Exists("OrderItem0"));
    }

    [Fact]
    public void TapElsewhereOrDragOfTheOrderListClosesThePanel()
    {
        Game.StartAfterGuide();
        OpenOrder(1);
        Assert.True(Game.Exists(Panel));
        // A tap outside the panel closes it.
        Game.Run("tap UIMainWindow/GradePanel", "wait 0.1");
        Assert.False(Game.Exists(Panel));

        OpenOrder(1);
        // A drag across the order list closes it too.
        Game.Run("drag OrderItem2/NormalPanel/HeadBtn OrderItem5/NormalPanel/HeadBtn");
        Assert.False(Game.Exists(Panel));
    }

    [Fact]
    public void ExpFromAnOrderRaisesTheGradeAndShowsWhatItUnlocks()
    {
        Game.StartAfterGuide();
        Game.Data.AddFruitProduct("WHEAT", 4);
        OpenOrder(0);
        // Adds just enough exp that the order's own exp brings the total to 10. For example, an
        // order worth 3 exp gets 7 added first, and delivering it then reaches grade 2.
        Game.Data.AddExp(10 - PanelNumber("ExpTxt"));
        Game.Run("tap " + Panel + "/ActionBtn");
        Assert.Equal(2, Game.Data.UserGrade);
        Assert.Equal("2", Game.Text("UIMainWindow/GradePanel/Img_exp/GradeTxt"));
        Assert.Equal("2", Game.Text("UIUnlockedWindow/Bg/levelstar/lvl"));
        // The show command returns the window's tree as text, which is then searched for panel
        // names.
        string shown = Game.Run("show UIUnlockedWindow/Bg");
        Assert.Contains("Panel1", shown); // CORN
        Assert.Contains("Panel4", shown); // Flowers_O
        Assert.DoesNotContain("Panel2", shown);

        Game.Run("tap UIUnlockedWindow/Bg/OKBtn");
        Assert.False(Game.Exists("UIUnlockedWindow"));
        // Grade 2 opens no rate-us window.
        Assert.False(Game.Exists("UIRateUsWindow"));
    }

    [Fact]
    public void GradeFiveOpensRateUsThatCallsTheStore()
    {
        Game.StartAfterGuide();
        // Adding 200 exp at grade 1 ends at grade 5.
        Game.Data.AddExp(200);
        Assert.Equal("5", Game.Text("UIUnlockedWindow/Bg/levelstar/lvl"));
        Game.Run("tap UIUnlockedWindow/Bg/OKBtn");
        Assert.True(Game.Exists("UIRateUsWindow"));

        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        // Console.Error is swapped for a StringWriter to catch the store call's log line. It is
        // put back in finally so that a failing tap does not leave later output captured.
        Console.SetError(log);
        try
        {
            Game.Run("tap UIRateUsWindow/Bg/RateUsBtn");
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("GameSdkManage.RateUsOnGP(PopupRateUs)", log.ToString());
        Assert.False(Game.Exists("UIRateUsWindow"));
    }

    [Fact]
    public void OrdersAndTheirWaitingComeBackAfterARestart()
    {
        Game.StartAfterGuide();
        Game.Data.AddFruitProduct("WHEAT", 4);
        OpenOrder(0);
        Game.Run("tap " + Panel + "/ActionBtn");
        int[] orders = Game.Data.UserOrderOBJList.Keys.ToArray();
        string des = Game.Data.UserOrderOBJList[orders[0]].GetString("Des", "");

        Game.Restart();
        // The same order keys must come back in the same order.
        Assert.Equal(orders, Game.Data.UserOrderOBJList.Keys.ToArray());
        OpenOrder(0);
        Assert.Equal(des, Game.Text(Panel + "/DesTxt"));
        string time = Game.Text("OrderItem9/WaitingPanel/OrderImg/Time");
        Game.Run("wait 1.1");
        // A waiting order keeps counting down after a restart, so its time text changes within 1.1
        // s.
        Assert.NotEqual(time, Game.Text("OrderItem9/WaitingPanel/OrderImg/Time"));

        // a save left with no orders starts with ten new ones
        Game.Data.UserOrderOBJList.Clear();
        // Saving the emptied list makes the next start create ten new orders.
        Game.Data.SaveUserOrderOBJData();
        Game.Restart();
        Assert.Equal(10, Game.Data.UserOrderOBJList.Count);
        Assert.True(Game.Exists("OrderItem9/NormalPanel/HeadBtn"));
    }
}
