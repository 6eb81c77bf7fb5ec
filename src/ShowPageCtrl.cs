/*
 * OnShow sets the image to Game's animal sprite and the text to Data's name for a number; the
 * close button, wired in Start, hides this object and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新动物展示页
/// </summary>
public class ShowPageCtrl : MonoBehaviour
{
    public Image image;
    public Text nameText;
    public Button closeBtn;
    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });
    }
    public void OnShow(int num)
    {
        image.sprite = Game.Instance.GetAnimalSpr(num);
        nameText.text = Data.GetNameForLevel(num);
    }
}
