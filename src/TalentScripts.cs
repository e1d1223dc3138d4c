using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Fills the card button image to full over 0.3 seconds when the card is shown.
/// </summary>
public class TalentScripts : MonoBehaviour
{
    private GameObject Obj;
    private RectTransform ObjRect;
    private Image image;

    private void Awake()
    {
        // Uses the same scene-dependent hierarchy as TalentObjData.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            Obj = transform.Find("Button").gameObject;
        }
        else
        {
            Obj = transform.Find("Box/Button").gameObject;
        }
        this.ObjRect = Obj.GetComponent<RectTransform>();
        this.image = Obj.GetComponent<Image>();
    }

    private void Start()
    {
        // Only has a visible effect if the Image is set to the Filled type.
        image.DOFillAmount(1, 0.3f);
    }
}
