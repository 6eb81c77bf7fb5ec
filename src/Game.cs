/*
 * Runs the merge board: each tile in points holds a box as child 0 and an animal as child 1, and a
 * tile counts as free when both are hidden. Start either restores the JSON save through InitGame,
 * which also credits capped offline gold, or opens the first-run guide. CreateCat drops boxes onto
 * the free tiles that HasFreePoint lists, and OnPointerUp merges two equal animals into the next
 * level or swaps two tiles' contents. SaveGame writes the board, gold, level and ChengJiuCtrl
 * counters every six seconds, on destroy and on a double Escape. Tiles past the first six are
 * saved by tag and rebuilt by CreatePoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;

public class Game : MonoBehaviour
{
    public GameObject baseCat;
    public Transform pool;
    public Transform mainPanel;

    public GameObject showPage;
    public GameObject NewPage;
    public GameObject BackPage;
    public GameObject NotSpace;
    public GameObject GiftBoxPage;
    public GameObject GetGloadPage;

    public static Game Instance;

    /// <summary>
    /// Board tiles; code here reads child 0 of a tile as its box and child 1 as its animal, the
    /// order CreatePoint instantiates them in.
    /// </summary>
    public List<Transform> points = new List<Transform>();
    /// <summary>
    /// Indices into points whose box and animal are both inactive; rebuilt by HasFreePoint and read
    /// by GetRandom.
    /// </summary>
    private List<int> randomIndex = new List<int>();
    /// <summary>
    /// Sprite caches keyed by animal level, filled together by SetSpriteDic the first time a getter
    /// finds its dictionary empty.
    /// </summary>
    public Dictionary<int, Sprite> spriteDic = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> animalEyeDic = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> animalJYDic = new Dictionary<int, Sprite>();
    /// <summary>
    /// PlayerPrefabTool key holding the whole save as one JSON string; whether it exists decides
    /// between restoring and the first-run guide.
    /// </summary>
    private const string key = "savedadta";

    /// <summary>
    /// Offline earnings from the last GetOfflineGold, kept so the reward buttons and OnStartGG can
    /// credit the same amount again.
    /// </summary>
    private long offlineGold;
    /// <summary>
    /// World position of the animal when the press began; a swap in OnPointerUp sends the other
    /// tile's animal here.
    /// </summary>
    private Vector3 dragStartPosition;
    public GameObject FX;

    /// <summary>
    /// firstEscapeTime is zero when no first Escape press is pending, and IsTiming marks the
    /// two-second window that ExitDetection watches.
    /// </summary>
    private bool IsTiming;

    private float firstEscapeTime;

    /// <summary>
    /// Loop flag for the ZiDong autosave coroutine; cleared in OnDestroy.
    /// </summary>
    private bool isZidong;

    /// <summary>
    /// FXList pools effect objects for GetFX; lineList holds the live curve objects that GetLine
    /// caps at three.
    /// </summary>
    private List<GameObject> FXList = new List<GameObject>();
    private List<GameObject> lineList = new List<GameObject>();

    public GameObject newSpace;

    private void Awake()
    {
        Instance = this;
        Input.multiTouchEnabled = false;
        // Tags each panel child point0, point1 and so on by child order; InitGame and CreatePoint
        // later find tiles by these tags, so reordering children changes which tile a save
        // restores to.
        for (int i = 0; i < mainPanel.childCount; i++)
        {
            mainPanel.GetChild(i).gameObject.tag = "point" + i;
        }

		// Runs in Awake so the tool is set up before Start reads the save.
		PlayerPrefabTool.SetPrivateKey("PRIVATE_KEY_PLACEHOLDER");
    }
    void Start()
    {
        if (PlayerPrefabTool.HasKey(key))
        {
            InitGame();
        }
        else
        {
            ViewChange.Instance.InitView(1);
            NewPage.SetActive(true);
            OnTheFirstTry.Instance.InitPanel();
        }

        // Autosave runs on both paths; SaveGame itself skips saving while NewPage is active.
        isZidong = true;
        StartCoroutine("ZiDong");

        SetCtrl.Instance.SetLanguage();
    }
    void InitGame()
    {
        string saveData = PlayerPrefabTool.GetString(key, string.Empty);

        // A blank or unreadable save is deleted (SetString deletes a key given an empty value), so
        // Start runs again as a first run.
        if (saveData == string.Empty)
        {
            PlayerPrefabTool.SetString(key, string.Empty);
            Start();
            return;
        }
        CatDataModel _CM = JsonMapper.ToObject<CatDataModel>(saveData);

        // The saved gold is set first, so the offline gold that GetOfflineGold then adds stays in
        // the total.
        Data.goldNum = _CM.Gold;
        GetOfflineGold(_CM.time, _CM.speed);
        Data.experience = _CM.Exper;
        Data.level = _CM.Level;
        ViewChange.Instance.InitView(Data.level);
        Data.endLevel = _CM.endLevel;



        Dictionary<string, int> catDic = _CM.catDic;
        List<string> pointList = _CM.pointList;
        // Extra tiles were saved by tag; each tag whose tile has no children is rebuilt with
        // CreatePoint, so the name lookups below can find its box and animal.
        for (int i = 0; i < pointList.Count; i++)
        {
            Transform trans = GameObject.FindGameObjectWithTag(pointList[i]).transform;
            if (trans.childCount == 0)
            {
                CreatePoint(trans.transform);
            }
        }
        // Restores each saved animal: shows child 1, sets its level and sprite, and copies the
        // level into the box's MaskCtrl num as well.
        foreach (string a in catDic.Keys)
        {

            Transform _cat = mainPanel.Find(a).GetChild(1);
            CatData catData = _cat.GetComponent<CatData>();
            _cat.gameObject.SetActive(true);
            catData.number = catDic[a];
            mainPanel.Find(a).GetChild(0).GetComponent<MaskCtrl>().num = catDic[a];
            _cat.GetComponent<Image>().sprite = GetAnimalSpr(catDic[a]);
        }

        Dictionary<string, string> IdandPrice = _CM.IdAndPrice;
        foreach (string b in IdandPrice.Keys)
        {
            // SaveGame stored each price entry as a JSON string, so it is parsed back into
            // JsonData here.
            Data.IdAndPrice[b] = JsonMapper.ToObject(IdandPrice[b]);

        }
        Dictionary<string, string> boxList = _CM.boxList;
        // Runs after the animal loop, so a tile listed in both ends with its animal hidden and its
        // box shown; the sprite is reloaded by the name SaveGame stored, and the name Gift marks
        // the box as a reward.
        foreach (string s in boxList.Keys)
        {
            mainPanel.Find(s).GetChild(1).gameObject.SetActive(false);

            mainPanel.Find(s).GetChild(0).gameObject.SetActive(true);
            Image _img = mainPanel.Find(s).GetChild(0).GetComponent<Image>();
            _img.sprite = Resources.Load("TexTure/Main/" + boxList[s], typeof(Sprite)) as Sprite;
            if (_img.sprite.name == "Gift")
            {
                mainPanel.Find(s).GetChild(0).GetComponent<MaskCtrl>().type = "rewards";
            }
        }
        Dictionary<string, int> chengJiu = _CM.ChengJiu;
        foreach (string s in chengJiu.Keys)
        {
            // A key not listed here is ignored, and a counter absent from the save keeps its
            // current value.
            switch (s)
            {
                case "inputBoxCount": ChengJiuCtrl.inputBoxCount = chengJiu[s]; break;
                case "zooLevel": ChengJiuCtrl.zooLevel = chengJiu[s]; break;
                case "buyCount": ChengJiuCtrl.buyCount = chengJiu[s]; break;
                case "openBoxCount": ChengJiuCtrl.openBoxCount = chengJiu[s]; break;
                case "fuseAnimalCount": ChengJiuCtrl.fuseAnimalCount = chengJiu[s]; break;
                case "animalLevel": ChengJiuCtrl.animalLevel = chengJiu[s]; break;


                case "inputBoxIndex": ChengJiuCtrl.inputBoxIndex = chengJiu[s]; break;
                case "zooLevelIndex": ChengJiuCtrl.zooLevelIndex = chengJiu[s]; break;
                case "buyCountIndex": ChengJiuCtrl.buyCountIndex = chengJiu[s]; break;
                case "openBoxCountIndex": ChengJiuCtrl.openBoxCountIndex = chengJiu[s]; break;
                case "fuseAnimalCountIndex": ChengJiuCtrl.fuseAnimalCountIndex = chengJiu[s]; break;
                case "animalLevelIndex": ChengJiuCtrl.animalLevelIndex = chengJiu[s]; break;
            }
        }
    }
    private void GetOfflineGold(DateTime _time, int speed)
    {
        TimeSpan ts = NTPTool.SysTime.Subtract(_time);
        Debug.Log(ts.ToString());//返回两个时间的相差时间
        // Seconds away are summed from the span's parts; for 1 day 2 h 3 min 4 s that is 86400 +
        // 7200 + 180 + 4 = 93784, which the cap below cuts to 86400.
        long us = 0;
        us += ts.Seconds;
        us += ts.Minutes * 60;
        us += ts.Hours * 60 * 60;
        us += ts.Days * 24 * 60 * 60;
        Debug.Log(string.Format("天:{0} 时:{1} 分:{2} 秒:{3}", ts.Days*24*3600, ts.Hours * 60 * 60, ts.Minutes * 60, ts.Seconds));
        Debug.Log(us);


        if (us > 86400)
        {
            us = 86400;//24H
        }

        // The offline-earnings page grows from half size over half a second, with the dark overlay
        // behind it.
        BackPage.SetActive(true);
        BackPage.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        BackPage.transform.DOScale(Vector3.one, 0.5f);
        BlackCtrl.Instance.SetTrue();
        // Earnings are the saved speed times seconds away, e.g. speed 5 for 600 s gives 3000,
        // already added to gold before any button is pressed.
        offlineGold = speed * us;
        Data.goldNum += offlineGold;
        TopCtrl.Instance.RefreshGold();
        BackPage.transform.Find("GlodText").GetComponent<Text>().text = NumManage.NumToStr(offlineGold);
        Button btn1 = BackPage.transform.Find("Image/Button").GetComponent<Button>();
        Button btn2 = BackPage.transform.Find("Image/Button (1)").GetComponent<Button>();
        // Button (1) only closes the page, leaving the single credit already applied.
        btn2.onClick.AddListener(
            delegate
            {
                BackPage.SetActive(false);
                BlackCtrl.Instance.SetFalse();
                SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
            }
            );
        // Button adds offlineGold a second time before closing, so the player keeps twice the
        // offline amount.
        btn1.onClick.AddListener(
            delegate
            {
                Data.goldNum += offlineGold;
                TopCtrl.Instance.RefreshGold();
                BackPage.SetActive(false);
                BlackCtrl.Instance.SetFalse();
                SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
            }
           );
    }
    public void OnStartGG(string id)
    {
        Debug.Log("id:" + id);
        // Only the id Back is handled: it credits offlineGold again, replaces BackPage with
        // GetGloadPage and shows twice the offline amount there; any other id only logs.
        if (id == "Back")
        {
            Data.goldNum += offlineGold;
            TopCtrl.Instance.RefreshGold();
            BackPage.SetActive(false);
            GetGloadPage.SetActive(true);
            GetGloadPage.transform.Find("Text").GetComponent<Text>().text = NumManage.NumToStr(offlineGold * 2);
            var btn = GetGloadPage.transform.Find("Button").GetComponent<Button>();
            btn.onClick.AddListener(
                 delegate
                 {
                     BlackCtrl.Instance.SetFalse();
                     GetGloadPage.SetActive(false);
                 }
                );
        }
    }
    /// <summary>
    /// Spawns a level-1 box on a random free tile when one exists; returns that tile index, or 0
    /// when nothing spawned. HasFreePoint runs again afterwards to refresh randomIndex and the box
    /// button for the tile just used.
    /// </summary>
    public int CreateCat(bool isRandom, int _count)
    {
        int ranPont = 0;
        if (HasFreePoint())
        {
            // _count is passed as the tile index, so 0 picks a random free tile and any other
            // value forces that tile.
            ranPont = CreateCat(1, isRandom, _count);
        }
        HasFreePoint();
        return ranPont;
    }
    public int CreateCat(int level, bool isRandom, int _index = 0, bool gift = false)
    {
        // GetRandom runs even when _index is set, so randomIndex must not be empty; tile 0 can
        // never be forced, because 0 means random.
        int rN = GetRandom();
        if (_index != 0)
        {
            rN = _index;
        }

        // The animal gets its level and sprite now but stays hidden behind the box activated
        // below.
        GameObject _cat = points[rN].GetChild(1).gameObject;
        _cat.GetComponent<Image>().sprite = GetAnimalSpr(level);
        CatData catData = _cat.GetComponent<CatData>();
        catData.number = level;

        Transform trans = points[rN].GetChild(0);
        int _ran;
        if (gift == false)
        {
            // Range(0, 20) on ints excludes 20, so 4 comes up one time in 20; a gift forces 4.
            _ran = UnityEngine.Random.Range(0, 20);
        }
        else
        {
            _ran = 4;
        }
        // A gift also needs isRandom; its reward level is endLevel - 5 with a floor of 1, e.g.
        // endLevel 9 gives 4 and endLevel 6 gives 1.
        if (_ran == 4 && isRandom == true)
        {
            Debug.Log(Data.endLevel);
            //随机改变礼物的状态
            trans.GetComponent<Image>().sprite = Resources.Load("TexTure/Main/Gift", typeof(Sprite)) as Sprite;
            trans.GetComponent<MaskCtrl>().type = "rewards";
            if (Data.endLevel - 5 > 1)
            {
                trans.GetComponent<MaskCtrl>().num = Data.endLevel - 5;
            }
            else
            {
                trans.GetComponent<MaskCtrl>().num = 1;
            }
        }
        else
        {
            trans.GetComponent<Image>().sprite = Resources.Load("TexTure/Main/box1", typeof(Sprite)) as Sprite;
        }
        trans.gameObject.SetActive(true);
        // The box starts 200 above the tile and drops 100 in 0.1 s, settling at the 100 offset
        // that the swap in OnPointerUp also uses.
        trans.localPosition = new Vector3(0f, 200f, 0f);
        trans.DOLocalMoveY(trans.localPosition.y - 100f, 0.1f).OnComplete(() =>
        {

            GameObject FX = GetFX();

            // No landing effect if the box was hidden during the drop; a tile sprite named mow
            // picks the grass effect, any other the stone one.
            if (trans.gameObject.activeSelf)
            {
                if (trans.parent.GetComponent<Image>().sprite.name == "mow")
                {
                    FX.GetComponent<FXCtrl>().StartTx("grassList", trans.position);
                }
                else
                {
                    FX.GetComponent<FXCtrl>().StartTx("stonList", trans.position + new Vector3(0, 20, 0));
                }
            }
        });

        SoundCtrl.Instance.PlayAudio("1", "getBox");
        return rN;
    }
    /// <summary>
    /// Expects HasFreePoint to have filled randomIndex; with it empty, Random.Range returns 0 and
    /// the indexer throws.
    /// </summary>
    private int GetRandom()
    {
        if (randomIndex.Count < 1)
        {
            Debug.Log("获取可创建动物的随机索引值错误");
        }

        return randomIndex[UnityEngine.Random.Range(0, randomIndex.Count)];
    }
    /// <summary>
    /// Returns true when at least one tile is free, and rebuilds randomIndex as a side effect.
    /// </summary>
    public bool HasFreePoint()
    {
        randomIndex.Clear();
        bool hasFree = false;
        for (int i = 0; i < points.Count; i++)
        {
            // Free means both the animal at child 1 and the box at child 0 are hidden.
            if (!points[i].GetChild(1).gameObject.activeSelf && !points[i].GetChild(0).gameObject.activeSelf)
            {
                randomIndex.Add(i);
                hasFree = true;
            }
        }
        if (BOX.Instance != null)
        {
            BOX.Instance.UIChange(hasFree);
        }
        return hasFree;
    }
    public void OnPointerDown(Transform catPoint)
    {
        dragStartPosition = catPoint.position;
    }
    /// <summary>
    /// 拖拽结束时
    /// </summary>
    public void OnPointerUp(Transform catPoint, Transform parent, Vector3 mousePoint)
    {
        // Set when a swap starts its own tweens, so the dragged animal is not snapped home at the
        // end.
        bool isTween = false;
        for (int i = 0; i < points.Count; i++)
        {
            // A drop lands on a tile when the dragged animal is within 100 units of the spot 100
            // above the tile's centre; the first such tile in list order wins.
            Vector3 weiZhi = points[i].transform.position + new Vector3(0, 100f, 0f);

            Transform NextCat = null;
            if (points[i].childCount > 0)
            {
                NextCat = points[i].GetChild(1);
            }

            if (Vector3.Distance(catPoint.position, weiZhi) < 100f && catPoint != NextCat)
            {
                // Merging needs equal levels, a visible target and a level other than 30; a hidden
                // target or a level-30 pair falls to the swap branch.
                if (catPoint.GetComponent<CatData>().number == NextCat.GetComponent<CatData>().number
                    && NextCat.gameObject.activeSelf && NextCat.GetComponent<CatData>().number != 30)
                {

                    // Experience is for the level being merged, taken before the target is raised:
                    // two level-3 animals give level-3 experience and leave one level-4 animal.
                    AddExper(catPoint.GetComponent<CatData>().number);

                    // The dragged animal is hidden and stops producing before the target levels
                    // up, so the tile reads as free at the HasFreePoint call below.
                    catPoint.gameObject.SetActive(false);
                    catPoint.GetComponent<CatData>().StopCreat();

                    // InitGoldNum recomputes the target's earnings for its new level, then the
                    // sprite, curve and pop-in from 0.3 scale show the result.
                    CatData catData = NextCat.GetComponent<CatData>();
                    catData.number += 1;
                    catData.InitGoldNum();

                    ChangeUIToNum(NextCat);
                    StartLine(NextCat);
                    NextCat.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    NextCat.DOScale(Vector3.one, 0.2f);


                    ChengJiuCtrl.Instance.AddCountForType(AchievementType.fuseAnimalCount, 1);
                    // Runs after the increment, so the merged level is compared against endLevel.
                    IsNew(catData.number);
                    HasFreePoint();

                    GameObject FX = GetFX();
                    FX.GetComponent<FXCtrl>().StartTx("succeedList", NextCat.position);
                    SoundCtrl.Instance.PlayAudio("1", "GetItem");
                    break;
                }
                else
                {
                    // While the guide page is open, drops that don't merge are not swapped and
                    // fall through to the snap-back below.
                    if (!NewPage.activeSelf)
                    {
                        Transform lastPont = parent;
                        Transform nextPoint = NextCat.parent;
                        // The target's animal flies to where the drag began, then plays the
                        // landing effect of the tile it now belongs to.
                        NextCat.DOMove(dragStartPosition, 0.2f).OnComplete(() =>
                        {
                            GameObject FX = GetFX();
                            if (NextCat.gameObject.activeSelf)
                            {
                                if (NextCat.parent.GetComponent<Image>().sprite.name == "mow")
                                {
                                    FX.GetComponent<FXCtrl>().StartTx("grassList", NextCat.position);
                                }
                                else
                                {
                                    FX.GetComponent<FXCtrl>().StartTx("stonList", NextCat.position);
                                }
                            }

                        });
                        // The two tiles trade box and animal by reparenting; SetParent appends, so
                        // each tile again ends with its box at child 0 and its animal at child 1.
                        Transform lastCatBox = lastPont.GetChild(0);
                        Transform lastCat = lastPont.GetChild(1);

                        Transform NextCatBox = nextPoint.GetChild(0);
                        Transform nextCatItem = nextPoint.GetChild(1);


                        lastCatBox.SetParent(nextPoint);
                        lastCat.SetParent(nextPoint);
                        NextCatBox.SetParent(lastPont);
                        nextCatItem.SetParent(lastPont);
                        // The dragged animal slides to its new tile's centre and the swapped box
                        // to the 100 offset; the OnComplete pins the box's final position exactly.
                        lastCat.DOLocalMove(Vector3.zero, 0.2f);
                        NextCatBox.DOLocalMove(new Vector3(0, 100f, 0), 0.2f).OnComplete(() =>
                        {
                            NextCatBox.localPosition = new Vector3(0, 100f, 0);
                        });
                       

                        isTween = true;
                        break;
                    }
                }
            }
        }
        if (!isTween)
        {
            // No merge or swap happened, so the dragged animal returns to its own tile's centre.
            catPoint.localPosition = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// 检测各个格子里面动物
    /// </summary>
    public void DetectionMessage(int _num, Transform tran)
    {
        // Marks red each tile whose visible animal has level _num, skipping tran itself;
        // RecoverColor turns all tiles white again.
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].childCount >= 2)
            {
                Transform _Ctran = points[i].GetChild(1);
                if (_Ctran == tran || !_Ctran.gameObject.activeSelf)
                {
                    continue;
                }
                int num = _Ctran.GetComponent<CatData>().number;
                if (_num == num)
                {
                    points[i].GetComponent<Image>().color = Color.red;
                }
            }
        }
    }
    public void RecoverColor()
    {
        for (int i = 0; i < points.Count; i++)
        {
            points[i].GetComponent<Image>().color = Color.white;
        }
    }
    /// <summary>
    /// 改变动物图片
    /// </summary>
    /// <param name="cat"></param>
    public void ChangeUIToNum(Transform cat)
    {
        Image _im = cat.GetComponent<Image>();
        int _num = cat.GetComponent<CatData>().number;
        _im.sprite = GetAnimalSpr(_num);

    }
    /// <summary>
    /// 获取图片
    /// </summary>
    private void SetSpriteDic()
    {
        // Called before Data.levelAndGold is read; each entry's pic name loads the animal, eye and
        // silhouette sprites from three folders.
        Data.GetGoldForLevel(1);
        foreach (int _num in Data.levelAndGold.Keys)
        {
            JsonData tempData = Data.levelAndGold[_num];
            string _S = tempData["pic"].ToString();

            Sprite _sp = Resources.Load("TexTure/Animal/" + _S, typeof(Sprite)) as Sprite;
            spriteDic[_num] = _sp;
            //对应动物的完美眼睛和剪影
            Sprite _eyeSp = Resources.Load("TexTure/eyes/" + _S + "_eye", typeof(Sprite)) as Sprite;
            animalEyeDic[_num] = _eyeSp;
            Sprite _jySp = Resources.Load("TexTure/jianying/" + _S, typeof(Sprite)) as Sprite;
            animalJYDic[_num] = _jySp;

        }

    }

    public Sprite GetAnimalEyeSpr(int number)
    {
        // Fills the caches on first use; an unknown level gives null here, while GetAnimalSpr and
        // GetAnimalJY fall back to level 1.
        if (animalEyeDic.Count < 1)
        {
            SetSpriteDic();
        }
        if (animalEyeDic.ContainsKey(number))
        {
            return animalEyeDic[number];
        }
        return null;
    }

    public Sprite GetAnimalSpr(int number)
    {
        if (spriteDic.Count < 1)
        {
            SetSpriteDic();
        }
        if (spriteDic.ContainsKey(number))
        {
            return spriteDic[number];
        }
        return spriteDic[1];
    }
    public Sprite GetAnimalJY(int num)
    {
        if (animalJYDic.Count < 1)
        {
            SetSpriteDic();
        }
        if (animalJYDic.ContainsKey(num))
        {
            Sprite _spr = animalJYDic[num];
            Debug.Log(_spr.name);
            return _spr;
        }
        return animalJYDic[1];
    }
    public Sprite GetSprite(int num)
    {
        string url = "TexTure/jiangbei/";
        // Loads by number from the jiangbei folder on every call, with no cache.
        return Resources.Load(url + num, typeof(Sprite)) as Sprite;
    }
    /// <summary>
    /// 经验值增加
    /// </summary>
    void AddExper(int level)
    {
        int _ex = Data.GetExperForLevel(level);
        Data.ExperCalculate(_ex);
        TopCtrl.Instance.RefreshExper();
    }
    /// <summary>
    /// 如果是新动物给予显示提示
    /// </summary>
    /// <param name="num"></param>
    void IsNew(int num)
    {
        // Only a level above the best so far counts as new; it raises endLevel, shows the reveal
        // page, ends the guide if running, counts the animalLevel achievement and rebuilds the
        // bottom buttons.
        if (num > Data.endLevel)
        {
            Data.endLevel = num;
            showPage.SetActive(true);
            showPage.GetComponent<ShowPageCtrl>().OnShow(num);

            if (NewPage.activeSelf && OnTheFirstTry.IsOn)
            {
                OnTheFirstTry.Instance.EndGuide();
            }
            ChengJiuCtrl.Instance.AddCountForType(AchievementType.animalLevel, 1);
            ButtomCtrl.Instance.InitBtns();
        }
    }

    /// <summary>
    /// 刷新动物的金币
    /// </summary>
    public void InitAllGold(int IsDouble)
    {
        // Stores the doubling flag, then has every tile's animal, hidden ones included, recompute
        // its gold.
        Data.IsDouble = IsDouble;
        for (int i = 0; i < points.Count; i++)
        {
            Transform tran = points[i].GetChild(1);
            tran.GetComponent<CatData>().InitGoldNum();
        }
    }
    public float GetGoldSpeed()
    {
        // Adds goldNum of each visible animal and divides by 3, e.g. animals earning 30 and 60
        // give 30; SaveGame stores this as the offline speed.
        float sum = 0;
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].childCount >= 2)
            {
                Transform _Ctran = points[i].GetChild(1);
                if (_Ctran.GetComponent<CatData>() == null)
                {
                    continue;
                }
                if (_Ctran.gameObject.activeSelf)
                {
                    sum += _Ctran.GetComponent<CatData>().goldNum;
                }
            }
        }
        return sum / 3;
    }
    public GameObject GetFX()
    {
        // Reuses the first inactive effect, so an effect returns to the pool only once
        // deactivated; with none free, a new one is created under Panel/FX.
        for (int i = 0; i < FXList.Count; i++)
        {
            if (!FXList[i].activeSelf)
            {
                return FXList[i];
            }
        }

        GameObject FXMain = Instantiate(FX, transform.Find("Panel/FX"));
        FXList.Add(FXMain);
        return FXMain;
    }
    private void Update()
    {
        ExitDetection();
        // Space adds a tile through CreatePoint's tag-based choice.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            CreatePoint(null);
        }
    }
    /// <summary>
    /// 退出游戏检测
    /// </summary>
    private void ExitDetection()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A first press opens a two-second window; a second press inside it saves and quits,
            // and once the window passes it resets below.
            if (firstEscapeTime == 0)
            {
                firstEscapeTime = Time.time;
                IsTiming = true;
            }
            else
            {
                SaveGame();
                Application.Quit();
            }
        }
        if (IsTiming && Time.time - firstEscapeTime > 2)
        {
            firstEscapeTime = 0;
            IsTiming = false;
        }
    }
    private void OnDestroy()
    {
        // Saves before stopping autosave; SaveGame still returns early while the guide page is
        // open.
        SaveGame();
        isZidong = false;
        StopCoroutine("ZiDong");
    }
    IEnumerator ZiDong()
    {
        // Every 6 s refreshes ChengJiuCtrl and then saves; the flag is checked only before each
        // wait.
        while (isZidong == true)
        {
            yield return new WaitForSeconds(6);
            ChengJiuCtrl.Instance.RefreshJnTan();
            SaveGame();
        }
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    private void SaveGame()
    {
        // No save while the guide page is open, so quitting mid-guide on a first run leaves no
        // save and the guide starts again.
        if (NewPage.activeSelf)
        {
            return;
        }
        Debug.Log(NTPTool.SysTime);
        int num = 0;
        CatDataModel _CM = new CatDataModel();
        // Speed is truncated to int, so 7.9 is stored as 7; time uses NTPTool.SysTime, the clock
        // GetOfflineGold measures against.
        _CM.speed = (int)GetGoldSpeed();
        _CM.time = NTPTool.SysTime;
        _CM.Gold = (long)Data.goldNum;
        _CM.Exper = (int)Data.experience;
        _CM.Level = Data.level;
        _CM.catDic = new Dictionary<string, int>();
        _CM.boxList = new Dictionary<string, string>();
        for (int i = 0; i < points.Count; i++)
        {
            // endLevel becomes the highest level on any tile, hidden animals included; a tile
            // showing an animal or a box is saved with its animal's level, and box tiles also
            // store the box sprite's name.
            Transform _tran = points[i].GetChild(1);
            int _n = _tran.GetComponent<CatData>().number;

            if (num < _n)
            {
                num = _n;
            }
            if (_tran.gameObject.activeSelf || points[i].GetChild(0).gameObject.activeSelf)
            {
                _CM.catDic[points[i].name] = _n;
            }
            if (points[i].GetChild(0).gameObject.activeSelf)
            {
                _CM.boxList[points[i].name] = points[i].GetChild(0).gameObject.GetComponent<Image>().sprite.name;
            }
        }
        _CM.endLevel = num;
        Dictionary<string, string> _Idmm = new Dictionary<string, string>();
        foreach (string ss in Data.IdAndPrice.Keys)
        {
            _Idmm[ss] = JsonMapper.ToJson(Data.IdAndPrice[ss]);
        }
        _CM.pointList = new List<string>();
        // Tiles from index 6 onwards are saved by tag so InitGame can rebuild them; the first six
        // are not listed.
        for (int i = 0; i < points.Count; i++)
        {
            if (i < 6)
            {
                continue;
            }
            _CM.pointList.Add(points[i].tag);
        }
        _CM.IdAndPrice = _Idmm;
        _CM.ChengJiu = ChengJiuCtrl.Instance.GetCounters();
        string str = JsonMapper.ToJson(_CM);
        PlayerPrefabTool.SetString(key, str);
    }
    /// <summary>
    /// 增加格子
    /// </summary>
    public void CreatePoint(Transform _weizhi = null)
    {
        Transform tile;
        // With no tile given, the tag is point + (24 - points.Count): with 18 tiles that is
        // point6, with 19 point5.
        if (_weizhi == null)
        {
            Debug.Log(points.Count);
           
            Debug.Log("point" + (points.Count));

            Debug.Log(GameObject.FindGameObjectWithTag("point6").name);////指定6开始扩格子
            tile = GameObject.FindGameObjectWithTag("point" + (24 - points.Count)).transform;
        }
        else
        {
            tile = _weizhi;
        }
        if (tile.childCount >= 2)
        {
            Debug.LogError(tile.name);
        }
        tile.gameObject.SetActive(true);
        // The point prefab is instantiated first, so on an empty tile it becomes child 0, the box,
        // and Image child 1, the animal.
        GameObject point = Resources.Load("floorAndAnim/point") as GameObject;
        GameObject image = Resources.Load("floorAndAnim/Image") as GameObject;
        Instantiate(point, tile);
        Instantiate(image, tile);
        points.Add(tile);
        tile.GetComponent<Image>().color = new Color(255, 255, 255, 1);
    }
    public void NotSpaceTrue()
    {
        NotSpace.SetActive(true);
        BlackCtrl.Instance.SetTrue();
    }
    public GameObject GiftPageTrue()
    {
        GiftBoxPage.SetActive(true);
        BlackCtrl.Instance.SetTrue();
        return GiftBoxPage;
    }
    public void StartLine(Transform trans)
    {
        DrawLine _dl = GetLine().GetComponent<DrawLine>();
        _dl.StartMove(trans);
    }
    public GameObject GetLine()
    {
        // Keeps at most three curves: once more than two exist, the oldest is destroyed before a
        // new one is made.
        if (lineList.Count > 2)
        {
            GameObject _line = lineList[0];
            lineList.Remove(_line);
            Destroy(_line);
        }
        GameObject line = Resources.Load("UIpage/Curve") as GameObject;
        GameObject _dl = Instantiate(line, transform);
        lineList.Add(_dl);
        return _dl;
    }

    public void ShowNewSpace()
    {
        // Overlay on, then the new-space panel scales to full size over 0.6 s.
        BlackCtrl.Instance.SetTrue();
        newSpace.SetActive(true);
        newSpace.transform.DOScale(Vector3.one, 0.6f);
    }
}
