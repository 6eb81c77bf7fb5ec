/*
 * Plays a short frame-by-frame animation on this object's Image. StartTx picks a sprite list by
 * type name, copies it into a working list, places the object below the given point and starts a
 * coroutine. The coroutine shows one sprite every 0.1 seconds and hides the object after the last
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class FXCtrl : MonoBehaviour {
    public  List<Sprite> boxList = new List<Sprite>();
    public  List<Sprite> grassList = new List<Sprite>();
    public  List<Sprite> stoneFxList = new List<Sprite>();
    public  List<Sprite> succeedList = new List<Sprite>();
    Image img;
    List<Sprite> list = new List<Sprite>();
    Vector3 v3;
    void Start()
    {
        img = transform.GetComponent<Image>();
    }
    public void StartTx(string type,Vector3 _v3)
    {
        // Start only runs once the object is active, so StartTx may run first and must find the
        // Image itself.
        if (img == null)
        {
            img = transform.GetComponent<Image>();
        }
        gameObject.SetActive(true);
        // An unmatched type leaves the working list as it was, so the previous effect plays again.
        switch(type)
        {
            case "boxList":
                CopyList(boxList);
                break;
            case "grassList":
                CopyList(grassList);
                break;
            case "stonList":
                CopyList(stoneFxList);
                break;
            case "succeedList":
                CopyList(succeedList);
                break;
        }

        // A point at (100,200,0) puts the effect at (100,170,0); "succeedList" uses (85,160,0)
        // instead.
        transform.position = _v3-new Vector3(0,30,0);
        if(type=="succeedList")
        {
            transform.position = _v3 - new Vector3(15, 40, 0);
        }
        gameObject.SetActive(true);
        StartCoroutine("Animation");
    }
    void CopyList(List<Sprite> _list)
    {
        list.Clear();
        for(int i=0;i<_list.Count;i++)
        {
            list.Add(_list[i]);
        }
    }
    IEnumerator Animation()
    {
        for(int i=0;i< list.Count;i++)
        {
            img.sprite = list[i];
            yield return new WaitForSeconds(0.1f);
        }
        // With an empty list the object is hidden at once.
        gameObject.SetActive(false);
    }
    void Update()
    {

    }
}
