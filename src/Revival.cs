/*
 * Sets up a revive prompt: Awake caches the background, label, outline and both button images
 * under Bg and wires the two buttons, then InitCompont skins them for world 1 or 2 with the label
 * from data["tag"]. Either button hands data and states to EventMessage.IsRevivalFunc, with 0 for
 * cancel and 1 for revive, so data must be assigned before InitCompont runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Revival : MonoBehaviour
{
    //ui data
    [HideInInspector] public JsonData data;
    /// <summary>
    /// Passed unchanged to EventMessage.IsRevivalFunc on either click.
    /// </summary>
    [HideInInspector] public int[] states;

    //bg and button
    public Sprite[] bgList; // main and sider
    /// <summary>
    /// Needs four entries: 0 and 1 are the world 1 cancel and revive sprites, 2 and 3 the world 2
    /// pair.
    /// </summary>
    public Sprite[] BtnList;// revive and end 
    private Image bgImage;
    private Image cancelImage;
    private Image revivalImage;

    //text
    private Text text;
    private Outline textOutlint;

    private void Awake()
    {
        //bg
        bgImage = transform.Find("Bg").GetComponent<Image>();

        //text 
        text = transform.Find("Bg/Text").GetComponent<Text>();
        textOutlint = transform.Find("Bg/Text").GetComponent<Outline>();

        //button
        cancelImage = transform.Find("Bg/Button_1").GetComponent<Image>();
        revivalImage = transform.Find("Bg/Button_2").GetComponent<Image>();

        //button click
        transform.Find("Bg/Button_1").GetComponent<Button>().onClick.AddListener(CancelClick);
        transform.Find("Bg/Button_2").GetComponent<Button>().onClick.AddListener(RevivalClick);
    }

    /// <summary>
    /// Any worldIndex other than 1 or 2 falls to default and leaves the prompt unchanged.
    /// </summary>
    public void InitCompont(int worldIndex)
    {
        switch (worldIndex)
        {
            case 1:
                bgImage.sprite = bgList[0];

                cancelImage.sprite = BtnList[0];
                revivalImage.sprite = BtnList[1];

                // Resizes each button to its new sprite's pixel size.
                cancelImage.SetNativeSize();
                revivalImage.SetNativeSize();
                text.text = data["tag"].ToString();
                ColorUtility.TryParseHtmlString("#403e3e", out Color newColor);
                textOutlint.effectColor = newColor; break;
            case 2:
                bgImage.sprite = bgList[1];

                cancelImage.sprite = BtnList[2];
                revivalImage.sprite = BtnList[3];

                cancelImage.SetNativeSize();
                revivalImage.SetNativeSize();
                text.text = data["tag"].ToString();
                // Reuses the newColor declared in case 1, since all switch sections share one
                // scope.
                ColorUtility.TryParseHtmlString("#876435", out newColor);
                textOutlint.effectColor = newColor; break;
            default: break;
        }
    }

    //cancel btn
    private void CancelClick()
    {
        EventMessage.IsRevivalFunc(data, states, 0);
    }

    //revival btn
    public void RevivalClick()
    {
        EventMessage.IsRevivalFunc(data, states, 1);
    }
}
