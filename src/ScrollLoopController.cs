using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 列表: one cell a data item, cells reused between calls, 240 units a row from the top.
/// </summary>
public class ScrollLoopController : MonoBehaviour
{
    public GameObject cellPrefab;
    public Transform content;
    private List<ScrollCell> cells = new List<ScrollCell>();

    public void initWithData(IList datas)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            if (i >= cells.Count)
            {
                cells.Add(Instantiate(cellPrefab, content).GetComponent<ScrollCell>());
            }
            ScrollCell cell = cells[i];
            cell.transform.localPosition = new Vector3(0, -240 * i, 0);
            cell.gameObject.SetActive(true);
            cell.init(this, datas[i], i);
            cell.DataObject = datas[i];
        }
        // 多余的隐藏
        for (int i = datas.Count; i < cells.Count; i++)
        {
            cells[i].gameObject.SetActive(false);
        }
    }
}
