using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 放箱子按钮: drops a box on a free tile, grey while none is free.
/// </summary>
public class BOX : MonoBehaviour
{
    public static BOX Instance;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
            if (Game.Instance.HasFreePoint())
            {
                Game.Instance.CreateCat(true, 0);
                ChengJiuCtrl.Instance.AddCountForType(AchievementType.inputBox, 1);
            }
            else
            {
                Game.Instance.NotSpaceTrue();
            }
        });
    }
    /// <summary>
    /// Called from Game.HasFreePoint, possibly before Start, so the Image is looked up each time.
    /// </summary>
    public void UIChange(bool free)
    {
        GetComponent<Image>().color = free ? Color.white : Color.gray;
    }
}
