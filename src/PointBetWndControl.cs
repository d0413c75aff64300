/*
 * Runs the point-bet window. A bet click sends one request, and the server's result becomes three
 * rate digits shown on spinning reels. A confirm click then either resets for the next bet or
 * closes the window. A single Step field sequences the whole flow: Start moves it from None to
 * ReadyBet, BetClick to WaitResponse, OnPointBetResult to WaitAnimation (or back to ReadyBet on an
 * error), Update to WaitConfirm after a fixed delay, and ConfirmClick back to ReadyBet. Each
 * frame, Update reads Step to choose which labels refresh and which animations run, while the
 * static properties derive limits from GData.PlayerParams.
 */
using UnityEngine;
using System;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class PointBetWndControl : BaseWnd
{
    private const int STR_PATTERN_BET_COST = 1251;
    private const int STR_PATTERN_SUCCESS = 1253;
    private const int STR_ERROR_TIMEOUT = 1254;
    private const int STR_PATTERN_ERROR_BET_TIMES = 1255;
    private const int STR_ERROR_POINT_NOT_ENOUGH = 1256;
    /// <summary>
    /// These speeds are periods in seconds: the gear and stream loop every 7 s, a reel sweeps from
    /// 0 to 9 each second, and the result appears 2 s after the response.
    /// </summary>
    private const float MACHINE_ANIMATION_SPEED = 7f;
    private const float DIGITAL_ANIMATION_SPEED = 1f;
    private const float ANIMATION_SHOW_TIME = 2f;
    /// <summary>
    /// The stream slides down this many units over each gear cycle and then jumps back to its
    /// start.
    /// </summary>
    private const float STREAM_ANIMATION_DIST = 68f;

    private static readonly string RESOURCE_PATH = "THSGUIEx/VestigesWnd/PointBetWnd";

    public UILabel m_BetCost;
    public UILabel m_ReminderTime;
    public UILabel m_ReminderBetTimes;
    public UILabel[] m_RateDigital;
    public GameObject m_BackgroundCoinHeap;
    public GameObject m_Stream;
    public GameObject m_Gear;
    public GameObject m_ResultLabel;
    public UILabel m_ResultText;
    public GameObject m_ConfirmButton;

    private float m_LastUpdateSecond;
    private float m_ResponseTime;
    private bool m_MachineAnimate;
    private PointBetWndControl.DigitReel[] m_Reels;
    private GameObject m_Particle0;
    private GameObject m_Particle1;
    /// <summary>
    /// None means inactive. Back accepts only ReadyBet and WaitConfirm, so the window cannot close
    /// while a request or reel animation is pending.
    /// </summary>
    private PointBetWndControl.Step m_Step = PointBetWndControl.Step.None;

    public static bool ServerEnable
    {
        get
        {
            M2C_DB_GOVERNMENT_DATA data = null;
            // A missing entry for key 4 counts as disabled.
            if (GData.PlayerParams.m_GovernmentList.TryGetValue(4L, out data))
            {
                return data.uPic == 2u;
            }
            return false;
        }
    }

    public static int CurrentBetTimes
    {
        get
        {
            // One-based number of the next bet: with m_cPointBetTimes at 0 this returns 1.
            return GData.PlayerParams.m_cPointBetTimes + 1;
        }
    }

    public static int RemainderBetTimes
    {
        get
        {
            byte betTimes = GData.PlayerParams.m_cPointBetTimes;
            // Bets left; for example, with a maximum of 5 and 2 bets made this is 3. BetClick
            // refuses to bet when it is 0 or below.
            return ALL_DEFINE.MAX_POINT_BET_TIMES - betTimes;
        }
    }

    public static TimeSpan RemainderTime
    {
        get
        {
            long createTime = GData.PlayerParams.m_lCreateTime;
            TimeSpan total = TimeSpan.FromDays(5d);
            // m_lCreateTime is used as a DateTime tick count, so the window lasts five days from
            // creation. After that the result turns negative, which BetClick treats as timed out.
            TimeSpan elapsed = new TimeSpan(DateTime.Now.Ticks - createTime);
            return total - elapsed;
        }
    }

    public static PointBetWndControl Create()
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(RESOURCE_PATH)) as GameObject;
        PointBetWndControl wnd = go.GetComponent<PointBetWndControl>();
        // The instance keeps a reference to its own GameObject in the inherited m_Instance field.
        wnd.m_Instance = wnd.gameObject;
        return wnd;
    }

    public void OnPointBetResult(M2C_PointBetResult result)
    {
        // Stamped for every result; Update measures the two-second reel display from this moment.
        // A cError outside 0 to 3 leaves the step at WaitResponse.
        m_ResponseTime = Time.realtimeSinceStartup;
        if (result.cError == 0)
        {
            // The award is expressed as a multiple of the bet cost, split into an integer and two
            // decimal digits by repeatedly taking the integer part and multiplying the remainder
            // by ten. For example, an award of 350 over a cost of 100 gives 3.5, so the reels get
            // 3, 5 and 0.
            int cost = ALL_DEFINE.PointBetCost4Times(CurrentBetTimes - 1);
            float rate = (float)result.lAwardPoint / (float)cost;
            int first = (int)rate;
            rate -= first;
            rate *= 10f;
            int second = (int)rate;
            rate -= second;
            rate *= 10f;
            int third = (int)rate;
            // The reels keep spinning; Value only becomes visible when Update stops them after the
            // display delay.
            m_Reels[0].Value = first;
            m_Reels[1].Value = second;
            m_Reels[2].Value = third;
            m_ResultText.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(STR_PATTERN_SUCCESS).pString, result.lAwardPoint);
            m_Step = PointBetWndControl.Step.WaitAnimation;
        }
        else if (result.cError == 1)
        {
            // Errors 1 and 2 return to ReadyBet so the dialog's Back callback can close the window.
            m_Step = PointBetWndControl.Step.ReadyBet;
            DialogTimeout();
        }
        else if (result.cError == 2)
        {
            m_Step = PointBetWndControl.Step.ReadyBet;
            DialogOverTimes();
        }
        else if (result.cError == 3)
        {
            DialogPointNotEnough();
            // The not-enough-points error returns to ReadyBet without closing, so the player can bet again.
            m_Step = PointBetWndControl.Step.ReadyBet;
        }
    }

    public void ConfirmClick()
    {
        if (m_Step == PointBetWndControl.Step.WaitConfirm)
        {
            if (m_Particle0 != null)
            {
                UnityEngine.Object.Destroy(m_Particle0);
                m_Particle0 = null;
            }
            if (m_Particle1 != null)
            {
                UnityEngine.Object.Destroy(m_Particle1);
                m_Particle1 = null;
            }
            // Flattens the result label's vertical scale as Init does, so the next reveal can grow
            // it again.
            m_ResultLabel.transform.localScale = new Vector3(1f, 0f, 1f);
            m_ConfirmButton.SetActive(false);
            if (RemainderBetTimes > 0)
            {
                // The reels are parked at zero, while their Value keeps the old result until the
                // next response overwrites it.
                m_Reels[0].ValueAtPosition = 0f;
                m_Reels[1].ValueAtPosition = 0f;
                m_Reels[2].ValueAtPosition = 0f;
                m_Step = PointBetWndControl.Step.ReadyBet;
            }
            else
            {
                Back();
            }
        }
    }

    public void BetClick()
    {
        // Clicks outside ReadyBet are ignored, so a second click while a request is pending sends
        // nothing.
        if (m_Step != PointBetWndControl.Step.ReadyBet)
        {
            return;
        }
        // Checks run in the order time, bet count, then points, and only the first failing one
        // shows a dialog. The points check compares free plus regular points with the cost of the
        // next bet.
        if (RemainderTime.Ticks <= 0L)
        {
            DialogTimeout();
        }
        else if (RemainderBetTimes <= 0)
        {
            DialogOverTimes();
        }
        else if (GData.PlayerParams.GetFreePoint() + GData.PlayerParams.GetPoint() < ALL_DEFINE.PointBetCost4Times(CurrentBetTimes))
        {
            DialogPointNotEnough();
        }
        else
        {
            // The step changes before the packet is posted so that the result handler and Update
            // see WaitResponse. The reels start spinning at once, without waiting for the server.
            m_Step = PointBetWndControl.Step.WaitResponse;
            NetworkTask.PostPacket(new C2M_PointBet(), this);
            for (int i = 0; i < m_Reels.Length; i++)
            {
                m_Reels[i].Animate = true;
            }
        }
    }

    public override void Back()
    {
        if (m_Step == PointBetWndControl.Step.ReadyBet || m_Step == PointBetWndControl.Step.WaitConfirm)
        {
            // Restores the main-screen panels that Start hid.
            m_MainScreenControll.m_UpInfo.SetActive(true);
            m_MainScreenControll.m_DownBtn.SetActive(true);
            // Setting None makes repeated Back calls, such as from both dialog buttons, do nothing
            // after the first.
            m_Step = PointBetWndControl.Step.None;
            base.Back();
        }
    }

    protected override void Init()
    {
        base.Init();
        // One reel is created per digit label. OnPointBetResult and Update index reels 0 to 2, so
        // the prefab needs at least three labels.
        m_Reels = new PointBetWndControl.DigitReel[m_RateDigital.Length];
        for (int i = 0; i < m_RateDigital.Length; i++)
        {
            m_Reels[i] = new PointBetWndControl.DigitReel() { Label = m_RateDigital[i] };
        }
        // The result label starts flattened and the confirm button hidden until the first result
        // is revealed.
        m_ResultLabel.transform.localScale = new Vector3(1f, 0f, 1f);
        m_ConfirmButton.SetActive(false);
        UpdateReminderTime();
        UpdateReminderBetTimes();
        UpdateBetCost();
    }

    protected virtual void OnDestroy()
    {
        if (m_Particle0 != null)
        {
            UnityEngine.Object.Destroy(m_Particle0);
            m_Particle0 = null;
        }
        if (m_Particle1 != null)
        {
            UnityEngine.Object.Destroy(m_Particle1);
            m_Particle1 = null;
        }
        base.OnDestroy();
    }

    private void Start()
    {
        // Start hides these main-screen panels and enables betting; Back shows them again.
        m_MainScreenControll.m_UpInfo.SetActive(false);
        m_MainScreenControll.m_DownBtn.SetActive(false);
        m_Step = PointBetWndControl.Step.ReadyBet;
    }

    private void Update()
    {
        // The timer, bet count and cost labels refresh at most once per second, and only while in
        // ReadyBet.
        if (Time.realtimeSinceStartup - m_LastUpdateSecond >= 1f && m_Step == PointBetWndControl.Step.ReadyBet)
        {
            UpdateReminderTime();
            UpdateReminderBetTimes();
            UpdateBetCost();
            m_LastUpdateSecond = Time.realtimeSinceStartup;
        }
        if (m_Step == PointBetWndControl.Step.WaitResponse || m_Step == PointBetWndControl.Step.WaitAnimation)
        {
            // factor is the position within the current 7-second cycle, from 0 to just under 1. At
            // 3.5 s into a cycle it is 0.5, which turns the gear 180 degrees and moves the stream
            // 34 units down.
            float factor = Time.realtimeSinceStartup % MACHINE_ANIMATION_SPEED / MACHINE_ANIMATION_SPEED;
            m_Gear.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, 360f, factor));
            Vector3 pos = m_Stream.transform.localPosition;
            m_Stream.transform.localPosition = new Vector3(pos.x, -Mathf.Lerp(0f, STREAM_ANIMATION_DIST, factor), pos.z);
        }
        // Reels still update in WaitConfirm so that, after Animate is cleared, each one snaps to
        // its Value on the next frame.
        if (m_Step == PointBetWndControl.Step.WaitResponse || m_Step == PointBetWndControl.Step.WaitAnimation || m_Step == PointBetWndControl.Step.WaitConfirm)
        {
            for (int i = 0; i < m_Reels.Length; i++)
            {
                m_Reels[i].Update();
            }
        }
        // Leaving WaitAnimation here means this block and the coroutine start only once per
        // result.
        if (m_Step == PointBetWndControl.Step.WaitAnimation && Time.realtimeSinceStartup - m_ResponseTime > ANIMATION_SHOW_TIME)
        {
            m_Step = PointBetWndControl.Step.WaitConfirm;
            m_Reels[0].Animate = false;
            m_Reels[1].Animate = false;
            m_Reels[2].Animate = false;
            StartCoroutine(AnimateScaleShowResultLabel());
            m_ConfirmButton.SetActive(true);
        }
    }

    private bool BackAtCommonAskCallback()
    {
        // Returns true to CommonAskWnd. Closing goes through Back, so it only takes effect in
        // ReadyBet or WaitConfirm.
        Back();
        return true;
    }

    private void UpdateReminderTime()
    {
        TimeSpan remain = RemainderTime;
        int seconds = remain.Seconds;
        int minutes = remain.Minutes;
        // TimeSpan.Minutes and Seconds are the parts within the hour and minute, so subtracting
        // them leaves whole days and hours, and TotalHours folds the days into hours. For example,
        // 2 days 3 h 4 min 5 s shows as "51:4:5", with no zero padding.
        remain = remain.Subtract(TimeSpan.FromMinutes((double)minutes)).Subtract(TimeSpan.FromSeconds((double)seconds));
        int hours = (int)remain.TotalHours;
        m_ReminderTime.text = string.Format("{0}:{1}:{2}", hours, minutes, seconds);
    }

    private void UpdateReminderBetTimes()
    {
        m_ReminderBetTimes.text = RemainderBetTimes.ToString();
    }

    private void UpdateBetCost()
    {
        // With no bets left the cost label is cleared instead of showing a cost for a bet that
        // cannot be placed.
        if (RemainderBetTimes > 0)
        {
            int cost = ALL_DEFINE.PointBetCost4Times(CurrentBetTimes);
            m_BetCost.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(STR_PATTERN_BET_COST).pString, cost);
        }
        else
        {
            m_BetCost.text = string.Empty;
        }
    }

    private IEnumerator AnimateScaleShowResultLabel()
    {
        float StartTime = Time.time;
        // The label grows vertically at a rate that reaches full height after 0.3 s. The loop runs
        // for m_MoveSpeed seconds, after which the scale is set to exactly 1.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float scale = (Time.time - StartTime) / 0.3f;
            m_ResultLabel.transform.localScale = new Vector3(1f, scale, 1f);
            yield return new WaitForEndOfFrame();
        }
        m_ResultLabel.transform.localScale = new Vector3(1f, 1f, 1f);

        // Each effect is kept only if loading returned an object. The clone is moved to the
        // window's layer, parented under the coin heap (or, for the second effect, the result
        // label), offset by -5 on z, and given a ParticleScaler on its root and on every particle
        // system.
        m_Particle0 = GData.dataLoadManager.LoadObject("Data/par10021/par10021");
        if (m_Particle0 != null)
        {
            m_Particle0 = UnityEngine.Object.Instantiate(m_Particle0) as GameObject;
            NGUITools.SetLayer(m_Particle0, gameObject.layer);
            m_Particle0.transform.parent = m_BackgroundCoinHeap.transform;
            m_Particle0.transform.position = m_BackgroundCoinHeap.transform.position + new Vector3(0f, 0f, -5f);
            m_Particle0.AddComponent<ParticleScaler>();
            m_Particle0.SetActive(true);
            foreach (ParticleSystem ps in m_Particle0.GetComponentsInChildren<ParticleSystem>())
            {
                ps.gameObject.AddComponent<ParticleScaler>();
            }
        }

        m_Particle1 = GData.dataLoadManager.LoadObject("Data/par0004/par0004");
        if (m_Particle1 != null)
        {
            m_Particle1 = UnityEngine.Object.Instantiate(m_Particle1) as GameObject;
            NGUITools.SetLayer(m_Particle1, gameObject.layer);
            m_Particle1.transform.parent = m_ResultLabel.transform;
            m_Particle1.transform.position = m_ResultLabel.transform.position + new Vector3(0f, 0f, -5f);
            m_Particle1.AddComponent<ParticleScaler>();
            m_Particle1.SetActive(true);
            foreach (ParticleSystem ps in m_Particle1.GetComponentsInChildren<ParticleSystem>())
            {
                ps.gameObject.AddComponent<ParticleScaler>();
            }
        }
    }

    private void DialogTimeout()
    {
        string message = _GAMEDATA_<uint, _STRINGDATA_>.GetData(STR_ERROR_TIMEOUT).pString;
        // Both dialog buttons close the window through BackAtCommonAskCallback.
        CommonAskWnd.CreateCommonAskWnd(string.Empty, message, new CommonAskWnd.Func(BackAtCommonAskCallback), new CommonAskWnd.Func(BackAtCommonAskCallback));
    }

    private void DialogOverTimes()
    {
        string message = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(STR_PATTERN_ERROR_BET_TIMES).pString, ALL_DEFINE.MAX_POINT_BET_TIMES);
        CommonAskWnd.CreateCommonAskWnd(string.Empty, message, new CommonAskWnd.Func(BackAtCommonAskCallback), new CommonAskWnd.Func(BackAtCommonAskCallback));
    }

    private void DialogPointNotEnough()
    {
        string message = _GAMEDATA_<uint, _STRINGDATA_>.GetData(STR_ERROR_POINT_NOT_ENOUGH).pString;
        // No callbacks are passed here, so dismissing this dialog leaves the window open.
        CommonAskWnd.CreateCommonAskWnd(string.Empty, message, null, null);
    }

    private class DigitReel
    {
        /// <summary>
        /// Vertical distance between digits on the reel label: y = -value × 90, so a value of 3
        /// sits at y = -270.
        /// </summary>
        private const float ItemHeight = 90f;
        private bool animate;
        private float animationStartTime;
        private bool align;

        public UILabel Label { get; set; }
        public int Value { get; set; }

        public float ValueAtPosition
        {
            get
            {
                return -Label.transform.localPosition.y / ItemHeight;
            }
            set
            {
                Vector3 pos = Label.transform.localPosition;
                Label.transform.localPosition = new Vector3(pos.x, -(value * ItemHeight), pos.z);
            }
        }

        public bool Animate
        {
            get
            {
                return animate;
            }
            set
            {
                if (value && !animate)
                {
                    // Only when animation turns on is the start time pushed back by a random
                    // amount of up to 1000 s, so the reels begin at different phases of their
                    // one-second sweep. Turning it on again while already running keeps the
                    // current phase.
                    animationStartTime = Time.realtimeSinceStartup - TELRELIN.Utility.GetRandomFloat(0f, 1000f);
                }
                animate = value;
            }
        }

        private float TimeFactor
        {
            get
            {
                float elapsed = Time.realtimeSinceStartup - animationStartTime;
                // Elapsed time modulo one second, divided by the period, which gives a value from
                // 0 to just under 1.
                return elapsed % DIGITAL_ANIMATION_SPEED / DIGITAL_ANIMATION_SPEED;
            }
        }

        public void Update()
        {
            // While animating, or whenever the reel is off its Value, it follows the 0-to-9 sweep
            // and loses alignment. Once animation stops, the next call snaps it to Value and marks
            // it aligned, and the exact equality then stops any further sweeping.
            if (animate || ValueAtPosition - Value != 0f)
            {
                align = false;
                ValueAtPosition = Mathf.Lerp(0f, 9f, TimeFactor);
            }
            if (!animate && !align)
            {
                ValueAtPosition = Value;
                align = true;
            }
        }
    }

    private enum Step
    {
        None = -1,
        ReadyBet = 0,
        WaitResponse = 1,
        WaitAnimation = 2,
        WaitConfirm = 3,
    }
}
