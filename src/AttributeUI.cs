using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The property page: the run's starting attributes, the player's trained ones plus the chosen
/// talents' bonuses, and the button that starts the run.
/// </summary>
public class AttributeUI : MonoBehaviour
{
    /// <summary>
    /// The run's page, made under PlayingPage for every run.
    /// </summary>
    public GameObject playingPrefab;

    private int[] _attributes = new int[8];

    private void Awake()
    {
        transform.Find("StartBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            GoToNextPage(true);
        });
    }

    private void OnEnable()
    {
        PlayerSaveData player = GameMgr.Instance.playerSaveData;
        _attributes = new int[] { player.powerAtt, player.wisdomAtt, player.physiqueAtt, player.familyAtt, 0, 0, 0, 0 };
        foreach (TalentObjData talent in TalentList.tempList)
        {
            TalentData data = talent._talentData;
            _attributes[0] += data.str;
            _attributes[1] += data.wit;
            _attributes[2] += data.msg;
            _attributes[3] += data.fam;
            _attributes[4] += data.phy;
            _attributes[5] += data.lick;
            _attributes[6] += data.agi;
            _attributes[7] += data.charm;
        }
        string[] names = { "str", "wit", "physique", "fam", "phy", "lick", "agi", "charm" };
        for (int i = 0; i < names.Length; i++)
        {
            transform.Find("Attributes/" + names[i] + "/Num").GetComponent<Text>().text = _attributes[i].ToString();
        }
    }

    /// <summary>
    /// A new run sets the player and the world and loads the world's events; a continued run has
    /// them from its save. Both make the run's page and start playing.
    /// </summary>
    public void GoToNextPage(bool newRun)
    {
        if (newRun)
        {
            PlayerMod.talentId = new System.Collections.Generic.List<int>();
            foreach (TalentObjData talent in TalentList.tempList)
            {
                PlayerMod.talentId.Add(talent._id);
            }
            PlayerMod.atYear = 0;
            PlayerMod.str = _attributes[0];
            PlayerMod.wit = _attributes[1];
            PlayerMod.physique = _attributes[2];
            PlayerMod.fam = _attributes[3];
            PlayerMod.phy = _attributes[4];
            PlayerMod.lick = _attributes[5];
            PlayerMod.agi = _attributes[6];
            PlayerMod.charm = _attributes[7];

            int index = GameMgr.Instance.worldId.IndexOf(GameMgr.Instance.WORLDID);
            GameMgr.Instance.WHICHWORLD = index;
            GameMgr.Instance.WORLDPATH = GameMgr.Instance.worldPath[index];
            GameMgr.Instance.WorldIndex = index + 1;
            GameMgr.Instance.LoadNextData();
        }
        Instantiate(playingPrefab, GameMgr.Instance.GamePage[5].transform);
        GameMgr.Instance._gameStates = Utility.GameStates.Playing;
    }
}
