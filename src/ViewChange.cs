/*
 * Positions named child transforms from JSON point files chosen by level, either instantly or with
 * a 1.5-second DOTween move. SetPointToLevel loads the file, parses each entry's string
 * coordinates into pointDic, then moves the child whose path matches each key. InitView places
 * points without animation and ChangeToLevel animates them. Update also binds keypad keys 1 to 3
 * to levels 4, 5 and 12.
 */
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

/// <summary>
/// 视角切换
/// </summary>
public class ViewChange : MonoBehaviour {
    public static ViewChange Instance;//单例
    // 用来存储加载的Json数据
    private Dictionary<string, MyV3> pointMyV3Dic = new Dictionary<string, MyV3>();
    private Dictionary<string, Vector3> pointDic = new Dictionary<string, Vector3> ();//动画坐标集合
    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Keypad1))
        {
            SetPointToLevel(4,true);
        }
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            SetPointToLevel(5, true);
        }
        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            SetPointToLevel(12, true);
        }
    }
    /// <summary>
    /// 暂时只做为初始化场景，切换没有
    /// </summary>
    public void InitView(int level)
    {
        SetPointToLevel(level,false);
    }
    /// <summary>
    /// 切换长级切换效果
    /// </summary>
    /// <param name="level"></param>
    public void ChangeToLevel(int level)
    {
        SetPointToLevel(level, true);
    }
    /// <summary>
    /// 设置动画节点
    /// </summary>
    /// <param name="level"></param>
    public void SetPointToLevel(int level,bool isTween)
    {
        string path = string.Empty;
        // Levels below 5 use the level1 file, levels 5 to 11 use level2, and levels 12 and up use
        // level3.
        if (level < 5)
        {
            path += "pointData/level1_point";
        }
        else if (5 <= level && level < 12)
        {
            path += "pointData/level2_point";
        }
        else if (12 <= level)
        {
            path += "pointData/level3_point";
        }
        else
        {
            Debug.LogError("等级错误");
        }
        TextAsset ts = Resources.Load<TextAsset>(path);
        pointMyV3Dic = JsonMapper.ToObject<Dictionary<string, MyV3>>(ts.text);
        foreach (var key in pointMyV3Dic.Keys)
        {
            
            MyV3 v3 = pointMyV3Dic[key];
            Vector3 point = new Vector3();
            // Coordinates are stored as strings and parsed with the invariant culture, so a dot is
            // the decimal separator whatever the device locale.
            point.x = float.Parse(v3.x, CultureInfo.InvariantCulture);
            point.y = float.Parse(v3.y, CultureInfo.InvariantCulture);
            point.z = float.Parse(v3.z, CultureInfo.InvariantCulture);
            // pointDic keeps keys from files loaded earlier; a key in the new file overwrites its
            // position, and older keys are moved again to their stored positions.
            pointDic[key] = point;
        }
        foreach (string key in pointDic.Keys)
        {

            // Each key is used as a path under this object for Transform.Find.
            Transform tr = this.transform.Find(key);
            if (isTween)
            {
                tr.DOLocalMove(pointDic[key], 1.5f);
            }
            else
            {
                tr.localPosition=pointDic[key];
            }
        }
    }
}
/// <summary>
/// 动画节点信息
/// </summary>
public class MyV3
{   
    public string x;
    public string y;
    public string z;
    public MyV3(string _x, string _y, string _z)
    {
        x = _x;
        y = _y;
        z = _z;
    }
    public MyV3()
    { }

}
