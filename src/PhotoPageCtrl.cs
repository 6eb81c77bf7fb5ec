/*
 * Shows the animal gallery. OnEnable switches each listed image between its normal sprite and its
 * silhouette by comparing the image's position with Data.endLevel, loading each sprite from
 * Resources by the current sprite's name. InitUI builds 30 numbered entries from the prefab and
 * spreads them six per parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhotoPageCtrl : MonoBehaviour
{
    private ScrollRect rect;

    public Transform father1;
    public Transform father2;
    public Transform father3;
    public Transform father4;
    public Transform father5;
    public List<Image> Images = new List<Image>();

    public GameObject prefab;
    public Transform content;
    public Button Close;
    private int index;
    public List<Toggle> toggles;
    // Start is called before the first frame update
    void Start()
    {
        Close.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            BlackCtrl.Instance.SetFalse();
            SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
        });
    }
    public void InitUI()
    {
        index = 0;
        // i runs from 1 to 30: 1 to 6 go under father1, 7 to 12 under father2, 13 to 18 under
        // father3, 19 to 24 under father4 and 25 to 30 under father5. Each entry is labelled with
        // its number and shown with Game.Instance.GetAnimalSpr(i).
        for (int i = 1; i < 31; i++)
        {
            Transform father = null;
            if(i<=6)
            {
                father = father1;
            }
            else if(i<=12)
            {
                father = father2;
            }
            else if(i>=13&&i<=18)
            {
                father = father3;
            }
            else if(i>=19&&i<=24)
            {
                father = father4;
            }
            else if(i>=25)
            {
                father = father5;
            }
            GameObject node = Instantiate(prefab, father);
            node.transform.Find("Text").GetComponent<Text>().text = i.ToString();
            node.transform.Find("Image").GetComponent<Image>().sprite = Game.Instance.GetAnimalSpr(i);
        }
    }
    private void OnEnable()
    {
        for (int i = 0; i < Images.Count; i++)
        {
            // Image i (zero-based) counts as unlocked once endLevel reaches i+1; for example,
            // endLevel 3 shows images 0 to 2 in colour and the rest as silhouettes. The switch
            // needs both folders to hold a sprite of the same name, because the next lookup reuses
            // the name just loaded.
            if (Data.endLevel >= (i+1))
            {
                Images[i].sprite = Resources.Load("TexTure/Animal/" + Images[i].sprite.name, typeof(Sprite)) as Sprite;

            }
            else
            {
                Images[i].sprite = Resources.Load("TexTure/jianying/" + Images[i].sprite.name, typeof(Sprite)) as Sprite;
            }
        }
        
    }
}
