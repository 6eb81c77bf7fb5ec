/*
 * Shows one achievement row in the looping list. configureCellData reads the row from DataObject
 * and fills in the name and text for the current language. It shows progress as a fill ratio and
 * greys out and disables the claim button until the type's counter reaches "num". A claim adds the
 * reward to gold, plays the effect, moves the type up a tier and rebuilds the list through
 * ChengJiuCtrl.Init, which puts the next tier's row in this one's place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SinglCJCtrl : ScrollCell
{
    public List<Sprite> spriteList = new List<Sprite>();
    public Image trophy;
    public Text CJName;
    public Text content;
    public Image progressIMage;
    public Button Btn;
    public Text reward;
    public int num;
    private int type;
    private float rewardCount;

    private SetCtrl set;
    // Start is called before the first frame update
    void Start()
    {
        Btn.onClick.AddListener(OnClickBtn);
        set = SetCtrl.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public override void configureCellData()
    {   
        InitUI();
    }
    void InitUI()
    {   
        JsonData p = (JsonData)DataObject;
        num= int.Parse(p["num"].ToString());
        type= int.Parse(p["type"].ToString());
        float count = ChengJiuCtrl.Instance.GetCountForType((AchievementType)type);
        // count is a float, so the division keeps the fraction; for example, 3 of 10 fills 0.3.
        // Counts past num give a ratio above 1, which fillAmount clamps to a full bar.
        progressIMage.fillAmount = count / num;
        Debug.Log(SetCtrl.Instance.toggol3.name);
        // With toggol3 on, the row uses the "name" and "content" columns; otherwise it uses the
        // "local_" ones.
        CJName.text = SetCtrl.Instance.toggol3.isOn? p["name"].ToString(): p["local_name"].ToString();
        content.text = SetCtrl.Instance.toggol3.isOn ? p["content"].ToString() : p["local_content"].ToString();
        rewardCount = float.Parse(p["reward"].ToString());
        reward.text = NumManage.NumToStr(rewardCount);
        if (Game.Instance != null)
        {
            var index = int.Parse(p["index"].ToString());
            trophy.sprite = Game.Instance.GetSprite(index);
        }
        // Below the target, the button is disabled and given the grey sprite. At or above it, the
        // button takes clicks again and shows the other sprite.
        if (count <num)
        {
            Btn.enabled = false;
            Btn.gameObject.GetComponent<Image>().sprite = Resources.Load("Texture/jiangbei/huise", typeof(Sprite)) as Sprite;
        }
        else
        {
             Btn.enabled = true;
            Btn.gameObject.GetComponent<Image>().sprite = Resources.Load("Texture/giftBox/yes", typeof(Sprite)) as Sprite;
        }
    }
    /// <summary>
    /// The order matters: the tier is raised before Init, so Init picks the next row of this type.
    /// </summary>
    private void OnClickBtn()
    {
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
       Data.GoldCalculate(rewardCount);
        TopCtrl.Instance.RefreshGold();
        ChengJiuCtrl.Instance.StartFx(Btn.transform);
        ChengJiuCtrl.Instance.AddLevelForType((AchievementType)type, 1);
        ChengJiuCtrl.Instance.Init();
    }
}
