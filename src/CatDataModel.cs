using System;
using System.Collections.Generic;

/// <summary>
/// 存档数据; LitJson maps the public fields, so their names are the save's keys.
/// </summary>
public class CatDataModel
{
    public int speed;//每秒产金
    public DateTime time;//存档时间
    public long Gold;
    public int Exper;
    public int Level;
    public int endLevel;//最高动物等级
    public Dictionary<string, int> catDic;//格子名 -> 动物等级
    public List<string> pointList;//扩出来的格子tag
    public Dictionary<string, string> IdAndPrice;
    public Dictionary<string, string> boxList;//格子名 -> 箱子图片名
    public Dictionary<string, int> ChengJiu;
}
