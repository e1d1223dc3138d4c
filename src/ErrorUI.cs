using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The error dialog. Its button quits when the error asks for it, else closes; after the empty
/// event library error it also drops the run's page and loads the library again.
/// </summary>
public class ErrorUI : MonoBehaviour
{
    private Text _title;
    private Text _content;
    private bool _isQuit;

    private void Awake()
    {
        _title = transform.Find("Bg/Title").GetComponent<Text>();
        _content = transform.Find("Bg/Content").GetComponent<Text>();
        transform.Find("Bg/Button").GetComponent<Button>().onClick.AddListener(OnButton);
    }

    public void SetValue(string title, string content, bool isQuit)
    {
        _title.text = title;
        _content.text = content;
        _isQuit = isQuit;
    }

    private void OnButton()
    {
        if (_isQuit)
        {
            Application.Quit();
            return;
        }
        GameMgr.Instance.CloseErrorUI();
        if (GameMgr.Instance.IsResart == 1)
        {
            Destroy(GameMgr.Instance.PlayingObj);
            GameMgr.Instance._gameStates = Utility.GameStates.Loading;
        }
    }
}
