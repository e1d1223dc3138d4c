using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world choice of a new run: its button picks the world and opens the talent page.
/// </summary>
public class ChoseWorldBg : MonoBehaviour
{
    private void Awake()
    {
        transform.Find("ChoseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameMgr.Instance.ChangeWorld();
            gameObject.SetActive(false);
            GameMgr.Instance._gameStates = Utility.GameStates.Talent;
        });
    }
}
