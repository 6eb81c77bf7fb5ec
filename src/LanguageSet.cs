/*
 * Holds an inspector-assigned list of Text components; its Start and Update are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSet : MonoBehaviour
{
    public List<Text> textList = new List<Text>();

	void Start ()
    {
        
    }
	
	void Update ()
    {
		
	}
}
