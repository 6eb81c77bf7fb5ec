/*
 * A store row in a looping scroll list that shows one animal entry from JSON and lets the player
 * buy it with gold. Setting DataObject on the base cell triggers configureCellData, which loads
 * the two button sprites once and then calls RefreshData to fill the row. Rows whose level is
 * above Data.endLevel minus 5 show an empty placeholder instead. A purchase spawns the animal,
 * spends the gold, raises the stored price and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DemoCell : ScrollCell
{
    private float goldCount;
    private int level;//对应的等级
    private JsonData data;
    private string id;
    public Image HImg;//隐藏物体
    public Sprite itemspr;//对应动物图片
    public Sprite itemInitspr;//初始物体

    public Text text;
    public Image img;
    public Text imgText;
    public Button btn;
    public Text priceText;
    private Sprite grayBtn;
    private Sprite whiteBtn;
    void Start()
    {
        
        btn.onClick.AddListener(OnClickBuy);
    }

    void Update()
    {

    }
    //必须override此方法复写cell需要现实的数据
    /// <summary>
    /// 初始化对应信息
    /// </summary>
    public override void configureCellData()
    {
        if (grayBtn == null)
        {
            grayBtn = Resources.Load("TexTure/Store1/HBtn", typeof(Sprite)) as Sprite;
        }
        if (whiteBtn == null)
        {
            whiteBtn = Resources.Load("TexTure/Store1/Btn", typeof(Sprite)) as Sprite;
        }
        btn.transform.GetComponent<Image>().sprite = whiteBtn;
        RefreshData();
    }
    /// <summary>
    /// 刷新商店数据
    /// </summary>
    public void RefreshData()
    {
        HImg.gameObject.SetActive(false);//先隐藏空物体
        data = (JsonData)DataObject;
        level = int.Parse(data["animal_level"].ToString());
        Debug.Log(level + ":level");
        // Example: with Data.endLevel at 20, levels up to 15 are sellable, and level 16 falls into
        // the placeholder branch.
        if (level <= Data.endLevel-5)
        {
            Debug.Log(SetCtrl.Instance.toggol3.isOn);
            Debug.Log(data["name"].ToString ());
            text.text = SetCtrl.Instance.toggol3.isOn ? data["name"].ToString() : data["local_name"].ToString();
            imgText.text = string.Empty;

            img.sprite = Game.Instance.GetAnimalSpr(level);

            id = data["id"].ToString();
            string priceStr = Data.GetAnimalPrice(id);
            goldCount = int.Parse(priceStr);
            priceText.text = NumManage.NumToStr(goldCount);
            // The button is disabled and grayed when gold is short; this state is only updated
            // when RefreshData runs.
            if (Data.goldNum < goldCount)
            {
                btn.enabled = false;
                btn.transform.GetComponent<Image>().sprite = grayBtn;
            }
            else
            {
                btn.enabled = true;
                btn.transform.GetComponent<Image>().sprite = whiteBtn;
            }
            img.enabled = true;
            btn.gameObject.SetActive(true);
            transform.GetComponent<Image>().sprite = itemspr;
        }
        else
        {
            img.enabled = false;
            text.text = string.Empty;
            imgText.text = string.Empty;
            priceText.text = "0";
            btn.gameObject.SetActive(false);
            transform.GetComponent<Image>().sprite = itemInitspr;

            HImg.gameObject.SetActive(true);//显示空的物体
        }
        
    }

    private void OnClickBuy()
    {


        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        // Buying stops with a notice when Game reports no free point for the animal, before any
        // gold is spent.
        if(!Game.Instance.HasFreePoint())
        {
            Game.Instance.NotSpaceTrue();
            Debug.Log("空间不足");
            return;
        }
        Debug.Log(level+":buyLevel");
        Game.Instance.CreateCat(level,false);
        Data.goldNum -= goldCount;
        ChengJiuCtrl.Instance.AddCountForType(AchievementType.buyCount, 1);
        // Each purchase raises the price by about 13%, truncated to int when stored, so 1000
        // becomes about 1130, and RefreshData then reads the stored price back.
        goldCount *= 1.13f;
        Data.SetAnimalPrice(id, (int)goldCount);
        RefreshData();

    }

}
