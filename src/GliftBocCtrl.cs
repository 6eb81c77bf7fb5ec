/*
 * Runs a gift-box reward popup. InitUI keeps the box, then Animation flips through imgSprs, shows
 * the animal for level num and starts the FX flash. CloseBtn spends the one upgrade and closes on
 * its next press, while returnBtn closes at once. Closing passes num to the box's MaskCtrl, so
 * InitUI must run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GliftBocCtrl : MonoBehaviour
{
    /// <summary>
    /// Level whose name and sprite appear after the draw; raised by one on upgrade and passed to
    /// OpenWithLevel on close.
    /// </summary>
    public int num;

    public Text animalName;
    public Image animalImage;
    public Button CloseBtn;
    public Button returnBtn;
    public GameObject IsOn;

    public List<Sprite> imgSprs;

    public Image FXImage;
    public List<Sprite> FXSprites;
    bool canUpgrade = true;
    private Transform Box;
    void Start()
    {
        CloseBtn.onClick.AddListener(OnClickBtn);
        returnBtn.onClick.AddListener(OnClose);
    }

    void Update()
    {
       
    }
    public void InitUI(Transform _Box)
    {
        Box = _Box;
        // toggol3.isOn picks Chinese text, otherwise English.
        animalName.text = SetCtrl.Instance.toggol3.isOn ? "正在转出奖励..." : "In the draw...";
        CloseBtn.gameObject.SetActive(false);
        FXImage.gameObject.SetActive(false);
        SoundCtrl.Instance.PlayAudio("1", "coujiang");
        // Started by string name, so renaming Animation or FX breaks this silently.
        StartCoroutine("Animation");
    }
    IEnumerator Animation()
    {
        // Total spin time is 6 × imgSprs.Count × 0.07s, e.g. 10 sprites give 4.2s.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < imgSprs.Count; j++)
            {
                animalImage.sprite = imgSprs[j];
                yield return new WaitForSeconds(0.07f);
            }
        }
        animalName.text = Data.GetNameForLevel(num);
        animalImage.sprite = Game.Instance.GetAnimalSpr(num);
        // CloseBtn stays hidden until the spin ends, so no upgrade can happen mid-spin.
        CloseBtn.gameObject.SetActive(true);
        FXImage.gameObject.SetActive(true);
        StartCoroutine("FX");
    }
    IEnumerator FX()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < FXSprites.Count; j++)
            {
                FXImage.sprite = FXSprites[j];
                yield return new WaitForSeconds(0.1f);
            }
        }
        FXImage.gameObject.SetActive(false);
    }
    private void OnClickBtn()
    {
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        // canUpgrade holds while the single upgrade is unused; the first press raises num by one,
        // the next press closes.
        if (canUpgrade)
        {
            num++;
            animalName.text = Data.GetNameForLevel(num);
            animalImage.sprite = Game.Instance.GetAnimalSpr(num);
            IsOn.SetActive(true);
            IsOn.GetComponent<AdaptiveText>().text = SetCtrl.Instance.toggol3.isOn ? "升级成功" : "Has been upgraded!";
            CloseBtn.transform.Find("gliftboxBtn").GetComponent<Text>().text = SetCtrl.Instance.toggol3.isOn ? "关闭" : "Close";
            canUpgrade = false;
        }
        else
            OnClose();
    }
    private void OnClose()
    {
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        gameObject.SetActive(false);
        BlackCtrl.Instance.SetFalse();
        Debug.Log(Box.name);
        Box.GetComponent<MaskCtrl>().OpenWithLevel(num);
    }
    /// <summary>
    /// Runs when OnClose hides the popup, restoring the upgrade and the button label for the next
    /// open.
    /// </summary>
    private void OnDisable()
    {
        canUpgrade = true;
        CloseBtn.transform.Find("gliftboxBtn").GetComponent<Text>().text = SetCtrl.Instance.toggol3.isOn ? "开始" : "GO";
        IsOn.SetActive(false);
    }
}
