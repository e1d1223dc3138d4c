/*
 * Finds the talent button's Image, under Button in the new fantasy world scene or Box/Button
 * otherwise, and on Start tweens its fill amount to 1 over 0.3 seconds with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TalentScripts : MonoBehaviour
{
    private GameObject buttonObj;
    private RectTransform buttonRect;
    private Image image;

    private void Awake()
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            buttonObj = transform.Find("Button").gameObject;
        }
        else
        {
            buttonObj = transform.Find("Box/Button").gameObject;
        }
        this.buttonRect = buttonObj.GetComponent<RectTransform>();
        this.image = buttonObj.GetComponent<Image>();
    }

    private void Start()
    {
        image.DOFillAmount(1, 0.3f);
    }
}
