using DG.Tweening;
using UnityEngine;

/// <summary>
/// 合成曲线: flies from the merged animal to the top bar, then hides.
/// </summary>
public class DrawLine : MonoBehaviour
{
    public void StartMove(Transform trans)
    {
        transform.position = trans.position;
        transform.DOMove(TopCtrl.Instance.transform.position, 0.5f).OnComplete(() => gameObject.SetActive(false));
    }
}
