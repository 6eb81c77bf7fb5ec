/*
 * Runs a two-step dialog. The first press of the double button calls Game.Instance.InitAllGold(2),
 * shows a success message and relabels the button as close; the second press hides the dialog and
 * the dim layer. OnEnable picks the description in the language the settings toggle selects.
 * OnDisable resets the step and restores that description and the start label, so every opening
 * begins at step one.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleGlodCtrl : MonoBehaviour
{
    public Button doubleBtn;
    public Button returnBtn;

    public Slider progress;
    public Text progressText;
    private int index = 0;
    private string content;
    private Text conText;
    // Start is called before the first frame update
    void Start()
    {
        returnBtn.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            BlackCtrl.Instance.SetFalse();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });
        doubleBtn.onClick.AddListener(OnClickDoubleBtn);
        conText = transform.Find("Image/doubleCont").GetComponent<Text>();
    }
    private void OnEnable()
    {
        content = SetCtrl.Instance.toggol3.isOn ? "金币加倍生产两小时" :"Gold coin production doubled two hours";
    }
    void OnClickDoubleBtn()
    {
        // Presses after the second change nothing, but the second press already hides the dialog,
        // and hiding it sets index back to 0.
        index++;
        if (index == 1)
        {
            conText.text = SetCtrl.Instance.toggol3.isOn ? "加速成功" : "Succeed";
            doubleBtn.transform.Find("doubleBtn").GetComponent<Text>().text = SetCtrl.Instance.toggol3.isOn?"关闭": "Close";
            Game.Instance.InitAllGold(2);
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        }
        else if (index ==2)
        {
            gameObject.SetActive(false);
            BlackCtrl.Instance.SetFalse();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        }
    }
    private void OnDisable()
    {
        index = 0;
        conText.text = content;
        doubleBtn.transform.Find("doubleBtn").GetComponent<Text>().text = SetCtrl.Instance.toggol3.isOn?"开始":"Start";
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
