/*
 * Redeems a typed code with a server and animates the reward. Awake looks up the child widgets,
 * and Start wires the input's end-edit to InputAct and the send button to SendGiftBtn. SendGiftBtn
 * rejects empty, non-matching and already stored codes locally, then posts a signed request. On
 * success it adds the reward to playerSaveData, appends the code to the PlayerPrefs list, saves
 * and calls PlayingAni. PlayingAni spawns the flying props and starts TipsCtrl, which closes the
 * panel once a success tip has shown.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeUI : MonoBehaviour
{
    /// <summary>
    /// Request body for HttpPost; sign is made by UserMd5Post from the same timestamp string that
    /// goes into time.
    /// </summary>
    private class GiftHttpRequesData
    {
        public string sign;

        public string time;

        public string deviceId;

        public string cdk;

        public string type;
    }

    private Button sendGiftBtn;

    private Button closeBtn;

    private InputField inputGiftCode;

    /// <summary>
    /// Lowercased text from the input's last end-edit; stays null until the field has been edited
    /// once.
    /// </summary>
    private string inputAct;

    /// <summary>
    /// Parsed reply of the latest request; PlayingAni reads the reward amounts from it, so it must
    /// be set before PlayingAni runs.
    /// </summary>
    private JsonData GiftJson;

    /// <summary>
    /// Reloaded in OnEnable on every open, so rewards are added to the data as last saved.
    /// </summary>
    private PlayerSaveData playerSaveData;

    private Text tips;

    /// <summary>
    /// Prefab cloned once per flying prop; PlayingAni expects a PropBezierObj component on it.
    /// </summary>
    public GameObject prop;

    private GameObject propClone;

    private Vector3 startPos;

    private Vector3 curvePos;

    private Vector3 endPos;

    private GameObject endPosText;

    /// <summary>
    /// Every redeemed code, each after a comma, persisted under the LiBaoMa key.
    /// </summary>
    private string libaomaList = "";

    private string LiBaoMa = "libaoma";

    /// <summary>
    /// Set in the success callback to choose which reward PlayingAni shows: true for the use value,
    /// false for the talent value.
    /// </summary>
    private bool isLingyuan;

    private void Awake()
    {
        sendGiftBtn = transform.Find("GiftBg/YesBtn").GetComponent<Button>();
        closeBtn = transform.Find("GiftBg/CloseBtn").GetComponent<Button>();
        inputGiftCode = transform.Find("GiftBg/InputField").GetComponent<InputField>();
        endPosText = transform.Find("EndPos").gameObject;
        tips = transform.Find("Tips").GetComponent<Text>();
    }

    private void Start()
    {
        inputGiftCode.onEndEdit.AddListener(InputAct);
        sendGiftBtn.onClick.AddListener(delegate
        {
            SendGiftBtn();
        });
        closeBtn.onClick.AddListener(delegate
        {
            base.gameObject.SetActive(value: false);
        });
    }

    private void OnEnable()
    {
        playerSaveData = LocalDataMgr.Instance.LoadPlayerData();
        GameMgr.Instance.ShowInter(1f);
        GameMgr.Instance.ByChipingLerp(false);
    }

    private void SendGiftBtn()
    {
        // Disabled while a check or request is pending; every exit path below turns it back on.
        sendGiftBtn.interactable = false;
        string timeStamps = Utility.GetTimeStamps();
        GiftHttpRequesData giftHttpRequesData = new GiftHttpRequesData();
        giftHttpRequesData.sign = Utility.UserMd5Post(timeStamps, isNewWorld: false);
        giftHttpRequesData.time = timeStamps;
        giftHttpRequesData.deviceId = GameMgr.Instance.DeviceId;
        giftHttpRequesData.cdk = inputAct;
        giftHttpRequesData.type = "1";
        if (PlayerPrefs.HasKey(LiBaoMa))
        {
            // Refreshes the list from PlayerPrefs so codes stored in earlier sessions are checked
            // too.
            libaomaList = PlayerPrefs.GetString(LiBaoMa);
        }
        // Accepts one or more characters from U+4E00 to U+9FA5, ASCII letters or digits, e.g.
        // "abc123" passes and "abc-123" fails.
        Regex regex = new Regex("^[\\u4E00-\\u9FA5A-Za-z0-9]+$");
        if (inputAct == "" || inputAct == null)
        {
            StartCoroutine(TipsCtrl("您输入的礼包码为空", isOk: false));
            sendGiftBtn.interactable = true;
            return;
        }
        if (!regex.Match(inputAct).Success)
        {
            sendGiftBtn.interactable = true;
            StartCoroutine(TipsCtrl("您输入非法字符", isOk: false));
            return;
        }
        // Whole codes are compared, so a new code that is only part of an earlier one, or spans
        // two stored codes, still goes to the server.
        if (Array.IndexOf(libaomaList.Split(','), inputAct) >= 0)
        {
            sendGiftBtn.interactable = true;
            StartCoroutine(TipsCtrl("已经兑换过该礼包码", isOk: false));
            return;
        }
        // The request is only sent here, after the local checks; the callback runs when the reply
        // arrives.
        HttpRequest.Instance.HttpPost(Utility.GIFTURL, giftHttpRequesData, "POST", delegate(bool isOk, string res)
        {
            if (isOk)
            {
                GiftJson = JsonMapper.ToObject(res);
                // A code of 1 is treated as success; any other code shows the server's msg text as
                // a tip.
                if (int.Parse(GiftJson["code"].ToString()) == 1)
                {
                    // use is checked before talent, so if both are nonzero only use is granted; if
                    // both are zero nothing is granted or stored and isLingyuan keeps its previous
                    // value.
                    if (int.Parse(GiftJson["data"]["use"].ToString()) != 0)
                    {
                        playerSaveData.unExperience += int.Parse(GiftJson["data"]["use"].ToString());
                        // The stored list starts with a comma, e.g. ",abc,def"; splitting gives an
                        // empty first entry, which never matches because empty input is rejected
                        // earlier.
                        libaomaList += "," + inputAct;
                        PlayerPrefs.SetString(LiBaoMa, libaomaList);
                        isLingyuan = true;
                    }
                    else if (int.Parse(GiftJson["data"]["talent"].ToString()) != 0)
                    {
                        playerSaveData.upDateTalentsCount += int.Parse(GiftJson["data"]["talent"].ToString());
                        libaomaList += "," + inputAct;
                        PlayerPrefs.SetString(LiBaoMa, libaomaList);
                        isLingyuan = false;
                    }
                    LocalDataMgr.Instance.SavePlayerData(playerSaveData);
                    // type is read whichever reward was granted; only the value 64 changes
                    // anything below.
                    int num = int.Parse(GiftJson["data"]["type"].ToString());
                    Debug.Log("NoAdPackage:" + num);
                    if (num == 64)
                    {
                        ADMgr.Instance.HibeNativeBanner();
                        PlayerPrefs.SetInt("NoAdPackage", num);
                        GameMgr.Instance.NoAdPackage = true;
                    }
                    // Spawns 15 props.
                    PlayingAni(15);
                }
                else
                {
                    StartCoroutine(TipsCtrl(GiftJson["msg"].ToString(), isOk: false));
                }
                sendGiftBtn.interactable = true;
            }
            else
            {
                StartCoroutine(TipsCtrl("没有请求成功", isOk: false));
                sendGiftBtn.interactable = true;
            }
        });
    }

    private void InputAct(string activation)
    {
        // Lowercasing makes the duplicate check ignore case: "ABC" and "abc" both become "abc".
        string inputAct = activation.ToLower();
        this.inputAct = inputAct;
        Debug.Log(this.inputAct + "CDK");
    }

    private void PlayingAni(int value)
    {
        for (int i = 0; i < value; i++)
        {
            // propClone is overwritten each pass, so afterwards it holds only the last clone.
            propClone = UnityEngine.Object.Instantiate(prop, transform);
            PosLoad();
            propClone.transform.localPosition = startPos;
            PropBezierObj propBezier = propClone.GetComponent<PropBezierObj>();
            propBezier.starPos = startPos;
            propBezier.curvPos = curvePos;
            propBezier.enPos = endPos;
        }
        // Grows the end marker into view; TipsCtrl shrinks it back to zero after a success tip.
        endPosText.GetComponent<Image>().transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
        if (isLingyuan)
        {
            StartCoroutine(TipsCtrl("恭喜您获得灵元奖励：+" + GiftJson["data"]["use"], isOk: true));
            // Both the tip and the end marker show the amount of the reward chosen by isLingyuan.
            endPosText.transform.Find("Text").GetComponent<Text>().text = GiftJson["data"]["use"].ToString();
        }
        else
        {
            StartCoroutine(TipsCtrl("恭喜你获得天赋刷新次数：+" + GiftJson["data"]["talent"], isOk: true));
            endPosText.transform.Find("Text").GetComponent<Text>().text = GiftJson["data"]["talent"].ToString();
        }
    }

    private void OnDisable()
    {
        // Clears the marker text whenever the panel is hidden, so the next open starts blank.
        endPosText.transform.Find("Text").GetComponent<Text>().text = "";
    }

    private void PosLoad()
    {
        // Props start at the input field, curve through the panel's own position and end at
        // EndPos, all in this panel's local space to match localPosition.
        startPos = ChangePosition(transform.Find("GiftBg/InputField").transform.position);
        curvePos = ChangePosition(base.transform.position);
        endPos = ChangePosition(transform.Find("EndPos").transform.position);
    }

    private Vector3 ChangePosition(Vector3 worldPosition)
    {
        return transform.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// Fades the tip in over 0.3 s, holds for 2 s, then fades it out over 0.3 s; only a success tip
    /// hides the marker and the panel.
    /// </summary>
    private IEnumerator TipsCtrl(string res, bool isOk)
    {
        tips.text = res;
        tips.DOFade(1f, 0.3f);
        yield return new WaitForSeconds(2f);
        tips.DOFade(0f, 0.3f);
        if (isOk)
        {
            endPosText.GetComponent<Image>().transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f);
            base.gameObject.SetActive(value: false);
        }
    }
}
