/*
 * A UI Text subclass whose only addition is a public string ID field.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdaptiveText : Text {
    //用于自适应文本设置
    public string ID;
}
