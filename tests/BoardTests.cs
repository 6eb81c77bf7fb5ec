/*
 * xUnit tests that drive the board through Play. Each test builds or loads a game, then issues
 * commands to play.Do, such as clicks, waits, drags and key presses. It then checks the resulting
 * objects, texts and save data. Play is disposed at the end of each test by its using declaration.
 * Most tests pass start: false and set up the board or the save themselves before play begins.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class BoardTests
{
    /// <summary>
    /// Prefix of the top bar, whose texts hold the gold, the gold per second, the level and the
    /// experience.
    /// </summary>
    const string Top = "Canvas/Panel/Top/";

    static string Shown(string path) => Get<Text>(path).text;

    [Fact]
    public void LoadingFillsTheBarBeforeTheZooOpens()
    {
        using Play play = new Play(start: false);
        Scenes.Register();
        SceneManager.LoadScene("scene_start");
        // Two frames let the requested scene take over before its objects are looked up, because a
        // load only activates at the next frame.
        Engine.Frame(1 / 30f);
        Engine.Frame(1 / 30f);
        Image bar = Get<Image>("Canvas/slider");
        Transform flame = GameObject.Find("Canvas/flow").transform;
        Image flameFrame = Get<Image>("Canvas/FX");
        float fill = 0;
        int frames = 0;
        // The 600-frame cap stops the loop if the scene never changes; at 1/30 s per frame that is
        // 20 s of game time.
        for (; SceneManager.GetActiveScene().name == "scene_start" && frames < 600; frames++)
        {
            Assert.True(bar.fillAmount >= fill);
            fill = bar.fillAmount;
            // The flame turns two full circles over the load: fill 0.5 gives 360 degrees and fill
            // 1 gives 720.
            Assert.Equal(fill * 720, flame.rotation.eulerAngles.z, 3);
            // Frames run from 1 to 99. Fill 0 gives Round(-1)+1 = 0, which is clamped to
            // huaban_0001. Fill 0.5 gives Round(57.5) = 58 (half to even), plus 1 gives
            // huaban_0059. Fill 1 gives 117, which is clamped to huaban_0099.
            Assert.Equal("huaban_" + Math.Clamp((int)Math.Round(fill * 117 - 1) + 1, 1, 99).ToString("D4"), flameFrame.sprite.name);
            Engine.Frame(1 / 30f);
        }
        Assert.Equal(1f, fill);
        // At least 100 frames, about 3.3 s, must pass, so the bar cannot jump straight to full.
        Assert.InRange(frames, 100, 599);
        Assert.Equal("scene_main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FirstRunGuideEndsWithItsFirstMerge()
    {
        using Play play = new Play();
        Assert.True(Game.Instance.NewPage.activeSelf);
        // The first-run guide starts with exactly two boxes among the first six tiles, and both
        // are opened before they are merged.
        int[] boxes = Enumerable.Range(0, 6).Where(i => BoxOn(i).activeSelf).ToArray();
        Assert.Equal(2, boxes.Length);
        foreach (int i in boxes)
        {
            play.Do($"click Canvas/Panel/mainPanel/point{i}/point");
        }
        play.Merge(boxes[0], boxes[1]);
        Assert.False(Game.Instance.NewPage.activeSelf);
        Assert.Equal(2, Animal(boxes[1]).number);
        Assert.Equal("Rabbit", Get<Text>("Canvas/Panel/showPage/Name").text);
    }

    [Fact]
    public void BoxDropsOnTheFreeTileThenNoSpaceAndGrey()
    {
        using Play play = new Play(start: false);
        // Five animals fill tiles 0 to 4, so the box lands on tile 5. The BOX button then turns
        // gray, and a second click only shows NotSpace.
        play.Board(0, 1, 2, 3, 4, 5);
        play.Do("click Canvas/Panel/BOX");
        Assert.True(BoxOn(5).activeSelf);
        Assert.Equal(Color.gray, Get<Image>("Canvas/Panel/BOX").color);
        play.Do("click Canvas/Panel/BOX");
        Assert.True(Game.Instance.NotSpace.activeSelf);
        Assert.Equal(5, Enumerable.Range(0, 6).Count(i => Animal(i).gameObject.activeSelf));
    }

    [Fact]
    public void OpenedBoxShowsItsAnimalWhichPays()
    {
        using Play play = new Play(start: false);
        play.Board(0);
        // CreateCat returns the index of the tile that got the box, and the click path is built
        // from it.
        int i = Game.Instance.CreateCat(false, 0);
        play.Do("wait 0.2", $"click Canvas/Panel/mainPanel/point{i}/point");
        Assert.False(BoxOn(i).activeSelf);
        Assert.True(Animal(i).gameObject.activeSelf);
        Assert.Equal("chick", Animal(i).GetComponent<Image>().sprite.name);
        Assert.Equal("0.00", Shown(Top + "GoldCountText"));
        // A chick pays 1.00 gold per three-second cycle.
        play.Do("wait 3");
        Assert.Equal("1.00", Shown(Top + "GoldCountText"));
    }

    [Fact]
    public void GiftBoxDrawsUpgradesOnceAndGivesTheAnimal()
    {
        using Play play = new Play(start: false);
        play.Board(0, 8);
        Game.Instance.HasFreePoint();
        Game.Instance.CreateCat(1, true, 2, true);
        play.Do("wait 0.2", "click Canvas/Panel/mainPanel/point2/point");
        Assert.True(Game.Instance.GiftBoxPage.activeSelf);
        // Closing after the 6.1 s draw shows the drawn Duck. Only the second close hides the page,
        // leaving a level-4 duck on tile 2.
        play.Do("wait 6.1", "click Canvas/Panel/GiftBoxPage/CloseBtn");
        Assert.Equal("Duck", Shown("Canvas/Panel/GiftBoxPage/Name"));
        play.Do("click Canvas/Panel/GiftBoxPage/CloseBtn");
        Assert.False(Game.Instance.GiftBoxPage.activeSelf);
        Assert.False(BoxOn(2).activeSelf);
        Assert.Equal(4, Animal(2).number);
        Assert.Equal("duck", Animal(2).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MergeMakesTheNextLevelWithExperienceCurveAndNewBest()
    {
        using Play play = new Play(start: false);
        CatDataModel save = Save(0, DateTime.Now, 0, 5, 5);
        save.Level = 5;
        play.Write(save);
        play.Start();
        play.Do("click \"Canvas/Panel/BackPage/Image/Button (1)\"");
        Button store = Get<Button>("Canvas/Panel/Buttom/StoreButton");
        // The store stays disabled while the best animal is level 5 and turns on once the merge
        // makes a level-6 dog.
        Assert.False(store.enabled);
        play.Merge(0, 1);
        Assert.False(Animal(0).gameObject.activeSelf);
        Assert.Equal(6, Animal(1).number);
        Assert.Equal("dog", Animal(1).GetComponent<Image>().sprite.name);
        // The experience text reads current/needed: 5 of the 40 that level 5 needs.
        Assert.Equal("5/40", Shown(Top + "Text"));
        Assert.True(GameObject.Find("Canvas/Curve(Clone)").activeSelf);
        Transform fx = GameObject.Find("Canvas/Panel/FX").transform;
        Assert.Contains(Enumerable.Range(0, fx.childCount), i => fx.GetChild(i).gameObject.activeSelf);
        Assert.Equal("Dog", Shown("Canvas/Panel/showPage/Name"));
        Assert.True(store.enabled);
        play.Do("wait 1");
        Transform curve = Game.Instance.transform.Find("Curve(Clone)");
        Assert.False(curve.gameObject.activeSelf);
        // After a second the Curve copy has reached the top bar and is hidden.
        Assert.Equal(GameObject.Find("Canvas/Panel/Top").transform.position, curve.position);
    }

    [Fact]
    public void DragReddensSameLevelsSwapsOrSnapsBack()
    {
        using Play play = new Play(start: false);
        play.Board(0, 1, 1, 2);
        // Dragging a level-1 animal reddens tile 1, which holds the same level, but not tile 2.
        // Ending the drag restores white.
        Animal(0).OnBeginDrag(null);
        Assert.Equal(Color.red, Tile(1).GetComponent<Image>().color);
        Assert.Equal(Color.white, Tile(2).GetComponent<Image>().color);
        Animal(0).OnEndDrag(null);
        Assert.Equal(Color.white, Tile(1).GetComponent<Image>().color);
        // Dropping level 1 onto level 2 swaps the two animals instead of merging them, and after
        // 0.5 s both sit centred on their new tiles.
        play.Merge(0, 2);
        play.Do("wait 0.5");
        Assert.Equal(2, Animal(0).number);
        Assert.Equal(Vector3.zero, Animal(0).transform.localPosition);
        Assert.Equal(1, Animal(2).number);
        Assert.Equal(Vector3.zero, Animal(2).transform.localPosition);
        play.Do("drag Canvas/Panel/mainPanel/point1/Image 0,-450");
        Assert.Equal(Vector3.zero, Animal(1).transform.localPosition);
        Assert.Equal(1, Animal(1).number);
    }

    [Fact]
    public void AnimalsPayEveryThreeSecondsShownInK()
    {
        using Play play = new Play(start: false);
        // Levels 1 and 3 pay 1 and 7 per cycle; level 3 doubles to 14 in the double-gold test. So
        // 1000 + 8 = 1008 shows 1.01k, 1016 shows 1.02k, and 8 per 3 s is 2.67 per second.
        play.Board(1000, 1, 3);
        Assert.Equal("1.00k", Shown(Top + "GoldCountText"));
        play.Do("wait 3");
        Assert.Equal("1.01k", Shown(Top + "GoldCountText"));
        play.Do("wait 3");
        Assert.Equal("1.02k", Shown(Top + "GoldCountText"));
        play.Do("wait 1.2");
        Assert.Equal("2.67", Shown(Top + "GoldSpeed"));
    }

    [Fact]
    public void PassingLevelOneGrowsATile()
    {
        using Play play = new Play(start: false);
        // Merging two level-3 animals lifts the player to level 2 and resets experience to 0 of 8.
        // It also grows tile 18, which gets two children and joins points.
        play.Board(0, 3, 3);
        Assert.Equal(0, Tile(18).childCount);
        play.Merge(0, 1);
        Assert.Equal(2, Tile(18).childCount);
        Assert.Contains(Tile(18), Game.Instance.points);
        Assert.True(Game.Instance.newSpace.activeSelf);
        Assert.Equal("2", Shown(Top + "LevelImage/Text"));
        Assert.Equal("0/8", Shown(Top + "Text"));
    }

    [Fact]
    public void SavesSignedEverySixSecondsOnDoubleEscapeAndOnClose()
    {
        using Play play = new Play();
        play.Do("wait 7");
        Assert.False(PlayerPrefs.HasKey("savedadta"));
        play.Board(0);
        // Gold is raised so that every BOX click can pay. Each click adds one box to the next
        // save, counted from boxList.
        Data.goldNum = 3e9f;
        int Boxes() => JsonMapper.ToObject<CatDataModel>(PlayerPrefabTool.GetString("savedadta")).boxList.Count;
        play.Do("click Canvas/Panel/BOX");
        // A click alone writes no save. The saves come from the six-second timer, then from the
        // double Escape (which also requests quit), then from Engine.Shutdown.
        Assert.Equal(0, Boxes());
        play.Do("wait 6");
        Assert.Equal(1, Boxes());
        play.Do("click Canvas/Panel/BOX", "key Escape", "key Escape");
        Assert.Equal(2, Boxes());
        Assert.True(Application.quitRequested);
        play.Do("click Canvas/Panel/BOX");
        Engine.Shutdown();
        Assert.Equal(3, Boxes());
        // The stored value is JSON followed by an underscore and 32 hex digits.
        // PlayerPrefabTool.GetString gives back the part that Boxes parses.
        Assert.Matches(new Regex("^{.*}_[0-9a-f]{32}$"), PlayerPrefs.GetString("savedadta"));
        play.Start();
        Assert.Equal(3e9f, Data.goldNum);
    }
}
