/*
 * Runs the settings panel and the language switch. Awake registers the instance, loads the
 * language table, applies it to every text in textList and hides the panel, so the texts are set
 * before the panel is first shown. The toggles control music volume, the sound switch on SoundCtrl
 * and the language. With toggol3 on, texts take the "Chinese" column, otherwise the "English" one,
 * and other panels read toggol3 to choose their own strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetCtrl : MonoBehaviour
{
    // Start is called before the first frame update
    public Toggle toggol1; //音乐开关
    public Toggle toggol2;
    public Button close;
    public Toggle toggol3;
    private Dictionary<string, AdaptiveText> textDic = new Dictionary<string, AdaptiveText>();
    public AudioSource audio;
    public List<AdaptiveText> textList;
    public static SetCtrl Instance;
    private void Awake()
    {
        Instance = this;
        Data.GetLanguageData();
        SetLanguage();
        gameObject.SetActive(false);
    }
    void Start()
    {
        close.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            BlackCtrl.Instance.SetFalse();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });
        toggol1.onValueChanged.AddListener((bool value) => { 
            AudioCtrl();
        });
        toggol2.onValueChanged.AddListener((bool value) => {
            SetSound();
        });
        toggol3.onValueChanged.AddListener((bool value) => {
            SetLanguage();
        });
        // Builds the lookup by ID. A duplicate ID replaces the earlier entry, and an empty ID logs
        // the object's name as an error.
        for (int i = 0; i < textList.Count; i++)
        {
            var p = textList[i];
            textDic[p.ID] = p;
            if(p.ID == string.Empty)
            {
                Debug.LogError(p.transform.name);
            }
        }
    }

    /// <summary>
    /// Music is all or nothing: volume is 1 when the toggle is on and 0 when it is off.
    /// </summary>
    bool AudioCtrl()
    {
        if (toggol1.isOn)
        {
            audio.volume = 1;
        }
        else
        {
            audio.volume = 0;
        }
        return true;
    }

    void SetSound()
    {
        SoundCtrl.Instance.ON_OFF = toggol2.isOn;
    }
    public void SetLanguage()
    {
        // Walks textList rather than textDic, so it also works when called from Awake, before
        // Start has filled the dictionary.
        for (int i = 0; i < textList.Count; i++)
        {
            var p = textList[i];
            string contText = string.Empty;
            Debug.Log("textID"+p.ID + "|" + Data.dataDic.ContainsKey(p.ID)+ Data.dataDic.Count);
            if(Data.dataDic.ContainsKey(p.ID))
            {
                // A missing key leaves the text empty.
                contText = toggol3.isOn ? Data.dataDic[p.ID]["Chinese"].ToString() : Data.dataDic[p.ID]["English"].ToString();
            }
            else
            {
                Debug.LogError(p.transform.name);
            }
           
            p.text = contText;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
