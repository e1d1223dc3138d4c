/*
 * Lets a gift item in a scrolling list be either scrolled or dragged onto a target. A press starts
 * a timer that Update advances. When a drag begins, OnBeginDrag either leaves the gesture to the
 * parent ScrollRect or creates a copy of the item that follows the pointer. Dropping that copy on
 * GiftTarget plays an effect, shows a floating experience label and calls EatItemAddExp. The fixed
 * parent chains depend on the exact UI hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class DragTool : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerUpHandler,IPointerDownHandler
{
    UnityEngine.UI.Image image;
    GameObject dragCopy;
    public GameObject itemEffect;
    ScrollRect scrollRect;

    /// <summary>
    /// The largest allowed gap between the two stored press points, in the local units of the
    /// eighth ancestor, for a drag to still pick up the gift.
    /// </summary>
    private float mBorderDis = 0.5f;
    /// <summary>
    /// The minimum hold time in seconds before a drag picks up the gift; a quicker drag scrolls the
    /// list instead.
    /// </summary>
    private float mTotalTime = 0.1f;

    private bool mIsDown = false;
    private float mCurTime = 0;

    private static DragTool Inst;

    public static DragTool Instance
    {
        get
        {
            return Inst;
        }
    }

    public Vector3 mCurPos;
    public Vector3 mPrevPos;

    public bool haveGift;

    public GameObject endPosObj;

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        // The object three levels up must hold the ScrollRect, and the one seven levels up must
        // have a child named EndPos, or these lookups fail.
        scrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();
        endPosObj = transform.parent.parent.parent.parent.parent.parent.parent.transform.Find("EndPos").gameObject;
        haveGift = false;
    }

    private void OnEnable()
    {
        image = transform.Find("GiftIm/Image").GetComponent<Image>();
    }

    private void Update()
    {
        if(mIsDown)
        {
            mCurTime += Time.deltaTime;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mIsDown = false;
        mCurPos = Vector3.zero;
        FriendsShipUIExcept.Instance.GiveGiftTipsObj.transform.Find("Image").GetComponent<Image>().DOFade(0f, 0.3f);

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mCurTime = 0;
        mIsDown = true;
        // Both stored points are in the space of the eighth ancestor's RectTransform; OnDrag
        // converts into that same space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.parent.parent.parent.parent.parent.parent.parent.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out Vector2 localPoint);
        mPrevPos = localPoint;
        mCurPos = localPoint;
        FriendsShipUIExcept.Instance.GiveGiftTipsObj.transform.Find("Image").GetComponent<Image>().DOFade(1f, 0.3f);


    }

    IEnumerator TipsCtrl()
    {
        FriendsShipUIExcept.Instance.GiveGiftTipsObj.transform.Find("Image").GetComponent<Image>().DOFade(1f, 0.3f);
        yield return new WaitForSeconds(1.5f);
        FriendsShipUIExcept.Instance.GiveGiftTipsObj.transform.Find("Image").GetComponent<Image>().DOFade(0f, 0.3f);

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The scroll view gets the begin event in every case, but later drag and end events reach
        // it only when no copy was made.
        scrollRect.OnBeginDrag(eventData);

        if(image.sprite == null)
        {
            haveGift = false;
            return;
        }

        // For example, a drag that begins 0.05 s after the press leaves mCurTime below 0.1, so the
        // list scrolls.
        if (mCurTime < mTotalTime)
        {
            haveGift = false;
            return;
        }
        else if (Vector3.Distance(mPrevPos, mCurPos) > mBorderDis)
        {
            mCurTime = 0;
            haveGift = false;
            return;
        }
       
        mCurTime = 0;
        mIsDown = false;

        haveGift = true;
        dragCopy = Instantiate(eventData.pointerDrag.gameObject);
        // Five levels up is above the ScrollRect, so the copy sits outside its subtree. Zeroing
        // the local position places the copy at that parent's origin until OnDrag moves it.
        dragCopy.transform.SetParent(eventData.pointerDrag.transform.parent.parent.parent.parent.parent);
        dragCopy.GetComponent<DragTool>().enabled = false;
        dragCopy.transform.Find("GiftIm").gameObject.SetActive(false);
        dragCopy.transform.Find("GiftText").gameObject.SetActive(false);

        dragCopy.transform.localPosition = Vector3.zero;
        dragCopy.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        UnityEngine.UI.Image copyImage = dragCopy.AddComponent<UnityEngine.UI.Image>();
        copyImage.sprite = image.sprite;
        copyImage.SetNativeSize();
        // Because raycasts pass through the copy, pointerEnter and pointerCurrentRaycast in
        // OnEndDrag report the object under it rather than the copy.
        copyImage.raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(dragCopy == null)
        {
            scrollRect.OnDrag(eventData);
            haveGift = false;
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.parent.parent.parent.parent.parent.parent.parent.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out Vector2 localPoint);
        dragCopy.transform.localPosition = localPoint;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log(eventData.pointerEnter);
        if (dragCopy == null)
        {
            scrollRect.OnEndDrag(eventData);
            haveGift = false;
            return;
        }
        if(eventData.pointerEnter == null)
        {
            Destroy(dragCopy);
            return;
        }
        if(!eventData.pointerCurrentRaycast.gameObject.name.Equals("GiftTarget"))
        {
            Debug.Log("送的对象不是白洛竹");
            Destroy(dragCopy);
            dragCopy = null;
            return;
        }

        // unExperience must be strictly greater than Price: with a Price of 10, an unExperience of
        // 10 fails and 11 passes.
        if((eventData.pointerEnter).name == "GiftTarget" && FriendsShipUIExcept.Instance.friendsSaveData.friendsList[FriendsShipUIExcept.Instance.whichRole].giftNumber > 0 && FriendsShipUIExcept.Instance.playerSaveData.unExperience > eventData.pointerDrag.GetComponent<ItemCtrl>().Price)
        {
            InstantiItemEff();

            // The coroutine runs up to its first yield right away, so PlayDGAni reads the copy's
            // position before the Destroy below.
            StartCoroutine(PlayDGAni(eventData.pointerDrag.GetComponent<ItemCtrl>().Exp));
        }
        ItemCtrl itemCtrl = eventData.pointerDrag.GetComponent<ItemCtrl>();
        // Runs for every drop that reaches GiftTarget, whether or not the condition above held.
        FriendsShipUIExcept.Instance.EatItemAddExp(itemCtrl.Price, itemCtrl.Exp);
        Destroy(dragCopy);
        dragCopy = null;
    }

    public void InstantiItemEff()
    {
        GameObject effect = Instantiate(itemEffect, dragCopy.transform.position, Quaternion.identity, transform.parent.parent.parent.parent.parent);
        Destroy(effect, 0.6f);
    }

    /// <summary>
    /// The shrink starts at 0.4 s, while the 0.5 s grow tween is still running.
    /// WaitForSecondsRealtime keeps this timing independent of Time.timeScale.
    /// </summary>
    IEnumerator PlayDGAni(int giftExp)
    {
        endPosObj.transform.position = dragCopy.transform.position;
        endPosObj.GetComponent<Image>().transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
        endPosObj.transform.Find("Text").GetComponent<Text>().text = giftExp.ToString();
        yield return new WaitForSecondsRealtime(0.4f);
        endPosObj.GetComponent<Image>().transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f);

    }
}
