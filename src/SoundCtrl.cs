/*
 * Plays sound effects through a growing pool of AudioSource objects cloned from soundObj. The
 * public PlayAudio looks up a clip by name in clipDic, or else loads it from Resources under
 * sound/. The private overload then picks the first idle source in the pool, or instantiates a new
 * one under this object when all sources are busy. ON_OFF false mutes all playback.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 音效控制器
/// </summary>
public class SoundCtrl : MonoBehaviour {
    public GameObject soundObj;
    public static SoundCtrl Instance;
    public bool ON_OFF;
    private Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();
    List<SoundData> dataList = new List<SoundData>();
    private void Awake()
    {
        // Instance is the last SoundCtrl to wake; other scripts call through it.
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        ON_OFF = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// 公共调用播放音效
    /// </summary>
    /// <param name="type"></param>
    /// <param name="audioName"></param>
    public void PlayAudio(string type,string audioName)
    {
        if (!ON_OFF) return;
        if (clipDic.ContainsKey(audioName))
        {
            PlayAudio(type, clipDic[audioName]);
        }
        else
        {
            AudioClip clip = Resources.Load("sound/" + audioName, typeof(AudioClip)) as AudioClip;
            PlayAudio(type,clip);
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="clip"></param>
    private void PlayAudio(string type, AudioClip clip)
    {
        // Sources are reused in list order, so the pool only grows when every existing source is
        // playing at once.
        for (int i = 0; i < dataList.Count; i++)
        {
            SoundData data = dataList[i];
            AudioSource audioSource = data.obj.GetComponent<AudioSource>();
            if (!audioSource.isPlaying)
            {
                audioSource.clip = clip;
                data.type = type;
                dataList[i] = data;
                audioSource.Play();
                return;
            }
        }
        SoundData newData = new SoundData();
        GameObject sound = Instantiate(soundObj, transform);
        AudioSource newSource = sound.GetComponent<AudioSource>();
        newSource.clip = clip;
        newSource.Play();
        newData.obj = sound;
        newData.type = type;
        dataList.Add(newData);
    }
}
/// <summary>
/// 音效信息
/// </summary>
public class SoundData
{
    public string type;//音效类型
    public GameObject obj;//游戏对象
}
