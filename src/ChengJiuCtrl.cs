/*
 * Holds the achievement counters and the current tier of each of the six achievement types in
 * static fields, and shows one row per type in a looping scroll list. Init runs on every enable
 * and after each claim. It reads the achievement table through Data, keeps the rows whose index
 * matches their type's tier, and hands them to ScrollLoopController. Other code raises progress
 * through AddCountForType, and a claimed row moves its type up a tier through AddLevelForType.
 * When the panel is disabled, RefreshJnTan checks the shown rows against the counters and sets the
 * bottom bar's marker.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChengJiuCtrl : MonoBehaviour
{
    public List<Sprite> spriteList = new List<Sprite>();
    public Image img;
    public Button ReturnBtn;
    /// <summary>
    /// These are progress counters, one per achievement type. zooLevel and animalLevel start at 1
    /// and the rest at 0. Because they are static, they keep their values while the panel is hidden
    /// and are shared by every instance.
    /// </summary>
    public static int inputBoxCount;
    public static int zooLevel = 1;
    public static int buyCount;
    public static int openBoxCount;
    public static int fuseAnimalCount;
    public static int animalLevel = 1;

    /// <summary>
    /// Each index starts at 1 and picks which tier row of its type is shown. Only AddLevelForType
    /// changes it.
    /// </summary>
    public static int inputBoxIndex = 1;
    public static int zooLevelIndex = 1 ;
    public static int buyCountIndex = 1;
    public static int openBoxCountIndex = 1;
    public static int fuseAnimalCountIndex = 1;
    public static int animalLevelIndex = 1;

    public static ChengJiuCtrl Instance;
    public List<JsonData> allCJData=new List<JsonData>();
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
       
        ReturnBtn.onClick.AddListener(()=> {
            gameObject.SetActive(false);
              BlackCtrl.Instance.SetFalse();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });
    }
    /// <summary>
    /// Stops at the first shown row whose counter has reached its "num" target and shows the
    /// marker; the marker is hidden only when no row qualifies, and an empty list hides it. For
    /// example, buyCount 3 against num 5 does not qualify, but 5 against 5 does.
    /// </summary>
    public void RefreshJnTan()
    { 
         for (int i = 0; i < allCJData.Count; i++)
        {
            var p = allCJData[i];
            // The numeric "type" is cast straight to AchievementType, and a value with no matching
            // case reads as 0 in GetCountForType.
            int type = int.Parse(p["type"].ToString());

            var countData = Instance.GetCountForType((AchievementType)type);
            var condition = int.Parse(p["num"].ToString());
            if(countData>=condition)
            {
                Debug.Log(countData+"+"+condition);
                ButtomCtrl.Instance.ShowJnTan();
                return;
            }
            
        }
        ButtomCtrl.Instance.HideJnTan();
    }
    private void OnEnable()
    {
        Init();
    }
    /// <summary>
    /// Clears and rebuilds the shown rows on every call, so rows never pile up across enables. A
    /// row is kept when its "type" string is "1" to "6" (mapped in the order of the tier fields,
    /// inputBox to animalLevel) and its "index" equals that type's tier. For example, with
    /// buyCountIndex 2 only the type "3" row with index 2 is shown. If a type has no row for its
    /// current tier, nothing is shown for that type.
    /// </summary>
    public void Init()
    {
        Data.GetCJData();
        allCJData.Clear();
        foreach(var k in Data.CjData.Keys)
        {
            var p = Data.CjData[k];
            int index = int.Parse(p["index"].ToString());
            string type = p["type"].ToString();
            if (type== "1" && index == inputBoxIndex)
            {   
                allCJData.Add(p);
            }else if (type== "2" && index == zooLevelIndex)
            {   
                allCJData.Add(p);
            }else if (type== "3" && index == buyCountIndex)
            {   
                allCJData.Add(p);
            }else if (type== "4" && index == openBoxCountIndex)
            {   
                allCJData.Add(p);
            }else if (type== "5" && index == fuseAnimalCountIndex)
            {   
                allCJData.Add(p);
            }else if (type== "6" && index == animalLevelIndex)
            {   
                allCJData.Add(p);
            }
        }
        GetComponentInChildren<ScrollLoopController>().initWithData(allCJData);
    }
    /// <summary>
    /// Maps a type to its counter, and any type without a case returns 0.
    /// </summary>
    public int GetCountForType(AchievementType type)
    {
        switch (type)
        {
            case AchievementType.inputBox:
                return inputBoxCount;
            case AchievementType.zooLevel:
                return zooLevel;
            case AchievementType.buyCount:
                return buyCount;
            case AchievementType.openBoxCoun:
                return openBoxCount;
            case AchievementType.fuseAnimalCount:
                return fuseAnimalCount;
            case AchievementType.animalLevel:
                return animalLevel;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Adds count to the matching counter, and a type without a case is ignored. There is no upper
    /// bound.
    /// </summary>
    public void AddCountForType(AchievementType type, int count)
    {
        switch (type)
        {
            case AchievementType.inputBox:
                 inputBoxCount+=count;
                break;
            case AchievementType.zooLevel:
                 zooLevel+=count;
                break;
            case AchievementType.buyCount:
                 buyCount+=count;
                break;
            case AchievementType.openBoxCoun:
                openBoxCount+=count; 
                break;
            case AchievementType.fuseAnimalCount:
                fuseAnimalCount+=count;
                break;
            case AchievementType.animalLevel:
                animalLevel+=count;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Moves a type's tier forward by count. The new tier only appears once Init runs again, which
    /// SinglCJCtrl does right after calling this.
    /// </summary>
    public void AddLevelForType(AchievementType type, int count)
    {
        switch (type)
        {
            case AchievementType.inputBox:
                 inputBoxIndex+=count;
                break;
            case AchievementType.zooLevel:
                 zooLevelIndex+=count;
                break;
            case AchievementType.buyCount:
                 buyCountIndex+=count;
                break;
            case AchievementType.openBoxCoun:
                 openBoxCountIndex+=count; 
                break;
            case AchievementType.fuseAnimalCount:
                fuseAnimalCountIndex+=count;
                break;
            case AchievementType.animalLevel:
                animalLevelIndex+=count;
                break;
        }
    }
    /// <summary>
    /// Returns a snapshot of all twelve static values keyed by field name, for the save.
    /// </summary>
    public Dictionary<string, int> GetCounters()
    {
        // Builds a new dictionary on every call, so the caller can change it without touching the
        // statics.
        Dictionary<string, int> p = new Dictionary<string, int>()
        {
            {"inputBoxCount",inputBoxCount },
            {"zooLevel",zooLevel },
            {"buyCount",buyCount },
            {"openBoxCount",openBoxCount },
            {"fuseAnimalCount",fuseAnimalCount },
            {"animalLevel",animalLevel },
            {"inputBoxIndex",inputBoxIndex },
            {"zooLevelIndex",zooLevelIndex },
            {"buyCountIndex",buyCountIndex },
            {"openBoxCountIndex",openBoxCountIndex },
            {"fuseAnimalCountIndex",fuseAnimalCountIndex },
            {"animalLevelIndex",animalLevelIndex },

        };
        return p;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public void StartFx(Transform trans)
    {
        // Places the effect image at its parent's origin and shows it before the frames start.
        img.gameObject.SetActive(true);
        img.transform.localPosition = Vector3.zero;
        // The coroutine is started by name so that the StopCoroutine("FX") calls can refer to it.
        StartCoroutine("FX");
    }
    /// <summary>
    /// Steps through spriteList at 0.1 seconds per sprite, so eight sprites take 0.8 seconds, and
    /// then hides the image. With an empty list the image is hidden at once.
    /// </summary>
    IEnumerator FX()
    {
        for (int i = 0; i < spriteList.Count; i++)
        {
            img.sprite = spriteList[i];
           yield return new WaitForSeconds(.1f);
        }
        StopCoroutine("FX");
        img.gameObject.SetActive(false);
    }
    /// <summary>
    /// Leaving the panel updates the bottom marker from the rows shown at that moment, and it hides
    /// and stops any effect still running.
    /// </summary>
    private void OnDisable()
    {
        RefreshJnTan();
        img.gameObject.SetActive(false);
        StopCoroutine("FX");
    }
}
