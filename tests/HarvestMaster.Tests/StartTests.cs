/*
 * Starts a new game and checks its first state: 189 lands, the default owned lands, 124 coins, 10
 * diamonds, grade 1, ten orders, the first guide text and a raycaster on UIRoot.
 */
using System.Collections.Generic;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameOpensTheMainWindow()
    {
        Game.StartNew();
        Assert.Equal(189, Singleton<LandData>.Instance.LandList.Count);
        // A list is compared with a sorted set here, so DefaultLands must be in ascending order
        // with no duplicates.
        Assert.Equal(new List<int>(GameBaseData.DefaultLands), new SortedSet<int>(Singleton<LandData>.Instance.OwnedLandList.Keys));
        Assert.Equal("124", Game.Text("UIMainWindow/CoinPanel/CoinTxt"));
        Assert.Equal("10", Game.Text("UIMainWindow/DiamondPanel/DiamondTxt"));
        Assert.Equal("1", Game.Text("UIMainWindow/GradePanel/Img_exp/GradeTxt"));
        Assert.Equal(10, Game.Data.UserOrderOBJList.Count);
        Assert.Equal(GameBaseData.GetStringByKey("guide1"), Game.Text("UIGuideNormalWindow/Panel/Bg/DesTxt"));
        Assert.NotNull(Game.Find("UIRoot").GetComponent<UnityEngine.UI.GraphicRaycaster>());
    }
}
