/*
 * Shows Game's gold rate on the attached Text through a coroutine that waits one second, updates
 * the text, then waits five more. Updates therefore come every six seconds until the object is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 每分钟获取金币
/// </summary>
public class GoldSpeed : MonoBehaviour {
    private bool on_off;
    private Text text;
    // Use this for initialization
    void Start () {
        on_off = true;
        text = transform.GetComponent<Text>();
        StartCoroutine("SpeedCount");
    }


    IEnumerator SpeedCount()
    {
        while (on_off)
        {
            yield return new WaitForSeconds(1);
            float count = Game.Instance.GetGoldSpeed();
            text.text = NumManage.NumToStr(count);
            yield return new WaitForSeconds(5);
        }
    }
    private void OnDestroy()
    {
        on_off = false;
        StopCoroutine("SpeedCount");
    }
    // Update is called once per frame
    void Update () {
		
	}
}
