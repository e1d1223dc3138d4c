/*
 * Drives one talent entry in a selection list: a creator fills its rarity, label, flags,
 * TalentData and lock limit through the properties, Start finds its child objects, whose layout
 * differs between the new fantasy world scene and the other scene, and Update repaints it every
 * frame from those flags. Clicks toggle membership in the shared TalentList.tempList, capped at
 * three entries, and outside the new scene also in TalentList.lockedTalentList. Because both lists
 * are static, each entry's click handling depends on how many other entries are already selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIEffects;

public class TalentObjData : MonoBehaviour
{
    private int Rarity;
    private string Lable;
    private int Id;
    private bool IsOn;
    /// <summary>
    /// When false, the entry is shown but cannot be pressed; Update disables its button every
    /// frame.
    /// </summary>
    private bool IsClcik;
    private bool IsLock;
    private TalentData TalentData;
    /// <summary>
    /// Upper bound on locked selections, compared against lockedTalentList's count when this entry
    /// is chosen.
    /// </summary>
    private int LockTalentNum;

    /// <summary>
    /// _box and _locked are found only outside the new fantasy world scene and stay null inside it.
    /// </summary>
    private GameObject _box;

    private GameObject _locked;
    private GameObject _bg;
    private GameObject _text;

    //颜色
    private Color newColor;

    //获取更新数据
    public int _rarity { set { Rarity = value; } get { return Rarity; } }

    public string _lable { set { Lable = value; } get { return Lable; } }

    public int _id { set { Id = value; } get { return Id; } }

    public bool _isOn { set { IsOn = value; } get { return IsOn; } }

    public bool _isClick { set { IsClcik = value; } get { return IsClcik; } }

    public bool _isLock { set { IsLock = value; } get { return IsLock; } }

    public TalentData _talentData { set { this.TalentData = value; } get { return this.TalentData; } }

    public int _lockTalentNum { set { this.LockTalentNum = value; } get { return this.LockTalentNum; } }

    /// <summary>
    /// Unity runs Start before the first Update, so the child references Update uses are found by
    /// then.
    /// </summary>
    private void Start()
    {
        FindObj();
    }

    /// <summary>
    /// Repaints from scratch every frame without checking for change, so a flag set from outside
    /// shows on the next frame.
    /// </summary>
    private void Update()
    {
        // Three states: not clickable, clickable and selected, clickable and unselected.
        if (!IsClcik)
        {
            if (GameMgr.Instance.IsNewFantasyWorldScene())
            {
                // Disables whichever button FindObj attached the click listener to in this scene.
                _bg.GetComponent<Button>().interactable = false;
            }
            else
            {
                _box.GetComponent<Button>().interactable = false;
            }
            SetLableData(_rarity);
        }
        else if (_isOn)
        {
            // A locked selection shows the IsLocked overlay with the label; an unlocked one swaps
            // the background to TalentIcon[4].
            if (_isLock)
            {
                _locked.SetActive(true);
                _locked.transform.Find("Text").GetComponent<Text>().text = _lable;
            }
            else
            {
                _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[4];
            }
            _bg.GetComponent<Image>().SetNativeSize();

            if (GameMgr.Instance.IsNewFantasyWorldScene())
            {
                ColorUtility.TryParseHtmlString("#332000", out Color colorNew);
                _text.GetComponent<Text>().color = colorNew;
            }
            else
            {
                ColorUtility.TryParseHtmlString("#ffffff", out Color colorNew);
                _text.GetComponent<Text>().color = colorNew;
            }
        }
        else
        {
            // Guarded because _locked exists only outside the new scene.
            if (!GameMgr.Instance.IsNewFantasyWorldScene())
                _locked.SetActive(false);

            // Black lasts only for rarities outside 0 to 3, because SetLableData overwrites the
            // colour for those.
            _text.GetComponent<Text>().color = Color.black;
            SetLableData(_rarity);
        }
    }

    //寻找对应物体
    private void FindObj()
    {
        // The new scene has Button directly under this object, while the other scene wraps it in
        // Box beside an IsLocked overlay, and the listener goes on Button or Box to match.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            _bg = transform.Find("Button").gameObject;
            _text = transform.Find("Button/Text").gameObject;
            transform.Find("Button").GetComponent<Button>().onClick.AddListener(IsClicked);
        }
        else
        {
            _box = transform.Find("Box").gameObject;
            _bg = transform.Find("Box/Button").gameObject;
            _locked = transform.Find("Box/IsLocked").gameObject;
            _text = transform.Find("Box/Button/Text").gameObject;
            transform.Find("Box").GetComponent<Button>().onClick.AddListener(IsClicked);
        }
    }

    /// <summary>
    /// Plays the click sound first and stops it again when the click is refused.
    /// </summary>
    private void IsClicked()
    {
        GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();

        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            // At the cap of three, an unselected entry is refused and the tips panel opens, while
            // a selected one is still deselected; with three chosen, clicking one of them leaves
            // two.
            if (TalentList.tempList.Count >= 3)
            {
                if (!_isOn)
                {
                    GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Stop();
                    GameMgr.Instance.OpenTalentTips();
                }
                else
                {
                    _isOn = false;
                    TalentList.tempList.Remove(this);
                }
            }
            else
            {
                // Below the cap the click simply toggles selection and keeps tempList in step.
                _isOn = !_isOn;
                if (_isOn)
                {
                    TalentList.tempList.Add(this);
                }
                else
                {
                    TalentList.tempList.Remove(this);
                }
            }
        }
        else
        {
            if (TalentList.tempList.Count >= 3)
            {
                if (!_isOn)
                {
                    GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Stop();
                    GameMgr.Instance.OpenTalentTips();
                }
                else
                {
                    // Deselecting also clears the lock and drops this talent from
                    // lockedTalentList, freeing its lock slot.
                    _isOn = false;
                    _isLock = false;
                    TalentList.tempList.Remove(this);
                    TalentList.lockedTalentList.Remove(_talentData);
                }
            }
            else
            {
                _isOn = !_isOn;
                if (_isOn)
                {
                    // The first _lockTalentNum selections become locked: with a limit of 1, the
                    // first pick is locked and the second is not, and deselecting the first lets
                    // the next pick take the lock.
                    if (TalentList.lockedTalentList.Count < _lockTalentNum)
                    {
                        _isLock = true;
                        TalentList.lockedTalentList.Add(_talentData);
                    }
                    else
                    {
                        _isLock = false;
                        TalentList.lockedTalentList.Remove(_talentData);
                    }
                    TalentList.tempList.Add(this);
                }
                else
                {
                    _isLock = false;
                    TalentList.lockedTalentList.Remove(_talentData);
                    TalentList.tempList.Remove(this);
                }
            }
        }
    }

    //设置稀有度数据
    private void SetLableData(int rarity)
    {
        // For rarity 0 to 3 sets the background to TalentIcon[rarity], the label text and a text
        // colour; rarities 0 and 1 turn the Animator off, while 2 and 3 enable UIShiny and play
        // TalentAnim. Any other value changes nothing.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            switch (rarity)
            {
                case 0:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[0];
                    // Only this scene's branch resizes the background to the sprite's native size.
                    _bg.GetComponent<Image>().SetNativeSize();
                    ColorUtility.TryParseHtmlString("#e0dacd", out Color newColor1);
                    _text.GetComponent<Text>().color = newColor1;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                case 1:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[1];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _bg.GetComponent<Animator>().enabled = false;
                    ColorUtility.TryParseHtmlString("#e0cfbb", out Color newColor2);
                    _text.GetComponent<Text>().color = newColor2;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#e1c4de", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[2];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                case 3:
                    ColorUtility.TryParseHtmlString("#f5cdb0", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[3];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                default: break;
            }
        }
        else
        {
            // Same rarity mapping as above, with other text colours and without resizing the
            // background.
            switch (rarity)
            {
                case 0:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[0];
                    ColorUtility.TryParseHtmlString("#282626", out Color newColor1);
                    _text.GetComponent<Text>().color = newColor1;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                case 1:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[1];
                    _bg.GetComponent<Animator>().enabled = false;
                    ColorUtility.TryParseHtmlString("#282626", out Color newColor2);
                    _text.GetComponent<Text>().color = newColor2;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#f2f2f2", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[2];
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                case 3:
                    ColorUtility.TryParseHtmlString("#f2f2f2", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[3];
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                default: break;
            }
        }
    }
}
