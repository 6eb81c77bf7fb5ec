/*
 * Builds every scene and prefab out of code. Register only passes builder delegates to Engine;
 * each builder creates named GameObjects through Node, Add and Btn, then fills the components'
 * public fields directly. BuildMain lays out Canvas/Panel with tiles, top and bottom bars, dialog
 * pages and sounds, and its order matters: Data.GetAnimalData must fill Data.animalList before the
 * album and gift pages read it, and the music source must exist before SetPanel receives it.
 * Templates for repeated objects go through Engine.Asset, while Box and Animal serve both the
 * tiles and the registered prefabs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene_start, scene_main, the demo scene and the prefabs with engine calls, in place of the
/// editor's scene and prefab files: just the objects that the scripts look up or bind, named as they
/// look them up.
/// Register hands them to the engine; the host and the tests call it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Nothing is built here: each name or path is tied to a delegate the engine calls later. The
    /// point and Image prefabs are the same box and animal that BuildMain puts in tiles, built
    /// without a parent.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("scene_start", BuildStart);
        Engine.RegisterScene("scene_main", BuildMain);
        Engine.RegisterScene("demo", BuildDemo);
        Engine.RegisterPrefab("floorAndAnim/point", () => Box(null));
        Engine.RegisterPrefab("floorAndAnim/Image", () => Animal(null));
        Engine.RegisterPrefab("UIpage/Curve", () =>
        {
            GameObject curve = Node("Curve", null);
            curve.AddComponent<Image>();
            curve.AddComponent<DrawLine>();
            return curve;
        });
    }

    static void BuildStart()
    {
        // StartScene gets its flow node, an FX image 100 above the centre and a slider image 300
        // below it.
        GameObject canvas = Node("Canvas", null);
        StartScene start = canvas.AddComponent<StartScene>();
        start.flow = Node("flow", canvas.transform);
        start.FX = Add<Image>("FX", canvas.transform, 0, 100);
        start.slider = Add<Image>("slider", canvas.transform, 0, -300);
    }

    static void BuildMain()
    {
        Transform canvas = Node("Canvas", null).transform;
        Game game = canvas.gameObject.AddComponent<Game>();
        Transform panel = Node("Panel", canvas).transform;

        // Tiles: the first six are in play with a box and an animal; the others stay empty and
        // clear until a level up grows them.
        game.mainPanel = Node("mainPanel", panel).transform;
        game.mainPanel.gameObject.AddComponent<ViewChange>();
        // Nineteen tiles, point0 to point18, all with the same grass sprite; only the first six
        // join game.points.
        for (int i = 0; i < 19; i++)
        {
            Image tile = Add<Image>("point" + i, game.mainPanel);
            tile.sprite = Art("TexTure/Main/mow");
            if (i < 6)
            {
                // Order matters: the box must be child 0 and the animal child 1, because MaskCtrl
                // reaches the animal with transform.parent.GetChild(1).
                Box(tile.transform);
                Animal(tile.transform);
                game.points.Add(tile.transform);
            }
            else
            {
                tile.color = Color.clear;
            }
        }
        // An empty FX node under Panel, apart from the template given to game.FX below.
        Node("FX", panel);
        game.FX = Engine.Asset(() =>
        {
            // The FX template is built inactive with four frame lists, one per effect name;
            // MaskCtrl.OpenBox plays the boxList one.
            GameObject fx = Node("FX", null, 0, 0, false);
            fx.AddComponent<Image>();
            FXCtrl fxCtrl = fx.AddComponent<FXCtrl>();
            fxCtrl.boxList = Frames();
            fxCtrl.grassList = Frames();
            fxCtrl.stoneFxList = Frames();
            fxCtrl.succeedList = Frames();
            return fx;
        });

        // Top bar: gold, gold a second, experience and level.
        Transform top = Node("Top", panel, 0, 900).transform;
        top.gameObject.AddComponent<TopCtrl>();
        Add<Text>("GoldCountText", top, -300, 0);
        Add<Text>("GoldSpeed", top, -300, -60).gameObject.AddComponent<GoldSpeed>();
        // Top ends up with two children named Text, one directly under it at (200, -60) and one
        // under LevelImage, so their paths differ only by that parent; the Slider image starts
        // empty at fill 0.
        Add<Image>("Slider", Node("Image (2)", top, 200, 0).transform).fillAmount = 0;
        Add<Text>("Text", top, 200, -60);
        Add<Text>("Text", Node("LevelImage", top, 450, 0).transform);

        // BOX registers its own click listener in its Start, so nothing is wired here.
        Button box = Btn("BOX", panel, 0, -700);
        box.gameObject.AddComponent<BOX>();

        // Bottom bar and its pages.
        Transform buttom = Node("Buttom", panel, 0, -900).transform;
        ButtomCtrl buttomCtrl = buttom.gameObject.AddComponent<ButtomCtrl>();
        // Five buttons 200 apart, from x -400 to 400, with no listeners attached here.
        Btn("PhotoButton", buttom, -400, 0);
        Btn("StoreButton", buttom, -200, 0);
        Btn("DoubleGold", buttom, 0, 0);
        Btn("SetButton", buttom, 200, 0);
        Btn("ChengjiuButton", buttom, 400, 0);
        buttomCtrl.JnTan = Node("JnTan", buttom, 450, 50, false);
        buttomCtrl.JnTan.AddComponent<Image>();

        // The overlay sits under the pages, which are built after it.
        Add<Image>("Black", panel).gameObject.AddComponent<BlackCtrl>();

        // Must come before PhotoPage and GiftPage, which read Data.animalList entries 0 to 29 and
        // 0 to 9 for their sprites.
        Data.GetAnimalData();
        buttomCtrl.photoPage = PhotoPage(panel);
        buttomCtrl.storePage = StorePage(panel);
        buttomCtrl.doubleGlodPage = DoubleGoldPage(panel);
        buttomCtrl.gradePage = AchievementPage(panel);
        game.showPage = ShowPage(panel);
        game.NewPage = Node("NewPage", panel, 0, 0, false);
        game.NewPage.AddComponent<OnTheFirstTry>();
        game.BackPage = BackPage(panel);
        game.NotSpace = ClosablePage("NotSpace", panel);
        game.GiftBoxPage = GiftPage(panel);
        // The gold page has a Text and a Button at -200 but, unlike the ClosablePage ones, no
        // listener is attached here.
        game.GetGloadPage = Node("GetGloadPage", panel, 0, 0, false);
        Add<Text>("Text", game.GetGloadPage.transform);
        Btn("Button", game.GetGloadPage.transform, 0, -200);
        game.newSpace = ClosablePage("newSpace", panel);

        // Sounds: the effect pool and the music that the settings page turns down.
        Transform sound = Node("SoundCtrl", canvas).transform;
        // soundObj is a template holding one AudioSource; the background music is a separate
        // source built next.
        sound.gameObject.AddComponent<SoundCtrl>().soundObj = Engine.Asset(() =>
        {
            GameObject source = Node("Sound", null);
            source.AddComponent<AudioSource>();
            return source;
        });
        AudioSource music = Add<AudioSource>("Music", sound);
        // The as cast gives a null clip when sound/bgm is missing or not an AudioClip; the same
        // source goes to SetPanel, which is built last because it needs it.
        music.clip = Resources.Load("sound/bgm", typeof(AudioClip)) as AudioClip;
        music.loop = true;
        music.Play();
        buttomCtrl.setPage = SetPanel(panel, music);
    }

    /// <summary>
    /// The demo scene: DemoController fills a list of plain cells.
    /// </summary>
    static void BuildDemo()
    {
        Transform canvas = Node("Canvas", null).transform;
        // List returns Scroll/Content; its parent Scroll carries the ScrollLoopController, which
        // is what DemoController receives.
        Transform content = List(canvas, Engine.Asset(() => Node("Cell", null).AddComponent<ScrollCell>().gameObject));
        // Its list is a private serialized field, set as the Inspector sets it.
        typeof(DemoController).GetField("scroll", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(canvas.gameObject.AddComponent<DemoController>(), content.parent.GetComponent<ScrollLoopController>());
    }

    static GameObject SetPanel(Transform panel, AudioSource music)
    {
        // Unlike the other pages, SetPanel is created active.
        Transform page = Node("SetPanel", panel).transform;
        SetCtrl set = page.gameObject.AddComponent<SetCtrl>();
        set.audio = music;
        set.close = Btn("Close", page, 400, 500);
        set.toggol1 = Add<Toggle>("Music", page, 0, 200);
        set.toggol2 = Add<Toggle>("Sound", page, 0, 0);
        set.toggol3 = Add<Toggle>("Language", page, 0, -200);
        // Music and sound toggles start on; the language toggle keeps Toggle's default.
        set.toggol1.isOn = true;
        set.toggol2.isOn = true;
        // Each label's ID is its object name, and the list order is title, music, sound, language;
        // the three row labels sit 200 left of their toggles.
        set.textList = new List<AdaptiveText>
        {
            Label("SetTitle", page, 0, 500),
            Label("MusicText", set.toggol1.transform, -200, 0),
            Label("SoundText", set.toggol2.transform, -200, 0),
            Label("LanguageText", set.toggol3.transform, -200, 0),
        };
        return page.gameObject;
    }

    static GameObject PhotoPage(Transform panel)
    {
        Transform page = Node("PhotoPage", panel, 0, 0, false).transform;
        PhotoPageCtrl photo = page.gameObject.AddComponent<PhotoPageCtrl>();
        photo.Close = Btn("Close", page, 400, 700);
        Transform scroll = Node("Scroll", page).transform;
        OnMouse onMouse = scroll.gameObject.AddComponent<OnMouse>();
        photo.content = onMouse.content = Node("Content", scroll).transform;
        Transform[] fathers = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Five album pages side by side under Content, 1080 apart, so Page3 sits at x 2160.
            fathers[i] = Node("Page" + (i + 1), photo.content, i * 1080, 0).transform;
        }
        photo.father1 = fathers[0];
        photo.father2 = fathers[1];
        photo.father3 = fathers[2];
        photo.father4 = fathers[3];
        photo.father5 = fathers[4];
        // AlbumEntry returns the entry's Image, so .parent gives the whole Item with its Text;
        // built with level 0 and no father, it lands at x -600 by the layout formula.
        photo.prefab = Engine.Asset(() => AlbumEntry(null, 0, null).transform.parent.gameObject);

        // The album's 30 entries as InitUI lays them out, six a page, each with its animal's sprite.
        for (int i = 0; i < 30; i++)
        {
            // Integer division picks the page: entries 1 to 6 go to Page1, and entry 7 (i 6)
            // starts Page2.
            photo.Images.Add(AlbumEntry(fathers[i / 6], i + 1, Art("TexTure/Animal/" + Data.animalList[i]["pic"])));
        }

        // The page toggles, one group, each wired to its OnMouse.ToggleN as the Inspector would.
        ToggleGroup group = Node("Toggles", page, 0, -700).AddComponent<ToggleGroup>();
        UnityEngine.Events.UnityAction[] steps = { onMouse.Toggle1, onMouse.Toggle2, onMouse.Toggle3, onMouse.Toggle4, onMouse.Toggle5 };
        photo.toggles = new List<Toggle>();
        for (int i = 0; i < 5; i++)
        {
            Toggle toggle = Add<Toggle>("Toggle" + (i + 1), group.transform, (i - 2) * 100, 0);
            toggle.isOn = i == 0;
            toggle.group = group;
            // Copies the delegate for each iteration; a lambda reading steps[i] would share the
            // loop's single i, which is 5 once the loop ends, and would index past the array.
            UnityEngine.Events.UnityAction step = steps[i];
            toggle.onValueChanged.AddListener(on => step());
            photo.toggles.Add(toggle);
        }
        // A second list holding the same toggles, so OnMouse and PhotoPageCtrl do not share one
        // list object.
        onMouse.toggles = new List<Toggle>(photo.toggles);
        return page.gameObject;
    }

    static Image AlbumEntry(Transform father, int level, Sprite sprite)
    {
        // Three columns 300 apart and two rows 350 apart per page: level 5 gives (5-1)%6%3-1 = 0,
        // so x 0, and (5-1)%6/3 = 1, so y -350; level 0 gives -1%6 = -1, so x -600 and y 0.
        Transform entry = Node("Item", father, ((level - 1) % 6 % 3 - 1) * 300, (level - 1) % 6 / 3 * -350).transform;
        Add<Text>("Text", entry, 0, -150).text = level.ToString();
        Image image = Add<Image>("Image", entry);
        image.sprite = sprite;
        return image;
    }

    static GameObject StorePage(Transform panel)
    {
        Transform page = Node("StorePage", panel, 0, 0, false).transform;
        StorePageCtrl store = page.gameObject.AddComponent<StorePageCtrl>();
        // The close button is neither stored nor wired here.
        Btn("Button", page, 400, 700);
        store.content = List(page, Engine.Asset(() =>
        {
            GameObject cell = Node("Cell", null);
            cell.AddComponent<Image>();
            DemoCell demoCell = cell.AddComponent<DemoCell>();
            demoCell.HImg = Add<Image>("Hide", cell.transform);
            // Both item sprites start as the same box art.
            demoCell.itemspr = Art("TexTure/Main/box1");
            demoCell.itemInitspr = Art("TexTure/Main/box1");
            demoCell.text = Add<Text>("Name", cell.transform, -100, 50);
            demoCell.img = Add<Image>("Image", cell.transform, -300, 0);
            demoCell.imgText = Add<Text>("ImgText", demoCell.img.transform);
            demoCell.btn = Btn("Button", cell.transform, 300, 0);
            demoCell.priceText = Add<Text>("Price", demoCell.btn.transform);
            return cell;
        }));
        return page.gameObject;
    }

    static GameObject AchievementPage(Transform panel)
    {
        Transform page = Node("ChengJiuPage", panel, 0, 0, false).transform;
        ChengJiuCtrl chengJiu = page.gameObject.AddComponent<ChengJiuCtrl>();
        chengJiu.ReturnBtn = Btn("Return", page, 400, 700);
        chengJiu.img = Add<Image>("FX", page);
        chengJiu.spriteList = Frames();
        // The Content that List returns is dropped; only the ScrollLoopController under the page
        // holds it.
        List(page, Engine.Asset(() =>
        {
            GameObject cell = Node("Cell", null);
            SinglCJCtrl row = cell.AddComponent<SinglCJCtrl>();
            row.trophy = Add<Image>("Trophy", cell.transform, -400, 0);
            row.CJName = Add<Text>("Name", cell.transform, -100, 50);
            row.content = Add<Text>("Content", cell.transform, -100, 0);
            row.progressIMage = Add<Image>("Progress", cell.transform, -100, -50);
            row.reward = Add<Text>("Reward", cell.transform, 200, 0);
            row.Btn = Btn("Button", cell.transform, 400, 0);
            return cell;
        }));
        return page.gameObject;
    }

    /// <summary>
    /// A scrolling list under the page: Scroll with its controller, and Scroll/Content for the cells.
    /// </summary>
    static Transform List(Transform page, GameObject cellPrefab)
    {
        Transform scroll = Node("Scroll", page).transform;
        ScrollLoopController controller = scroll.gameObject.AddComponent<ScrollLoopController>();
        controller.cellPrefab = cellPrefab;
        controller.content = Node("Content", scroll).transform;
        return controller.content;
    }

    static GameObject DoubleGoldPage(Transform panel)
    {
        Transform page = Node("DoubleGoldPage", panel, 0, 0, false).transform;
        DoubleGlodCtrl doubleGold = page.gameObject.AddComponent<DoubleGlodCtrl>();
        Add<Text>("doubleCont", Node("Image", page).transform).text = "Gold coin production doubled two hours";
        doubleGold.doubleBtn = Btn("Button", page, 0, -300);
        Add<Text>("doubleBtn", doubleGold.doubleBtn.transform).text = "Start";
        doubleGold.returnBtn = Btn("Return", page, 400, 500);
        doubleGold.progress = Add<Slider>("Slider", page, 0, -100);
        doubleGold.progressText = Add<Text>("Text", doubleGold.progress.transform);
        return page.gameObject;
    }

    static GameObject ShowPage(Transform panel)
    {
        Transform page = Node("showPage", panel, 0, 0, false).transform;
        ShowPageCtrl show = page.gameObject.AddComponent<ShowPageCtrl>();
        show.image = Add<Image>("Image", page, 0, 100);
        show.nameText = Add<Text>("Name", page, 0, -200);
        show.closeBtn = Btn("Close", page, 0, -400);
        return page.gameObject;
    }

    static GameObject BackPage(Transform panel)
    {
        Transform page = Node("BackPage", panel, 0, 0, false).transform;
        Add<Text>("GlodText", page, 0, 100);
        Transform image = Node("Image", page).transform;
        Btn("Button", image, -200, -300);
        Btn("Button (1)", image, 200, -300);
        return page.gameObject;
    }

    static GameObject GiftPage(Transform panel)
    {
        Transform page = Node("GiftBoxPage", panel, 0, 0, false).transform;
        GliftBocCtrl gift = page.gameObject.AddComponent<GliftBocCtrl>();
        gift.animalName = Add<Text>("Name", page, 0, -200);
        gift.animalImage = Add<Image>("Image", page, 0, 100);
        gift.CloseBtn = Btn("CloseBtn", page, 0, -400);
        Add<Text>("gliftboxBtn", gift.CloseBtn.transform).text = "GO";
        gift.returnBtn = Btn("ReturnBtn", page, 400, 500);
        gift.IsOn = Node("IsOn", page, 0, 300, false);
        gift.IsOn.AddComponent<AdaptiveText>();
        gift.FXImage = Add<Image>("FXImage", page, 0, 100);
        gift.FXSprites = Frames();
        gift.imgSprs = new List<Sprite>();
        // The gift draw's sprites are the first ten animals, in animalList order.
        for (int i = 0; i < 10; i++)
        {
            gift.imgSprs.Add(Art("TexTure/Animal/" + Data.animalList[i]["pic"]));
        }
        return page.gameObject;
    }

    /// <summary>
    /// A page that no script closes: its Button hides it and the overlay, as the Inspector wired it.
    /// </summary>
    static GameObject ClosablePage(string name, Transform panel)
    {
        GameObject page = Node(name, panel, 0, 0, false);
        Add<Text>("Text", page.transform);
        // The listener captures page, so each ClosablePage hides only itself, along with the
        // shared overlay.
        Btn("Button", page.transform, 0, -200).onClick.AddListener(() =>
        {
            page.SetActive(false);
            BlackCtrl.Instance.SetFalse();
        });
        return page;
    }

    /// <summary>
    /// The box, child 0 of a tile: hidden until dropped.
    /// </summary>
    static GameObject Box(Transform tile)
    {
        // Sits 100 above the tile centre; Btn already gave it the Image whose sprite is set here,
        // and MaskCtrl adds its own click listener in Start.
        Button box = Btn("point", tile, 0, 100);
        box.GetComponent<Image>().sprite = Art("TexTure/Main/box1");
        box.gameObject.AddComponent<MaskCtrl>();
        box.gameObject.SetActive(false);
        return box.gameObject;
    }

    /// <summary>
    /// The animal, child 1 of a tile: hidden until its box opens, level 1 as every box starts.
    /// </summary>
    static GameObject Animal(Transform tile)
    {
        // Created inactive, so CatData.OnEnable, which starts the gold coroutine, waits until an
        // opened box shows the animal; number is set before that happens.
        GameObject animal = Node("Image", tile, 0, 0, false);
        animal.AddComponent<Image>();
        animal.AddComponent<CatData>().number = 1;
        return animal;
    }

    static GameObject Node(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject node = new GameObject(name);
        if (parent != null)
        {
            // SetParent with false keeps local values, and localPosition is set afterwards, so x
            // and y are always relative to the parent, or to the world for a root.
            node.transform.SetParent(parent, false);
        }
        node.transform.localPosition = new Vector3(x, y, 0);
        // Callers add components after this, so on an active object their Awake runs at once, as
        // BlackCtrl's does, while on an inactive one it waits until activation.
        node.SetActive(active);
        return node;
    }

    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        // Always active; hidden objects go through Node with active false.
        return Node(name, parent, x, y).AddComponent<T>();
    }

    static Button Btn(string name, Transform parent, float x, float y)
    {
        Button button = Add<Button>(name, parent, x, y);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    static AdaptiveText Label(string name, Transform parent, float x, float y)
    {
        AdaptiveText text = Add<AdaptiveText>(name, parent, x, y);
        // The object name doubles as the text's ID.
        text.ID = name;
        return text;
    }

    static Sprite Art(string path)
    {
        // The as cast returns null when the path is missing or holds no Sprite, leaving the
        // caller's sprite empty.
        return Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Blank placeholder frames for the effects, whose art is missing.
    /// </summary>
    static List<Sprite> Frames()
    {
        Sprite blank = Art("TexTure/Main/mow");
        return new List<Sprite> { blank, blank, blank };
    }
}
