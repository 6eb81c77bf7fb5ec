/*
 * Pages a horizontal strip of five screens. A drag longer than 100 pixels moves the page counter
 * one step, kept within 0 to 4, and turns the matching toggle on. The Toggle1 to Toggle5 methods
 * set index and count and tween the content to that page's x offset. UIChange reads only index, so
 * the strip moves to whichever page the last ToggleN call chose.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnMouse : MonoBehaviour,IEndDragHandler,IBeginDragHandler

{
    public Transform content;
    private Vector3 startV3;
    public List<Toggle> toggles = new List<Toggle>();
    /// <summary>
    /// count is the zero-based page that the drag logic tracks, and index is the one-based page
    /// that UIChange shows.
    /// </summary>
    int count = 0;
    private int index = 1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("<<<<<<<<<<>>>>>>>>>>>");
        startV3 = Input.mousePosition;
    }
    public void OnEndDrag(PointerEventData data)
    {
        Vector3 endV3 = Input.mousePosition;
        // This is the horizontal distance in screen pixels from drag start to drag end. A negative
        // value means the pointer moved left, which goes to the next page.
        float x = endV3.x - startV3.x;
        if(Mathf.Abs(x)>100)
        {
            if (x< 0)
            {
                Debug.Log("+++++++++++++++++++");
                // count stays within 0 to 4, one for each page.
                if(count<4)
                {
                    count++;
                }
            }
            else
            {
                Debug.Log("-----------------");
                if (count > 0)
                {
                    count--;
                }
            }
        }
        else
        {
            // A drag of 100 pixels or less leaves count alone and snaps the content back to the
            // current page.
            UIChange();
        }
        if (count >= 0 && count < toggles.Count)
        {
            toggles[count].isOn = true;
        }
        else
        {
            UIChange();
        }
        UIChange();
    }
    /// <summary>
    /// Each page is 1080 units wide, so page n sits at x = -(n-1)*1080; for example, page 3 gives
    /// -2160. The tween takes 0.2 seconds, and any other index value does nothing.
    /// </summary>
    private void UIChange()
    {      
        switch (index)
        {
            case 1:
                content.DOLocalMove(new Vector3(0, 0, 0), 0.2f); 
                break;
            case 2:
                content.DOLocalMove(new Vector3(-1080, 0, 0), 0.2f);
                break;
            case 3:
                content.DOLocalMove(new Vector3(-2160, 0, 0), 0.2f);
                break;
            case 4:
                content.DOLocalMove(new Vector3(-3240, 0, 0), 0.2f);
                break;
            case 5:
                content.DOLocalMove(new Vector3(-4320, 0, 0), 0.2f);
                break;
          
            default:
                break;
        }
    }
    public void Toggle1()
    {
        // index changes only when this toggle is on, but count and the tween are set either way.
        if(toggles[0].isOn)
        {
            index = 1;
        }
        count = 0;
        UIChange();
    }
    public void Toggle2()
    {
        if (toggles[1].isOn)
        {
            index = 2;
        }
        count = 1;
        UIChange();
    }
    public void Toggle3()
    {
        if (toggles[2].isOn)
        {
            index = 3;
        }
        count = 2;
        UIChange();
    }
    public void Toggle4()
    {
        if (toggles[3].isOn)
        {
            index = 4;
        }
        count = 3;
        UIChange();
    }
    public void Toggle5()
    {
        if (toggles[4].isOn)
        {
            index = 5;
        }
        count = 4;
        UIChange();
    }
}
