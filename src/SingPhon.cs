using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class SingPhon : ScrollCell
{
    private int level;
    public Image image;
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public override void configureCellData()
    {
        InitUI();
    }
    /// <summary>
    /// The level number is always shown. Levels above Data.endLevel swap in the GetAnimalJY sprite.
    /// </summary>
    void InitUI()
    {
        JsonData p = (JsonData)DataObject;
        level = int.Parse(p["animal_level"].ToString());
        image.sprite = Game.Instance.GetAnimalSpr(level);
        text.text = level.ToString();
        if (level > Data.endLevel)
        {
            image.sprite = Game.Instance.GetAnimalJY(level);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
