/*
 * Formats amounts as short strings with k, m or b suffixes and about three significant digits.
 */
using UnityEngine;
/// <summary>
/// 数值管理
/// </summary>
public class NumManage {
    public NumManage()
    { }
    public static string NumToStr(float num)
    {
        float unit=0;
        if ( num < 1000)//判断百位
        {
            if (num < 10)
                return num.ToString("f2");
            else  if (num < 100)
                return num.ToString("f1");
            else
                return num.ToString("f0");
        }
        else if (1000 <= num && num < 1000000)//判断k位
        {
             // Example: 12345 gives unit 12.345, which AddUnit prints as 12.3k.
             unit = num / 1000;
            return AddUnit(unit,"k");
        }
        else if (1000000 <= num && num < 1000000000)//判断m位
        {
            unit = num / 1000000;
            return AddUnit(unit, "m");
        }
        else if (1000000000 <= num )//判断b为
        {
            unit = num / 1000000000;
            return AddUnit(unit, "b");
        }
        else
        {
            // Only NaN reaches this branch, since the branches above cover every other float;
            // callers then get null.
            Debug.LogError("输入的数字太大了,NUM:"+num);
            return null;
        }
    }
    /// <summary>
    /// 对转换的数值计算保留有效数字，并增加单位
    /// </summary>
    /// <param name="f"></param>
    /// <param name="unit"></param>
    private static string AddUnit(float f, string unit)
    {
        // Fewer decimals as the value grows: 5.678 prints as 5.68, 56.78 as 56.8, 567.8 as 568.
        if (f < 10)
            return f.ToString("f2") + unit;
        else if (f < 100)
            return f.ToString("f1") + unit;
        else
            return f.ToString("f0") + unit;
    }
}
