/*
 * Receives UI drop events for its object and caches that object's Image each time it is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class DropTool : MonoBehaviour,IDropHandler
{
    UnityEngine.UI.Image image;

    private void OnEnable()
    {
        image = GetComponent<UnityEngine.UI.Image>();
    }

    public void OnDrop(PointerEventData eventData)
    {
    }
}
