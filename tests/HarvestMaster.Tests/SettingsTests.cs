/*
 * Checks the settings window: sound and music toggles, the rate button and the share picture of
 * the farm. Music reads the AudioSource on the SoundManage object. The effects volume is read from
 * the private _soundVolume field of the SoundManage singleton through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    static AudioSource Music
    {
        get { return GameObject.Find("SoundManage").GetComponent<AudioSource>(); }
    }

    static float EffectsVolume
    {
        get { return (float)typeof(SoundManage).GetField("_soundVolume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<SoundManage>.Instance); }
    }

    [Fact]
    public void MainWindowStartsTheBackgroundMusic()
    {
        Game.StartAfterGuide();
        Assert.True(Music.isPlaying);
        // A play count of one shows that opening the main window started the music only once.
        Assert.Equal(1, Music.playCount);
    }

    [Fact]
    public void TogglesSetTheVolumesAndStayAfterARestart()
    {
        Game.StartAfterGuide();
        // Each toggle turns its volume from 1 to 0.
        Game.Run("tap UIMainWindow/SettingBtn", "tap UISettingWindow/Bg/SoundToggle", "tap UISettingWindow/Bg/MusicToggle");
        Assert.Equal(0, Game.Data.SoundVolume);
        Assert.Equal(0, Game.Data.MusicVolume);
        Assert.Equal(0f, Music.volume);

        Game.Restart();
        Assert.Equal(0f, Music.volume);
        // After the restart both volumes are loaded from saved data, not reset.
        Assert.Equal(0f, EffectsVolume);
        string shown = Game.Run("tap UIMainWindow/SettingBtn", "show UISettingWindow/Bg");
        Assert.Contains("SoundToggle [off]", shown);
        Assert.Contains("MusicToggle [off]", shown);

        // Only music is turned back on, and sound must stay at 0 through the next restart.
        Game.Run("tap UISettingWindow/Bg/MusicToggle");
        Assert.Equal(1, Game.Data.MusicVolume);
        Assert.Equal(1f, Music.volume);
        Assert.Equal(0, Game.Data.SoundVolume);
        Game.Restart();
        Assert.Equal(1f, Music.volume);
        Assert.Equal(0f, EffectsVolume);
    }

    [Fact]
    public void RateCallsTheStore()
    {
        Game.StartAfterGuide();
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        // Captures Console.Error as in the order tests, so the log line of the store call can be
        // checked.
        Console.SetError(log);
        try
        {
            Game.Run("tap UIMainWindow/SettingBtn", "tap UISettingWindow/Bg/RateBtn");
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("GameSdkManage.RateUsOnGP(SettingRateUs)", log.ToString());
    }

    [Fact]
    public void ShareShowsThePictureOfTheFarm()
    {
        Game.StartAfterGuide();
        Game.Run("tap UIMainWindow/FruitScrollView/Content/FruitMaker0", "tap UIMainWindow/SettingBtn", "tap UISettingWindow/Bg/ShareBtn", "wait 0.2");

        Sprite picture = Game.Find("UIShareWindow/Bg/ShareImg").GetComponent<Image>().sprite;
        Assert.NotNull(picture);
        // Counts the columns as the distinct key / 7 values among owned lands. For example, keys
        // 86, 93 and 100 fall in columns 12, 13 and 14. The picture is 400 + 150 per column + 400
        // wide.
        int columns = Singleton<LandData>.Instance.OwnedLandList.Keys.Select(key => key / 7).Distinct().Count();
        Assert.Equal(400 + 150 * columns + 400, picture.rect.width);
        // All 189 lands are drawn into the share panel.
        Assert.Equal(189, GameObject.Find("ShareManage/LandPanel").transform.childCount);
        Assert.Single(Game.Data.UserFruitOBJList);
        Assert.Equal(1, GameObject.Find("ShareManage/FruitPanel").transform.childCount);

        // The first fruit moves from land 86 to 100, and the next maker tap puts a new fruit on 86
        // again. Sorted by x, 86 (column 12) comes before 100 (column 14).
        Game.Run("tap UIShareWindow/Bg/CloseBtn", "tap UISettingWindow/CloseBtn", "drag FruitOBJ(Clone) LandItem100",
            "tap UIMainWindow/FruitScrollView/Content/FruitMaker0", "tap UIMainWindow/SettingBtn", "tap UISettingWindow/Bg/ShareBtn", "wait 0.2");
        Transform lands = GameObject.Find("ShareManage/LandPanel").transform;
        Assert.Equal(189, lands.childCount);
        Vector3[] drawn = GameObject.Find("ShareManage/FruitPanel").transform.Cast<Transform>().Select(t => t.localPosition).OrderBy(p => p.x).ToArray();
        Assert.Equal(new[] { lands.GetChild(86).localPosition, lands.GetChild(100).localPosition }, drawn);

        // land bought out to the third column: the picture starts at the texture's edge
        Game.Run("tap UIShareWindow/Bg/CloseBtn", "tap UISettingWindow/CloseBtn");
        Game.Data.AddCoin(218200);
        // Each key is 7 below the last, so the keys share row 79 % 7 = 2 and run from column 11
        // down to column 2. Owned land then spans columns 2 to 14.
        foreach (int key in new[] { 79, 72, 65, 58, 51, 44, 37, 30, 23, 16 })
        {
            Game.Run("tap LandItem" + key, "tap UIBuyLandWindow/Bg/BuyBtn");
        }
        Game.Run("tap UIMainWindow/SettingBtn", "tap UISettingWindow/Bg/ShareBtn", "wait 0.2");
        picture = Game.Find("UIShareWindow/Bg/ShareImg").GetComponent<Image>().sprite;
        Assert.Equal(0, picture.rect.x);
        // Columns 2 to 14 make 13 columns. The 100 units that would fall left of the texture are
        // cut off, and that is why rect.x is 0.
        Assert.Equal(400 + 150 * 13 + 400 - 100, picture.rect.width);
    }
}
