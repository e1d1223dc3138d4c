using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The analysis panel of a finished life: age, end tag, and victory or death.
/// </summary>
public class OverGameSc : MonoBehaviour
{
    public static int age;
    public static string overGameContent;
    public static bool gameOverJudg;
    public static bool victoryJudgment;

    private void Start()
    {
        string result = victoryJudgment ? "飞升成功" : "身死道消";
        transform.Find("OverBg/OverText").GetComponent<Text>().text =
            string.Format("享年：{0}岁\n{1}\n{2}", age, overGameContent, gameOverJudg ? result : "");
        transform.Find("OverBg/ReturnBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
    }
}
