using Xunit;

public class GuideTests
{
    const string Des = "UIGuideNormalWindow/Panel/Bg/DesTxt";

    static void Says(string key)
    {
        Assert.Equal(GameBaseData.GetStringByKey(key), Game.Text(Des));
    }

    // Taps the speech box once it can be tapped past (wait: how long the step's speech box takes to grow in).
    static void TapOn(double wait)
    {
        // The invariant culture keeps the decimal point a dot.
        Game.Run("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture), "tap UIGuideNormalWindow");
    }

    [Fact]
    public void NewGameWalksTheGuideAndThenKeepsTheFarm()
    {
        Game.StartNew();
        Says("guide1");
        TapOn(1.9);
        Says("guide2");
        TapOn(0.6);
        Says("guide3");
        TapOn(1.4);
        Says("guide3"); // planting steps can't be tapped past
        Game.Run("tap FruitMaker0");
        Says("guide4");
        TapOn(1.4);
        Says("guide5");
        for (int i = 0; i < 8; i++)
        {
            Game.Run("tap FruitMaker0");
        }
        Says("guide6");
        // One planting at step 3 and eight at step 5: 9 fruits.
        Assert.Equal(9, Game.Find("FruitView").transform.childCount);
        TapOn(1.4);
        Says("guide7");
        TapOn(1.4);
        Says("guide8");
        Game.Run("wait 3.3"); // the wheat grows (3 s) and bears (2 s)
        // One drag of the basket across all nine lands collects every fruit.
        Game.Run("drag Basket LandItem86 LandItem87 LandItem88 LandItem93 LandItem94 LandItem95 LandItem100 LandItem101 LandItem102", "wait 2.1");
        Says("guide9");
        TapOn(1.4);
        Says("guide10");
        TapOn(1.4);
        Says("guide11");
        // fruit makers 0..8 stand on lands 86, 87, 88, 93, 94, 95, 100, 101, 102: the one on 93 onto the one on 100
        Game.Run("drag FruitOBJ(Clone)#3 LandItem100");
        Says("guide12");
        // that merge counts for step 12 too: two more
        Game.Run("drag FruitOBJ(Clone)#0 LandItem87");
        Says("guide12");
        Game.Run("drag FruitOBJ(Clone)#1 LandItem94");
        Says("guide13");
        Game.Run("tap OrderItem0/NormalPanel/HeadBtn", "tap OrderDetailPanel/ActionBtn");
        Assert.False(Game.Exists("OrderItem0"));
        Says("guide15");
        // GuideFront turns true only with the tap past the last speech.
        Assert.False(Game.Data.GuideFront);
        TapOn(1.4);
        Assert.True(Game.Data.GuideFront);
        Game.Run("wait 1.1");
        Assert.False(Game.Exists("UIGuideNormalWindow"));

        Game.Restart();
        Assert.False(Game.Exists("UIGuideNormalWindow"));
        // Three merges leave 9 - 3 = 6 fruits, and they are kept after the restart.
        Assert.Equal(6, Game.Find("FruitView").transform.childCount);
    }

    [Fact]
    public void ARestartBeforeTheGuideEndsStartsItOver()
    {
        Game.StartNew();
        TapOn(1.9);
        TapOn(0.6);
        Game.Run("tap FruitMaker0");
        Says("guide4");
        Game.Restart();
        Says("guide1");
        // The restart drops the fruit planted during the unfinished guide.
        Assert.Equal(0, Game.Find("FruitView").transform.childCount);
    }
}
