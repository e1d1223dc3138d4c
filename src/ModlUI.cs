/*
 * Callers set the title and content values before OpenModal copies them into the dialog's texts
 * and shows it. The close button only hides the dialog, while DestroyModal removes it after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-life dialog: a title and a content text, and a close button.
/// </summary>
public class ModlUI : MonoBehaviour
{
    [HideInInspector]
    public string _titleValue;
    [HideInInspector]
    public string _contentValue;

    private void Awake()
    {
        transform.Find("Bg/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        // Starts hidden, so only OpenModal makes it visible.
        gameObject.SetActive(false);
    }

    public void OpenModal()
    {
        transform.Find("Bg/Title").GetComponent<Text>().text = _titleValue;
        transform.Find("Bg/Content").GetComponent<Text>().text = _contentValue;
        gameObject.SetActive(true);
    }

    public void DestroyModal(int seconds)
    {
        Destroy(gameObject, seconds);
    }
}
