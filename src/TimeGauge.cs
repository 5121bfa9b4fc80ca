/*
 * Counts a stage's remaining time down each frame unless the gauge is stopped or the stage manager
 * pauses it, keeps the value within 0 to maxTime, and plays a countdown sound when the value
 * crosses five seconds. The fill sprite moves toward the remaining fraction by a fixed step each
 * frame. AddTime adds seconds and shows a fading "+N" label.
 */
using UnityEngine;//HideInInspector

public class TimeGauge : MonoBehaviour
{
    /// <summary>
    /// Fill change per frame toward the target, so a full swing from 1 to 0 takes about 30 frames.
    /// </summary>
    private const float TimeGaugeSpeed = 0.033333335f;

    [HideInInspector]
    public StageModeManager stageModeManager;

    public float maxTime = 100f;
    /// <summary>
    /// Units of time drained per second of smoothed frame time; e.g. a speed of 1 drains one unit
    /// each second.
    /// </summary>
    public float speed = 0.01f;

    [HideInInspector]
    public float restTime;

    public bool stop;
    public GameObject timeLogoPrefab;
    public GameObject bgPrefab;
    public UISprite timeGaugeSprite;
    public UILabel addTimeLabel;
    public float labelFadeSpeed = 0.5f;
    public UILabel restTimeLabel;
    
    private float addTimeLabelAlpha;
    private float addTime = 0f;
    private Vector3 gaugeScl;

    private bool addTimeFlag;

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        restTime = maxTime;
    }

    private void Start()
    {

    }

    private void Update()
    {
        float oldTime = restTime;
        if (!stop)
        {
            // Time runs only when a stage manager is assigned and its TimeGaugeStop returns false.
            if (stageModeManager != null)
            {
                if (!stageModeManager.TimeGaugeStop())
                {
                    restTime -= speed * Time.smoothDeltaTime;
                }
            }
        }
        if (restTime < 0f)
        {
            restTime = 0f;
        }
        if (restTime > maxTime)
        {
            restTime = maxTime;
        }
        // Fires on the frame the value crosses from above 5 to 5 or below, e.g. 5.02 to 4.99, and
        // fires again if added time lifts it above 5 and it drains back down.
        if (oldTime > 5)
        {
            if (restTime <= 5)
            {
                MainManager.instance.PlaySound(MainManager.SoundType.TimeCountDown, true);
            }
        }

        //追加された時間表示
        if (addTimeLabelAlpha > 0f)
        {
            // Alpha falls by labelFadeSpeed per second, so at 0.5 a fresh label fades in 2
            // seconds; the else branch then clears its text.
            addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
            addTimeLabel.color = new Color(1f, 1f, 1f, addTimeLabelAlpha);
        }
        else
        {
            addTimeLabelAlpha = 0f;
            addTimeLabel.text = string.Empty;
            addTime = 0.0f;
        }

        // Fraction of time left; the tiny divisor avoids division by zero when maxTime is 0, and
        // the clamp above keeps restTime at 0 in that case, so the result is 0.
        float next = restTime / (maxTime > 0f ? maxTime : 0.00001f);
        if (timeGaugeSprite.fillAmount > next)
        {
            timeGaugeSprite.fillAmount -= TimeGaugeSpeed;
            if (timeGaugeSprite.fillAmount < next)
            {
                timeGaugeSprite.fillAmount = next;
            }
        }
        else if (timeGaugeSprite.fillAmount < next)
        {
            timeGaugeSprite.fillAmount += TimeGaugeSpeed;
            if (timeGaugeSprite.fillAmount > next)
            {
                timeGaugeSprite.fillAmount = next;
            }
        }

        // Rounds up, so 4.2 seconds left shows 5, and only exactly 0 shows 0.
        restTimeLabel.text = string.Empty + (int)Mathf.Ceil(restTime);
    }

    /// <summary>
    /// 制限時間を追加する処理
    /// </summary>
    public void AddTime(float time, bool continueFlag)
    {
        // addTimeFlag is private and keeps its default false here, so only calls with continueFlag
        // set add time.
        if (!addTimeFlag && !continueFlag)
        {
            return;
        }

        // Amounts under one second are ignored. The label shows the whole part, e.g. 3.7 shows +3,
        // and restTime may exceed maxTime until the next Update clamps it.
        if (time >= 1f)
        {
            addTime = time;
            restTime += time;

            if (addTimeLabel != null)
            {
                addTimeLabel.text = "+" + ((int)addTime).ToString();
                addTimeLabel.color = new Color(1f, 1f, 1f, addTimeLabelAlpha);
            }

            addTimeLabelAlpha = 1f;
        }
    }
}
