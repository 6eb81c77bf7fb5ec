using UnityEngine;

/// <summary>
/// 黑色遮罩, shown behind dialogs.
/// </summary>
public class BlackCtrl : MonoBehaviour
{
    public static BlackCtrl INstence;
    private void Awake()
    {
        // Set before hiding, so INstence is there while the overlay is hidden.
        INstence = this;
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
