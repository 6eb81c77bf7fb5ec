/*
 * Checks the game's rules through the Play harness: number text, signed PlayerPrefs, data tables,
 * achievements, album paging, tile layouts, offline gold and refused merges. Most tests open a
 * Play in a using block, which resets the engine and restores the game's statics, so values they
 * set, like Data.IsDouble or Data.level, last only for that test. Tests that need a save build it
 * with Save, write it with Write, then call Start so the game loads it as a fresh run.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RulesTests
{
    /// <summary>
    /// Each case keeps three significant figures, for example 123400 gives 123.4k, shown as "123k",
    /// and 12300000000 gives "12.3b".
    /// </summary>
    [Theory]
    [InlineData(5f, "5.00")]
    [InlineData(10f, "10.0")]
    [InlineData(100f, "100")]
    [InlineData(1000f, "1.00k")]
    [InlineData(123400f, "123k")]
    [InlineData(1000000f, "1.00m")]
    [InlineData(12300000000f, "12.3b")]
    public void IntToStrKeepsThreeFiguresWithItsUnit(float num, string text)
    {
        Assert.Equal(text, NumManage.NumToStr(num));
    }

    [Fact]
    public void SignedPrefsReadOnlyIntactEntries()
    {
        using Play play = new Play(start: false);
        // The key is set before any signed read or write, since each stored entry carries a hash
        // tied to it.
        PlayerPrefabTool.SetPrivateKey("key");
        PlayerPrefabTool.SetString("s", "a_b");
        PlayerPrefabTool.SetInt("i", 42);
        Assert.Equal("a_b", PlayerPrefabTool.GetString("s", "d"));
        Assert.Equal(42, PlayerPrefabTool.GetInt("i", -1));

        // A changed value under the old hash.
        PlayerPrefs.SetString("i", "43" + PlayerPrefs.GetString("i").Substring(2));
        // The stored hash no longer matches the value, so the read falls back to the default.
        Assert.Equal(-1, PlayerPrefabTool.GetInt("i", -1));

        // 33 characters: an empty value with its right hash is still too short.
        string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("key"))).ToLower();
        PlayerPrefs.SetString("e", "_" + hash);
        Assert.Equal("d", PlayerPrefabTool.GetString("e", "d"));

        Assert.Equal("d", PlayerPrefabTool.GetString("none", "d"));

        PlayerPrefabTool.SetString("s", "");
        // The test expects that after Engine.Reset an entry set to an empty string is absent, so
        // reads return the default.
        Engine.Reset();
        Assert.False(PlayerPrefabTool.HasKey("s"));
        Assert.Equal("d", PlayerPrefabTool.GetString("s", "d"));
    }

    [Fact]
    public void DataTablesAndTheirFallbacks()
    {
        using Play play = new Play();
        Assert.Equal(31, Data.GetGoldForLevel(5));
        // IsDouble multiplies the level's gold: 31 at level 5 becomes 62.
        Data.IsDouble = 2;
        Assert.Equal(62, Data.GetGoldForLevel(5));
        // Levels outside the tables fall back to 1 for both gold and experience.
        Assert.Equal(1, Data.GetGoldForLevel(99));
        Assert.Equal(1, Data.GetExperForLevel(99));

        Data.level = 3;
        Assert.Equal(15, Data.GetAllExpForGameLevel());
        Data.level = 99;
        Assert.Equal(1, Data.GetAllExpForGameLevel());

        Assert.Equal("0", Data.GetAnimalPrice("9999"));
        Data.SetAnimalPrice("1002", 500);
        // A price for an id not in the table is not kept, so it still reads "0".
        Data.SetAnimalPrice("9999", 7);
        Assert.Equal("500", Data.GetAnimalPrice("1002"));
        Assert.Equal("0", Data.GetAnimalPrice("9999"));

        Assert.Equal("Rabbit", Data.GetNameForLevel(2));
        // Turning on this settings toggle switches level names to the other language.
        SetCtrl.Instance.toggol3.isOn = true;
        Assert.Equal("兔子", Data.GetNameForLevel(2));
    }

    [Fact]
    public void AchievementCountersTiersAndClaimableRows()
    {
        using Play play = new Play();
        ChengJiuCtrl cj = ChengJiuCtrl.Instance;
        GameObject dot = ButtomCtrl.Instance.JnTan;
        // Nine boxes fall one short of row 401, so its button stays disabled until the tenth.
        cj.AddCountForType(AchievementType.openBoxCoun, 9);
        play.Do("click Canvas/Panel/Buttom/ChengjiuButton");
        Assert.False(Row("401").Btn.enabled);
        cj.AddCountForType(AchievementType.openBoxCoun, 1);
        play.Do("click Canvas/Panel/ChengJiuPage/Return");
        Assert.True(dot.activeSelf);
        play.Do("click Canvas/Panel/Buttom/ChengjiuButton");
        Assert.True(Row("401").Btn.enabled);

        // Raising the box tier makes Init list row 402 instead of 401, and the dot goes off
        // because nothing is claimable.
        cj.AddLevelForType(AchievementType.openBoxCoun, 1);
        cj.Init();
        Assert.Equal(new[] { "101", "201", "301", "402", "501", "601" },
            cj.allCJData.Select(p => p["id"].ToString()).OrderBy(id => id));
        cj.RefreshJnTan();
        Assert.False(dot.activeSelf);

        foreach (AchievementType type in Enum.GetValues<AchievementType>())
        {
            int before = cj.GetCountForType(type);
            // Adding a different amount per type shows that each type keeps its own counter.
            cj.AddCountForType(type, (int)type * 100);
            Assert.Equal(before + (int)type * 100, cj.GetCountForType(type));
        }
    }

    /// <summary>
    /// Single throws if no active row, or more than one, has this id.
    /// </summary>
    private static SinglCJCtrl Row(string id)
    {
        Transform content = GameObject.Find("Canvas/Panel/ChengJiuPage/Scroll/Content").transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<SinglCJCtrl>())
            .Single(c => c.gameObject.activeSelf && ((JsonData)c.DataObject)["id"].ToString() == id);
    }

    [Fact]
    public void AlbumSwipesStepOnePageWithinFivePages()
    {
        using Play play = new Play();
        play.Do("click Canvas/Panel/Buttom/PhotoButton");
        Transform content = GameObject.Find("Canvas/Panel/PhotoPage/Scroll/Content").transform;
        float Swipe(float x)
        {
            play.Do($"drag Canvas/Panel/PhotoPage/Scroll {x},0", "wait 0.3");
            return content.localPosition.x;
        }
        // Pages are 1080 wide; swiping right on the first page stays at 0.
        Assert.Equal(0, Swipe(300));
        Assert.Equal(-1080, Swipe(-300));
        // From -1150 a short swipe snaps back to the nearest page, -1080, which is page 2.
        content.localPosition = new Vector3(-1150, 0, 0);
        Assert.Equal(-1080, Swipe(-100));
        Assert.True(Get<Toggle>("Canvas/Panel/PhotoPage/Toggles/Toggle2").isOn);
        // The fifth page sits at -4320, and a further swipe stays there.
        Assert.Equal(new float[] { -2160, -3240, -4320, -4320 }, new[] { Swipe(-300), Swipe(-300), Swipe(-300), Swipe(-300) });
        Assert.Equal(-3240, Swipe(300));
    }

    [Fact]
    public void LayoutBandsSplitAtLevels5And12()
    {
        using Play play = new Play();
        // Levels below 5 use band 1, 5 to 11 band 2, and 12 up band 3; repeating 12 checks that
        // going back restores the layout.
        foreach ((int level, int band) in new[] { (12, 3), (4, 1), (11, 2), (12, 3), (5, 2) })
        {
            ViewChange.Instance.SetPointToLevel(level, false);
            JsonData points = JsonMapper.ToObject(Resources.Load<TextAsset>($"pointData/level{band}_point").text);
            foreach (string key in points.Keys)
            {
                Vector3 p = Game.Instance.mainPanel.Find(key).localPosition;
                Assert.Equal((float.Parse(points[key]["x"].ToString()), float.Parse(points[key]["y"].ToString())), (p.x, p.y));
            }
        }
    }

    [Theory]
    [InlineData(72, 172800, "173k")]
    [InlineData(1, 7200, "7.20k")]
    public void OfflineGoldStopsAt24Hours(int hours, float gold, string text)
    {
        using Play play = new Play(start: false);
        // At speed 2 one hour earns 3600 × 2 = 7200; 72 hours earn only 24 × 3600 × 2 = 172800.
        play.Write(Save(1000, DateTime.Now.AddHours(-hours), 2));
        play.Start();
        Assert.Equal(text, Get<Text>("Canvas/Panel/BackPage/GlodText").text);
        Assert.Equal(1000 + gold, Data.goldNum);
    }

    [Theory]
    [InlineData(30, 30)]
    [InlineData(2, 3)]
    public void NoMergeAtLevel30OrAcrossLevels(int a, int b)
    {
        using Play play = new Play(start: false);
        play.Board(0, a, b);
        play.Merge(0, 1);
        play.Do("wait 0.3");
        // A refused merge swaps the two animals instead, and gives no experience or fuse count.
        Assert.Equal((b, a), (Animal(0).number, Animal(1).number));
        Assert.True(Animal(0).gameObject.activeSelf && Animal(1).gameObject.activeSelf);
        Assert.Equal(0, Data.experience);
        Assert.Equal(0, ChengJiuCtrl.fuseAnimalCount);
    }
}
