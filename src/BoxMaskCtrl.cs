/*
 * Caches the object's Image and raises a flag in Start, then lowers that flag when the object is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxMaskCtrl : MonoBehaviour
{
    public List<Sprite> spriteList;

    Image img;
    bool ON_OFF;
    void Start()
    {
        img = transform.GetComponent<Image>();
        ON_OFF = true;
    }

    private void OnDestroy()
    {
        ON_OFF = false;
    }
    void Update()
    {
        
    }
}
