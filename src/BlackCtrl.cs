using UnityEngine;

/// <summary>
/// 黑色遮罩, shown behind dialogs.
/// </summary>
public class BlackCtrl : MonoBehaviour
{
    public static BlackCtrl Instance;
    private void Awake()
    {
        // Set before hiding, so Instance is there while the overlay is hidden.
        Instance = this;
        gameObject.SetActive(false);
    }
    public void SetTrue()
    {
        gameObject.SetActive(true);
    }
    public void SetFalse()
    {
        gameObject.SetActive(false);
    }
}
