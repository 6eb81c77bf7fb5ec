using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载介面
/// </summary>
public class StartScene : MonoBehaviour {
    public GameObject flow;//火焰
    public Image FX;
    public Image slider;//进度条
    private string spritePath;//图片路径
    private List<Sprite> sprites = new List<Sprite>();//图片集合
    private bool ON_OFF;//循环标记
    AsyncOperation asyn;//异步操作
    private RectTransform flowRect;//UI
    // Use this for initialization
    void Start () {
        flowRect = flow.GetComponent<RectTransform>();
        ON_OFF = false;
        InitList();
        LoadScene();
    }
    /// <summary>
    /// 添加图片到集合
    /// </summary>
    private void InitList()
    {
        spritePath = "TexTure/startScene/huaban/huaban_";
        // Loads frames 1 to 99 (huaban_0001 to huaban_0099), giving 99 entries. A frame that
        // cannot be loaded is stored as null.
        for (int i = 1; i < 100; i++)
        {
            Sprite sp = Resources.Load(spritePath + i.ToString("D4"), typeof(Sprite)) as Sprite;
            sprites.Add(sp);
        }
    }
    /// <summary>
    /// 异步加载场景
    /// </summary>
    private void LoadScene()
    {
        asyn = SceneManager.LoadSceneAsync("scene_main");
        // While activation is blocked, the load stops at progress 0.9 until allowSceneActivation
        // is set to true.
        asyn.allowSceneActivation = false;//阻止进入下一场景设定
        ON_OFF = true;//设置循环标记
        Debug.Log(sprites.Count);
        StartCoroutine("Progress");
    }
    /// <summary>
    /// 进度条（协同程序）
    /// </summary>
    /// <returns></returns>
    IEnumerator Progress()
    {
        float allProgress = 100;//总进度
        float tickCount = 0;//增加量
        float loadProgress = 0;//场景加载进度
        float timedProgress = 0;//场景增加进度
        float shownProgress = 0;//赋值
        while (ON_OFF)
        {
            tickCount += 1f;//增加进度
            // Dividing by 0.9 maps the 0.9 ceiling to 1.
            loadProgress = asyn.progress / 0.9f;//获取加载进度并进行处理，0.9为一
            timedProgress = tickCount / allProgress;//计算当前进度
            // The bar shows the smaller of real progress and a timed ramp. The ramp adds 1/100
            // every 0.04 s, so the bar takes at least about 4 seconds to fill.
            if(loadProgress < timedProgress)
            {
                shownProgress = loadProgress;
            }
            else
            {
                shownProgress = timedProgress;
            }
            slider.fillAmount = shownProgress;//填充图颜色
            // Example: progress 0.5 gives Round(57.5) = 58. The index is clamped to 0..98, so the
            // last frame is reached at about 0.85 progress.
            int index =(int)Mathf.Round(shownProgress*117-1);//火焰图片下标
            if (index < 0)
                index = 0;
            else if (index > sprites.Count-1)
                index = sprites.Count-1;
            FX.sprite = sprites[index];//设置图片
            if (slider.fillAmount == 1)//判断加载进度
            {
                asyn.allowSceneActivation = true;//加载完成，转入场景
            }
            // The flame turns twice while the bar fills.
            flowRect.rotation = Quaternion.Euler(0, 0, (shownProgress*360)*2);//火焰旋转动画

            yield return new WaitForSeconds(0.04f);
        }
    }
    private void OnDestroy()
    {
        ON_OFF = false;//设置关闭循环
        StopCoroutine("Progress");
    }

    // Update is called once per frame
    void Update () {
		
	}
}
