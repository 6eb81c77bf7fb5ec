/*
 * Shows the store page. Each time it is enabled, it loads the animal list if the list is empty,
 * fills the scroll list with it and tweens the content toward the player's level. Close hides it
 * and the dim layer.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StorePageCtrl : MonoBehaviour
{
    public Transform content;
    private Button closeBtn;
    // Start is called before the first frame update
    void Start()
    {
        closeBtn = transform.Find("Button").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }
    private void OnEnable()
    {
        if (Data.animalList.Count < 1)
        {
            Data.GetAnimalData();
        }
        GetComponentInChildren<ScrollLoopController>().initWithData(Data.animalList);
        // Each row counts as 240 units tall. For example, endLevel 10 moves the content up by 480,
        // while endLevel 8 gives 0 and lower levels give a negative offset.
        float Y = (Data.endLevel- 8) * 240;
        content.DOLocalMove(new Vector3(0, Y, 0), 0.2f);
    }
    void OnClickCloseBtn()
    {
        gameObject.SetActive(false);
        BlackCtrl.Instance.SetFalse();
        SoundCtrl.Instance.PlayAudio("1", "oncClickBtn");
    }
}
