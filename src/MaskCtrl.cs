using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 箱子: a tap opens it into the animal beside it; a "rewards" box opens the gift popup first.
/// </summary>
public class MaskCtrl : MonoBehaviour
{
    public int num;//礼物箱的动物等级
    public string type;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }
    void OnClickBtn()
    {
        if (type == "rewards")
        {
            GliftBocCtrl g = Game.Instance.GiftPageTrue().GetComponent<GliftBocCtrl>();
            g.num = num;
            g.InitUI(transform);
        }
        else
        {
            OpenBox();
        }
    }
    /// <summary>
    /// 礼物箱抽奖结束: the animal gets the drawn level, then the box opens.
    /// </summary>
    public void OpenWithLevel(int level)
    {
        transform.parent.GetChild(1).GetComponent<CatData>().number = level;
        type = string.Empty;
        OpenBox();
    }
    /// <summary>
    /// 打开箱子
    /// </summary>
    void OpenBox()
    {
        gameObject.SetActive(false);
        Transform cat = transform.parent.GetChild(1);
        cat.GetComponent<Image>().sprite = Game.Instance.GetAnimalSpr(cat.GetComponent<CatData>().number);
        cat.gameObject.SetActive(true);
        ChengJiuCtrl.Instance.AddCountForType(AchievementType.openBoxCoun, 1);
        Game.Instance.GetFX().GetComponent<FXCtrl>().StartTx("boxList", transform.position);
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
    }
}
