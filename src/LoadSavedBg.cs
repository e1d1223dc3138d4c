/*
 * Dialog that either restarts a run or continues a saved one. Start calls Init, which finds the
 * two buttons and wires them. Restart clears the playing save, then either sets up the fantasy
 * world and enters the Talent state or opens the sibling world chooser. Continue loads
 * PlayingData, picks world data by WORLDID, starts ThreadAgl and opens the attribute page. Both
 * hide the dialog, as does a click on its backdrop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadSavedBg : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
    private Button _restart;

    private Button _continue;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        _restart = base.transform.Find("Content/Ctr/Restart").GetComponent<Button>();
        _continue = base.transform.Find("Content/Ctr/Continue").GetComponent<Button>();
        _restart.onClick.AddListener(delegate
        {
            ReStartGame();
        });
        _continue.onClick.AddListener(delegate
        {
            ContinueGame();
        });
    }

    private void ReStartGame()
    {
        // Saving an empty string overwrites the in-progress save before the new run is set up.
        LocalDataMgr.Instance.SavePlayingSaveData("");
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.WHICHWORLD = Utility.WorldType.FantasyWorld;
            // Fantasy restart uses the magic talent resource and world data and the first entry of
            // worldId.
            GameMgr.Instance.GetRes = GameMgr.Instance.GetMagicRes;
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.MagicWorldData;
            GameMgr.Instance.WORLDID = GameMgr.Instance.worldId[0];
            GameMgr.Instance._gameStates = Utility.GameStates.Talent;
            // The talent list is built from GetRes only when it is empty; a list already built is
            // reused.
            if (TalentList.talentList.Count <= 0)
            {
                ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
            }
            GameMgr.Instance._gameStates = Utility.GameStates.Talent;
        }
        else
        {
            // Other scenes go to the world chooser, a sibling under the same parent.
            base.transform.parent.Find("ChoseWorldBg").gameObject.SetActive(value: true);
        }
        base.transform.gameObject.SetActive(value: false);
    }

    private void ContinueGame()
    {
        PlayingData playingData = LocalDataMgr.Instance.LoadPlayingSaveData();
        GameMgr.Instance.WorldIndex = playingData.worldIndex;
        GameMgr.Instance.WORLDID = playingData.worldId;
        // A WORLDID that matches neither case leaves WORLDPLAYDATA as it was.
        switch (GameMgr.Instance.WORLDID)
        {
        case Utility.MAGICWORLD:
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.MagicWorldData;
            break;
        case Utility.XIUXIANWORLD:
            GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.XiuxianWorldDara;
            break;
        }
        // Runs after WORLDPLAYDATA is set, since it is passed that data.
        ThreadAgl.StartThrAgl(GameMgr.Instance.WORLDPLAYDATA);
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            // The attribute page is two levels up; the fantasy scene uses PropertyPage_F instead
            // of PropertyPage.
            base.transform.parent.parent.Find("PropertyPage_F").GetComponent<AttributeUI>().GoToNextPage(false);
        }
        else
        {
            base.transform.parent.parent.Find("PropertyPage").GetComponent<AttributeUI>().GoToNextPage(false);
        }
        base.transform.gameObject.SetActive(value: false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a click whose entered object is named LoadSavedBg closes the dialog, so clicks on
        // child content and buttons do not.
        if (eventData.pointerEnter.transform.gameObject.name == "LoadSavedBg")
        {
            base.transform.gameObject.SetActive(value: false);
        }
    }
}
