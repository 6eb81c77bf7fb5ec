/*
 * Feeds the scroll controller a list of the integers 0 through 99 once at start, as sample data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DemoController : MonoBehaviour
{
    [SerializeField]
    private ScrollLoopController scroll;

    void Start()
    {
        List<int> arr = new List<int>();
        for (int i = 0; i < 100; i++)
        {
            arr.Add(i);
        }
        scroll.initWithData(arr);
    }

    void Update()
    {
       
       
    }
}
