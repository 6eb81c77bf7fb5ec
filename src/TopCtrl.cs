/*
 * Drives the top bar, showing gold, experience toward the next level and the level number from the
 * shared Data values. Child UI elements are found by path in Start, and other scripts call the
 * Refresh methods through Instance after changing Data.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 上层控制器
/// </summary>
public class TopCtrl : MonoBehaviour {
	private Text goldText;//金币数
    private Text experText;//经验值
    private Image slider;//经验进度
    private Text levelText;//等级
    public static TopCtrl Instance;
    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        goldText = transform.Find("GoldCountText").GetComponent<Text>();
        slider = transform.Find("Image (2)/Slider").GetComponent<Image>();
        experText = transform.Find("Text").GetComponent<Text>();
        levelText = transform.Find("LevelImage/Text").GetComponent<Text>();
        RefreshGold();
        RefreshExper();
        RefreshLevel();
    }
    /// <summary>
    /// 刷新金币值
    /// </summary>
    public void RefreshGold()
    {
        // Unlike the other refresh methods, this one finds its text itself if Start has not yet
        // run.
        if(goldText== null)
        {
            goldText = transform.Find("GoldCountText").GetComponent<Text>();
        }
        goldText.text = NumManage.NumToStr(Data.goldNum);
    }
    /// <summary>
    /// 刷新经验值
    /// </summary>
    public void RefreshExper()
    {
        float allExp = Data.GetAllExpForGameLevel();
        slider.fillAmount = Data.experience / allExp;
        experText.text = string.Format ("{0}/{1}", Data.experience, allExp);
        // Example: 120 experience of 100 needed fills past 1, so the level rises and experience
        // resets to 0, dropping the extra 20.
        if (slider.fillAmount >= 1)
        {
            // Level-up calls Game's CreatePoint and ShowNewSpace, counts a zooLevel achievement,
            // and tweens the view through ViewChange.
            Data.level += 1;
            Data.experience = 0.0f;

            Debug.Log("+++++++++++++++++++++++");
            Game.Instance.CreatePoint();
            Game.Instance.ShowNewSpace();
            ChengJiuCtrl.Instance.AddCountForType(AchievementType.zooLevel, 1);
            experText.text = string.Format("{0}/{1}", Data.experience, Data.GetAllExpForGameLevel());
            slider.fillAmount = 0;
            RefreshLevel();
            ViewChange.Instance.ChangeToLevel(Data.level);
        }
    }
    /// <summary>
    /// 刷新等级
    /// </summary>
    public void RefreshLevel()
    {
        levelText.text = Data.level.ToString();
    }
    // Update is called once per frame
    void Update () {
		
	}
}
