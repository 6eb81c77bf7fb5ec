using UnityEngine;

/// <summary>
/// 新手引导 (on NewPage): two level-1 boxes to open and merge.
/// </summary>
public class OnTheFirstTry : MonoBehaviour
{
    public static OnTheFirstTry Instance;
    public static bool IsOn;
    private void Awake()
    {
        Instance = this;
    }
    public void InitPanel()
    {
        IsOn = true;
        Game.Instance.CreateCat(false, 0);
        Game.Instance.CreateCat(false, 0);
    }
    /// <summary>
    /// 引导的第一次合成完成; hiding NewPage lets saving start.
    /// </summary>
    public void EndGuide()
    {
        IsOn = false;
        gameObject.SetActive(false);
    }
}
