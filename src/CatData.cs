using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 动物: its level, the gold it pays every 3 seconds while shown, and dragging.
/// </summary>
public class CatData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int number;//等级
    public float goldNum;//每次产金

    public void InitGoldNum()
    {
        goldNum = Data.GetGoldForLevel(number);
    }
    private void OnEnable()
    {
        InitGoldNum();
        // Started by name so that StopCreat can stop it; hiding the animal stops it too.
        StartCoroutine("Creat");
    }
    IEnumerator Creat()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            InitGoldNum();
            Data.GoldCalculate(goldNum);
            TopCtrl.Instance.RefreshGold();
        }
    }
    public void StopCreat()
    {
        StopCoroutine("Creat");
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        Game.Instance.OnPointerDown(transform);
        Game.Instance.DetectionMessage(number, transform);
    }
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        Game.Instance.RecoverColor();
        Game.Instance.OnPointerUp(transform, transform.parent, Input.mousePosition);
    }
}
