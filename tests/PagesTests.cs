/*
 * xUnit tests for the pages and services around the board: restoring a save with offline gold, the
 * store, double gold, settings, achievements, the album, pooled sounds, debug keys, scrolling
 * lists and network time. Like the board tests, they drive the game through Play command strings
 * and read texts, sprites and positions under Canvas/Panel. The network test runs a local SNTP
 * server on a background task. It points the game at that server through the NTP_SERVER
 * environment variable, which is set before each play.Start.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PagesTests
{
    const string P = "Canvas/Panel/";
    /// <summary>
    /// Clicks the Button of the store cell this path resolves to. The price and sprite checks after
    /// a purchase read that same cell.
    /// </summary>
    const string Buy = "click Canvas/Panel/StorePage/Scroll/Content/Cell(Clone)/Button";

    static string Txt(string path) => Get<Text>(P + path).text;

    static Transform Find(string path) => GameObject.Find(P + path).transform;

    /// <summary>
    /// Loads the sprite at TexTure/path, so Assert.Same can check that a view shows that very
    /// asset.
    /// </summary>
    static Sprite Art(string path) => Resources.Load("TexTure/" + path, typeof(Sprite)) as Sprite;

    [Fact]
    public void RestoreBringsBackTheGameAndOfflineGold()
    {
        using Play play = new Play(start: false);
        // The save is two hours old, holds 1000 gold and has a gift box on tile 2. Its IdAndPrice
        // and ChengJiu entries must come back through Data and ChengJiuCtrl.
        CatDataModel save = Save(1000, DateTime.Now.AddHours(-2), 5, 4, 0, 2);
        save.Level = 3;
        save.Exper = 5;
        save.boxList["point2"] = "Gift";
        save.IdAndPrice["1001"] = "{\"goods_id\":\"1001\",\"price\":500}";
        save.ChengJiu["buyCount"] = 3;
        play.Write(save);
        play.Start();
        // No error may be logged while the save is read.
        Assert.DoesNotContain("Error", play.Log.ToString());
        Assert.Equal(4, Animal(0).number);
        Assert.True(Animal(0).gameObject.activeSelf);
        Assert.False(BoxOn(1).activeSelf || Animal(1).gameObject.activeSelf || Animal(2).gameObject.activeSelf);
        Assert.Equal("Gift", BoxOn(2).GetComponent<Image>().sprite.name);
        Assert.Equal("rewards", BoxOn(2).GetComponent<MaskCtrl>().type);
        Assert.Equal("3", Txt("Top/LevelImage/Text"));
        Assert.Equal("5/15", Txt("Top/Text"));
        Assert.Equal("500", Data.GetAnimalPrice("1001"));
        Assert.Equal(3, ChengJiuCtrl.buyCount);
        // The two offline hours yield 36.0k, which plus the 1000 saved gives 37.0k. Each later
        // claim adds another 36.0k (73.0k, then 109k), while the page sent OnStartGG with Back
        // shows 72.0k.
        Assert.Equal("36.0k", Txt("BackPage/GlodText"));
        Assert.Equal("37.0k", Txt("Top/GoldCountText"));
        play.Do("click Canvas/Panel/BackPage/Image/Button");
        Assert.Equal("73.0k", Txt("Top/GoldCountText"));
        play.Do("send Canvas OnStartGG Back");
        Assert.Equal("72.0k", Txt("GetGloadPage/Text"));
        Assert.Equal("109k", Txt("Top/GoldCountText"));

        // Gold is changed in the stored text without touching its trailing hex digits. The next
        // start then opens the first-run guide instead of this save.
        PlayerPrefs.SetString("savedadta", PlayerPrefs.GetString("savedadta").Replace("\"Gold\":1000", "\"Gold\":9000"));
        PlayerPrefs.Save();
        play.Start();
        Assert.True(Game.Instance.NewPage.activeSelf);
    }

    [Fact]
    public void StoreSellsAnimalsFiveBelowTheBest()
    {
        using Play play = new Play(start: false);
        play.Board(1000, 5);
        // With a best animal of level 5, the store does not open at all.
        play.Do("click Canvas/Panel/Buttom/StoreButton");
        Assert.Null(GameObject.Find(P + "StorePage"));

        // With a best of level 7 there are 30 cells, 240 units apart. Only cells up to level 2,
        // five below the best, have an active Btn, and level 3's button is hidden. The board is
        // full, so buying shows NotSpace and keeps the gold.
        play.Board(1000, 7, 1, 1, 1, 1, 1);
        play.Do("click Canvas/Panel/Buttom/StoreButton");
        Transform cells = Find("StorePage/Scroll/Content");
        Assert.Equal(Enumerable.Range(0, 30).Select(i => -240f * i), Enumerable.Range(0, 30).Select(i => cells.GetChild(i).localPosition.y));
        Assert.True(cells.GetChild(1).Find("Button").gameObject.activeSelf);
        Assert.Equal("Btn", cells.GetChild(1).Find("Button").GetComponent<Image>().sprite.name);
        Assert.False(cells.GetChild(2).Find("Button").gameObject.activeSelf);
        play.Do(Buy);
        Assert.True(Game.Instance.NotSpace.activeSelf);
        Assert.Equal(1000, Data.goldNum);

        // With 150 gold, a level-1 animal costs 100, arrives boxed on one of tiles 1 to 5 and
        // leaves 50. The price then rises to 113, above the gold left, so the button turns off and
        // shows HBtn.
        play.Board(150, 7);
        play.Do("click Canvas/Panel/Buttom/StoreButton", Buy);
        int tile = Enumerable.Range(1, 5).Single(i => BoxOn(i).activeSelf);
        Assert.Equal(1, Animal(tile).number);
        Assert.Equal(50, Data.goldNum);
        Assert.Equal("113", Txt("StorePage/Scroll/Content/Cell(Clone)/Button/Price"));
        Assert.False(Get<Button>(P + "StorePage/Scroll/Content/Cell(Clone)/Button").enabled);
        Assert.Equal("HBtn", Get<Image>(P + "StorePage/Scroll/Content/Cell(Clone)/Button").sprite.name);
    }

    [Fact]
    public void DoubleGoldDoublesThenCloses()
    {
        using Play play = new Play(start: false);
        play.Board(0, 3);
        const string open = "click Canvas/Panel/Buttom/DoubleGold", tap = "click Canvas/Panel/DoubleGoldPage/Button";
        // The first tap sets IsDouble to 2, so a level-3 animal pays 14, and the button reads
        // Close. The next tap removes the page, and the reopened page reads Start again.
        play.Do(open, tap);
        Assert.Equal(2, Data.IsDouble);
        Assert.Equal(14, Animal(0).goldNum);
        Assert.Equal("Close", Txt("DoubleGoldPage/Button/doubleBtn"));
        play.Do(tap);
        Assert.Null(GameObject.Find(P + "DoubleGoldPage"));
        play.Do(open);
        Assert.Equal("Start", Txt("DoubleGoldPage/Button/doubleBtn"));
        play.Do(tap);
        Assert.Equal("Close", Txt("DoubleGoldPage/Button/doubleBtn"));
    }

    [Fact]
    public void SettingsTurnMusicSoundAndLanguage()
    {
        using Play play = new Play(start: false);
        play.Board(0, 1, 1);
        // The 0.3 s wait comes after the three toggles. Afterwards the music plays at volume 0,
        // sound is off with no pooled source playing, and texts, including the animal name after a
        // merge, are in Chinese.
        play.Do("click Canvas/Panel/Buttom/SetButton", "toggle Canvas/Panel/SetPanel/Music",
            "toggle Canvas/Panel/SetPanel/Sound", "toggle Canvas/Panel/SetPanel/Language", "wait 0.3");
        Assert.Contains("Music (0, 0) clip=bgm playing volume=0.00", play.Do("show Canvas/SoundCtrl"));
        Assert.Equal("设置", Txt("SetPanel/SetTitle"));
        play.Merge(0, 1);
        Assert.Equal("兔子", Txt("showPage/Name"));
        Assert.False(SoundCtrl.Instance.ON_OFF);
        Assert.DoesNotContain(Sounds(), s => s.isPlaying);
    }

    [Fact]
    public void AchievementsClaimAndShowTheDot()
    {
        using Play play = new Play(start: false);
        // Nine boxes are already counted. One BOX click and the six-second wait later, the
        // achievement dot is lit.
        CatDataModel save = Save(0, DateTime.Now, 0);
        save.ChengJiu["inputBoxCount"] = 9;
        play.Write(save);
        play.Start();
        play.Do("click \"Canvas/Panel/BackPage/Image/Button (1)\"", "click Canvas/Panel/BOX", "wait 6");
        GameObject dot = Game.Instance.transform.Find("Panel/Buttom/JnTan").gameObject;
        Assert.True(dot.activeSelf);
        play.Do("click Canvas/Panel/Buttom/ChengjiuButton");
        Assert.DoesNotContain("Exception", play.Log.ToString());
        Transform rows = Find("ChengJiuPage/Scroll/Content");
        Func<int, float> fill = i => rows.GetChild(i).Find("Progress").GetComponent<Image>().fillAmount;
        // There are six achievement rows. The first is complete (fill 1, trophy 1, button yes),
        // and the second is a third done with a huise button.
        Assert.Equal(6, rows.childCount);
        Assert.Equal(1, fill(0));
        Assert.Equal(1 / 3f, fill(1), 3);
        Func<int, string, string> sprite = (i, part) => rows.GetChild(i).Find(part).GetComponent<Image>().sprite.name;
        Assert.Equal(new[] { "1", "yes", "huise" }, new[] { sprite(0, "Trophy"), sprite(0, "Button"), sprite(1, "Button") });
        // Claiming the first row pays 500 gold, renames it to the next tier, Box Dropper II, and
        // drops its progress to 0.2.
        play.Do("click Canvas/Panel/ChengJiuPage/Scroll/Content/Cell(Clone)/Button");
        Assert.Equal("500", Txt("Top/GoldCountText"));
        Assert.Equal("Box Dropper II", Txt("ChengJiuPage/Scroll/Content/Cell(Clone)/Name"));
        Assert.Equal(0.2f, fill(0), 3);
        // Leaving the page once nothing is left to claim hides the dot.
        play.Do("click Canvas/Panel/ChengJiuPage/Return");
        Assert.False(dot.activeSelf);
    }

    [Fact]
    public void AlbumShowsUnlockedAnimalsAndPages()
    {
        using Play play = new Play(start: false);
        // With a best of level 3, index 2 (squirrel) shows full art, while index 3 shows the
        // jianying silhouette.
        play.Board(0, 3);
        play.Do("click Canvas/Panel/Buttom/PhotoButton");
        PhotoPageCtrl photo = Get<PhotoPageCtrl>(P + "PhotoPage");
        Assert.Same(Art("Animal/squirrel"), photo.Images[2].sprite);
        Assert.Same(Art("jianying/duck"), photo.Images[3].sprite);
        Assert.Matches("sprite=TexTure/Animal/squirrel\n.*\n.*\n.*sprite=TexTure/jianying/duck\n", play.Do("show Canvas/Panel/PhotoPage/Scroll/Content/Page1"));
        // A 300-unit left drag moves the album by one page width, 1080 units, and selects the
        // second toggle; Toggle3 then moves it to -2160.
        play.Do("drag Canvas/Panel/PhotoPage/Scroll -300,0", "wait 0.2");
        Assert.Equal(-1080, photo.content.localPosition.x);
        Assert.True(photo.toggles[1].isOn);
        play.Do("toggle Canvas/Panel/PhotoPage/Toggles/Toggle3", "wait 0.2");
        Assert.Equal(-2160, photo.content.localPosition.x);

        // After InitUI, each of the five pages holds 12 children, and child 6's Text reads 6p + 1:
        // page 0 shows 1 and page 4 shows 25.
        photo.InitUI();
        for (int p = 0; p < 5; p++)
        {
            Transform page = photo.content.GetChild(p);
            Assert.Equal(12, page.childCount);
            Assert.Equal($"{6 * p + 1}", page.GetChild(6).Find("Text").GetComponent<Text>().text);
        }
    }

    /// <summary>
    /// Returns the pooled sources: the SoundCtrl children named Sound(Clone) and their
    /// AudioSources.
    /// </summary>
    static AudioSource[] Sounds()
    {
        Transform s = SoundCtrl.Instance.transform;
        return Enumerable.Range(0, s.childCount).Select(s.GetChild).Where(t => t.name == "Sound(Clone)")
            .Select(t => t.GetComponent<AudioSource>()).ToArray();
    }

    [Fact]
    public void SoundsPlayOnPooledSources()
    {
        using Play play = new Play();
        play.Do("wait 0.3");
        SoundCtrl.Instance.PlayAudio("1", "getBox");
        SoundCtrl.Instance.PlayAudio("1", "GetItem");
        // Two sounds at once need two sources. After 0.3 s a third sound plays on one of them, so
        // the pool stays at two.
        Assert.Equal(new[] { "getBox", "GetItem" }, Sounds().Where(s => s.isPlaying).Select(s => s.clip.name));
        play.Do("wait 0.3");
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        Assert.Equal(2, Sounds().Length);
        Assert.Equal("oncClickBtn", Sounds().Single(s => s.isPlaying).clip.name);
    }

    [Fact]
    public void DebugKeysGrowATileAndMoveTheTiles()
    {
        using Play play = new Play();
        play.Do("key Space");
        Assert.Equal(2, Tile(18).childCount);
        Assert.NotEqual(Color.clear, Tile(18).GetComponent<Image>().color);

        JsonData layout = JsonMapper.ToObject(Resources.Load<TextAsset>("pointData/level2_point").text);
        // Keypad2 moves each tile to its place in pointData/level2_point. One second in, point0
        // has not arrived; after 1.5 s every named tile sits at its x and y.
        play.Do("key Keypad2", "wait 1");
        Assert.NotEqual(float.Parse((string)layout["point0"]["x"]), Tile(0).localPosition.x);
        play.Do("wait 0.5");
        foreach (string name in layout.Keys)
        {
            Vector3 at = Game.Instance.mainPanel.Find(name).localPosition;
            Assert.Equal(new Vector3(float.Parse((string)layout[name]["x"]), float.Parse((string)layout[name]["y"]), 0), at);
        }
    }

    /// <summary>
    /// Builds a bare ScrollLoopController with a Content child and a cell prefab taken from the
    /// given factory.
    /// </summary>
    static ScrollLoopController List(Func<GameObject> cell)
    {
        ScrollLoopController list = new GameObject("List").AddComponent<ScrollLoopController>();
        list.cellPrefab = Engine.Asset(cell);
        list.content = new GameObject("Content").transform;
        list.content.SetParent(list.transform);
        return list;
    }

    [Fact]
    public void ScrollListsGiveACellPerItem()
    {
        using Play play = new Play(start: false);
        // The demo scene lists 100 items, 240 units apart. Reinitialising with two items keeps the
        // 100 cells, fills the first two and hides the rest.
        play.Start("demo");
        Transform cells = GameObject.Find("Canvas/Scroll/Content").transform;
        Assert.Equal(100, cells.childCount);
        Assert.Equal(99, cells.GetChild(99).GetComponent<ScrollCell>().DataObject);
        Assert.Equal(new Vector3(0, -240 * 99, 0), cells.GetChild(99).localPosition);
        cells.parent.GetComponent<ScrollLoopController>().initWithData(new[] { 5, 6 });
        Assert.Equal(100, cells.childCount);
        Assert.Equal(6, cells.GetChild(1).GetComponent<ScrollCell>().DataObject);
        Assert.False(cells.GetChild(2).gameObject.activeSelf);

        play.Start();
        ScrollLoopController album = List(() =>
        {
            SingPhon cell = new GameObject("Cell").AddComponent<SingPhon>();
            cell.image = new GameObject("Image", typeof(Image)).GetComponent<Image>();
            cell.text = new GameObject("Text", typeof(Text)).GetComponent<Text>();
            cell.image.transform.SetParent(cell.transform);
            cell.text.transform.SetParent(cell.transform);
            return cell.gameObject;
        });
        // The animal list gives 30 cells. The second cell is labelled 2, chick shows full art and
        // rabbit shows a silhouette.
        Data.GetAnimalData();
        album.initWithData(Data.animalList);
        Assert.Equal(30, album.content.childCount);
        SingPhon[] shown = Enumerable.Range(0, 2).Select(i => album.content.GetChild(i).GetComponent<SingPhon>()).ToArray();
        Assert.Equal("2", shown[1].text.text);
        Assert.Same(Art("Animal/chick"), shown[0].image.sprite);
        Assert.Same(Art("jianying/rabbit"), shown[1].image.sprite);
    }

    /// <summary>
    /// Binding UDP to port 0 lets the system pick a free port, which is released when the client is
    /// disposed.
    /// </summary>
    static int FreePort()
    {
        using UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
    }

    /// <summary>
    /// Starts a run asking the SNTP server on this port; returns what reading the time logged.
    /// </summary>
    static string NetTime(Play play, int port)
    {
        // Setting the variable before Start points that run at the port. The log is cleared after
        // Start, so the returned text holds only what reading SysTime logged.
        Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + port);
        play.Start();
        play.Log.GetStringBuilder().Clear();
        // Whichever source answers, the time read must be within 3 s of the device clock.
        Assert.InRange((NTPTool.SysTime - DateTime.Now).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(3));
        return play.Log.ToString();
    }

    [Fact]
    public void NetworkTimeFromTheServerElseTheDeviceClock()
    {
        using Play play = new Play(start: false);
        using CancellationTokenSource stop = new CancellationTokenSource();
        int port = FreePort();
        Task server = Task.Run(() => NtpServer.Run(port, stop.Token));
        // The pause gives the server time to bind before the game queries it.
        Thread.Sleep(300);
        Assert.DoesNotContain("Warning", NetTime(play, port));
        stop.Cancel();
        server.Wait();
        // With the server stopped, a fresh unused port gets no answer, so a warning is logged.
        Assert.Contains("Warning", NetTime(play, FreePort()));
    }
}
