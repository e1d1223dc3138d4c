using System.Collections;
using UnityEngine;

/// <summary>
/// The advice page shown at start; after a short pause loading begins.
/// </summary>
public class AdvicePage : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance._gameStates = Utility.GameStates.Loading;
    }
}
