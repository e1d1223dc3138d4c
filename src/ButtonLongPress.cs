using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Button that tells a click from a hold: a short press calls onClick on release; a press held
/// past longPressTime calls onLongPress once and keeps onPress true until release.
/// </summary>
public class ButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private static ButtonLongPress Inst;

    public static ButtonLongPress Instence
    {
        get
        {
            return Inst;
        }
    }

    public UnityEvent onClick = new UnityEvent();

    public UnityEvent onLongPress = new UnityEvent();

    //长按判定时间（秒）
    public float longPressTime = 0.4f;

    /// <summary>
    /// 正在长按（按住超过判定时间，直到松开）
    /// </summary>
    [HideInInspector]
    public bool onPress;

    /// <summary>
    /// 长按刚刚松开
    /// </summary>
    [HideInInspector]
    public bool onUp;

    /// <summary>
    /// 最近一次按下的类型：0无，1点击，2长按
    /// </summary>
    [HideInInspector]
    public int isOnlyOnClick;

    private bool isDown;
    private float downTime;

    // isOnlyOnClick and onUp are pulses: they are cleared on the second Update after they were
    // set, so every other script's Update sees them at least once, whatever the order.
    private int pulseFrames;

    private void Awake()
    {
        Inst = this;
    }

    private void Update()
    {
        if (isDown && !onPress && Time.time - downTime >= longPressTime)
        {
            onPress = true;
            SetPulse(2, false);
            onLongPress.Invoke();
        }

        if (pulseFrames > 0)
        {
            pulseFrames--;
            if (pulseFrames == 0)
            {
                isOnlyOnClick = 0;
                onUp = false;
            }
        }
    }

    private void OnDisable()
    {
        // A page closed mid-press leaves no press behind.
        isDown = false;
        onPress = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        downTime = Time.time;
        onPress = false;
        onUp = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isDown)
        {
            return;
        }
        isDown = false;
        if (onPress)
        {
            onPress = false;
            SetPulse(2, true);
        }
        else
        {
            SetPulse(1, false);
            onClick.Invoke();
        }
    }

    private void SetPulse(int pressType, bool up)
    {
        isOnlyOnClick = pressType;
        onUp = up;
        pulseFrames = 2;
    }
}
