/*
 * Drives the bottom button bar. Start finds five child buttons by name and wires each one to open
 * its page, show the dimming layer through BlackCtrl and play the click sound. The store button
 * stays grey and disabled until Data.endLevel passes 5, and InitBtns can be called again to
 * re-check that gate. The JnTan marker is shown or hidden from outside through ShowJnTan and
 * HideJnTan, which ChengJiuCtrl.RefreshJnTan calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtomCtrl : MonoBehaviour
{
    private Button photoBtn;
    public GameObject photoPage;
    public GameObject JnTan;

    private Button storeBtn;
    public GameObject storePage;

    private Button doubleGoldBtn;
    public GameObject doubleGlodPage;

    private Button setBtn;
    public GameObject setPage;

    private Button gradeBtn;
    public GameObject gradePage;

    /// <summary>
    /// Set in Awake so other panels, such as ChengJiuCtrl.RefreshJnTan, can reach the bar. If there
    /// are several instances, the last one to wake wins.
    /// </summary>
    public static ButtomCtrl Instance;
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    private void Start()
    {
        // Child names must match exactly: if a child is missing, Find returns null and the
        // GetComponent call throws, so the rest of Start never runs.
        photoBtn = transform.Find("PhotoButton").GetComponent<Button>();
        photoBtn.onClick.AddListener(OnClickPhotoBtn);

        storeBtn = transform.Find("StoreButton").GetComponent<Button>();
        storeBtn.onClick.AddListener(OnClickStoreBtn);

        doubleGoldBtn = transform.Find("DoubleGold").GetComponent<Button>();
        // This listener opens the page inline, like OnClickStoreBtn does, and also shows the
        // dimming layer and plays the click sound.
        doubleGoldBtn.onClick.AddListener(()=> {
            doubleGlodPage.SetActive(true);
            BlackCtrl.Instance.SetTrue();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });

        setBtn = transform.Find("SetButton").GetComponent<Button>();
        setBtn.onClick.AddListener(OnClickSetBtn);

        gradeBtn = transform.Find("ChengjiuButton").GetComponent<Button>();
        gradeBtn.onClick.AddListener(()=> {
            gradePage.SetActive(true);
            BlackCtrl.Instance.SetTrue();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });

        // Turning the grade page on and straight off again gives the scripts on it their Awake,
        // OnEnable and OnDisable calls once, while the page ends up hidden.
        gradePage.SetActive(true);
        gradePage.SetActive(false);
        InitBtns();
    }
    
    public void InitBtns()
    {
        // Levels 1 to 5 keep the store grey and unclickable, and level 6 or more turns it white
        // and clickable. Only the Button component is disabled, so the grey button stays visible.
        if (Data.endLevel > 5) {
            storeBtn.gameObject.GetComponent<Image>().color = Color.white;
            storeBtn.enabled=true;
        } else {
            storeBtn.gameObject.GetComponent<Image>().color = Color.gray;
            storeBtn.enabled=false;
        }
    }
    void OnClickPhotoBtn()
    {   
        photoPage.SetActive(true);
        BlackCtrl.Instance.SetTrue();
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");

    }
    void OnClickStoreBtn()
    {
      storePage.SetActive(true);
        BlackCtrl.Instance.SetTrue();
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
    }

    void OnClickDoubleGoldBtn()
    {
        doubleGlodPage.SetActive(true);
    }
    //设置界面
    void OnClickSetBtn()
    {
        setPage.gameObject.SetActive(true);
         SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        BlackCtrl.Instance.SetTrue();

    }
     /// <summary>
     /// Called from ChengJiuCtrl.RefreshJnTan when at least one shown achievement can be claimed.
     /// </summary>
     public void ShowJnTan()
    {
        JnTan.SetActive(true);
    }
     public void HideJnTan()
    {
        JnTan.SetActive(false);
    }
    void OnClickGradeBtn()
    {
        JnTan.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
