/*
 * Shows a loading overlay with stepping dots and two counter-rotating gears, and times out after a
 * set wait. CreateNowLoading reuses or spawns the single instance and sets its deadline, target
 * and timeout text. Update checks the deadline in scaled game time, while dots and gears run on
 * real time. On timeout the overlay hides itself, opens an ask window whose callbacks both lead to
 * Tip, and posts a reconnect-timeout message.
 */
using UnityEngine;

/// <summary>
/// Singleton loading overlay; only one active instance exists at a time, held in g_Instance until
/// DestroyNowLoading clears it.
/// </summary>
public class NowLoading : MonoBehaviour
{
    public static NowLoading g_Instance = null;

    public GameObject m_Mark;
    public bool m_ShowMark = true;
    public GameObject m_Gear1;
    public GameObject m_Gear2;
    public GameObject[] m_Points = new GameObject[3];
    public float m_PointRunSpeed = 0.5F;
    public float m_Gear1Speed = 20F;
    public float m_Gear2Speed = 5F;
    public MonoBehaviour m_Target = null;
    public string m_TimeoutMsg = string.Empty;

    private float m_nMaxTime;

    private float m_Start;
	private float m_UpdateTime;

    /// <summary>
    /// 创建Loading窗口
    /// </summary>
    /// <param name="maxTime">最长等待时间</param>
    /// <param name="target">超时调用目标(OnTimeout)</param>
    /// <returns>Loading对象</returns>
    public static NowLoading CreateNowLoading(float maxTime, MonoBehaviour target)
    {
        // An inactive instance has already timed out and is waiting on its ask window, so it is
        // dropped and a fresh overlay is spawned; Tip later destroys the old one itself.
        if (NowLoading.g_Instance != null && !NowLoading.g_Instance.gameObject.activeSelf)
        {
            NowLoading.g_Instance = null;
        }

        if (NowLoading.g_Instance == null)
        {
            GameObject obj = GameObject.Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/Common/NowLoading")) as GameObject;
            NowLoading.g_Instance = obj.GetComponent<NowLoading>();
            NowLoading.g_Instance.transform.parent = GData.m_MainPanel.transform;
            NowLoading.g_Instance.gameObject.SetActive(true);
        }

        NowLoading.g_Instance.SetMaxTime(maxTime);
        NowLoading.g_Instance.m_Target = target;
        NowLoading.g_Instance.m_TimeoutMsg = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(201).pString;
        return NowLoading.g_Instance;
    }

    public static void DestroyNowLoading()
    {
        if (NowLoading.g_Instance != null)
        {
            GameObject.Destroy(NowLoading.g_Instance.gameObject);
        }

        NowLoading.g_Instance = null;
    }

    public void SetMaxTime(float time)
    {
        // float.MaxValue disables the timeout, since elapsed time can never exceed it. Before
        // Start runs, m_Start is 0 and the value counts from Start. Afterwards elapsed time is
        // added so the deadline lands time seconds from now: started at 10, called at 15 with 5
        // gives 10, firing once Time.time passes 20.
        if (time == float.MaxValue)
        {
            m_nMaxTime = time;
        }
        else
        {            
            if (m_Start == 0f)
            {
                m_nMaxTime = time;
            }
            else
            {
                m_nMaxTime = Time.time - m_Start + time;
            }
        }
    }

    private void Start()
    {
        m_Start = Time.time;
        m_UpdateTime = Time.realtimeSinceStartup + m_PointRunSpeed;
        m_Mark.SetActive(m_ShowMark);        
    }

    private void Update()
    {
        if (gameObject.activeSelf && (Time.time - m_Start) > m_nMaxTime)
        {
            gameObject.SetActive(false);
            CommonAskWnd.CreateCommonAskWnd(string.Empty, this.m_TimeoutMsg, Tip, Tip);
            GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_ReconnectTimeout, new object());
        }

        // With speed 0.5, elapsed 0.5–1.0 gives idx 0, 1.0–1.5 idx 1, 1.5–2.0 idx 2, then the
        // cycle restarts with all dots hidden; m_Points needs at least three entries.
        if (Time.realtimeSinceStartup - m_UpdateTime > m_PointRunSpeed)
        {
            int idx = (int)((Time.realtimeSinceStartup - m_UpdateTime - m_PointRunSpeed) / m_PointRunSpeed);
            if (idx < 3)
            {
                if (!m_Points[idx].activeSelf)
                    m_Points[idx].SetActive(true);
            }
            else
            {
                m_UpdateTime = Time.realtimeSinceStartup;
				foreach(GameObject one in m_Points)
					one.SetActive(false);
            }
        }


        // Speed fields are seconds per turn: 25 s since m_GlobalTime with period 20 gives 0.25, or
        // 90 degrees; Gear2 runs 360 to 0, turning the other way.
        if (m_Gear1 != null)
        {
            m_Gear1.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(0.0f, 360.0f, ((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_Gear1Speed) / m_Gear1Speed));
        }
        if (m_Gear2 != null)
        {
            m_Gear2.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(360.0f, 0.0f, ((Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_Gear2Speed) / m_Gear2Speed));
        }
    }

    /// <summary>
    /// DestroyNowLoading runs only if this is still the registered instance, so a newer overlay
    /// made after the timeout is left alone.
    /// </summary>
    private bool Tip()
    {
        if (m_Target != null)
        {
            m_Target.SendMessage("OnTimeout", SendMessageOptions.DontRequireReceiver);
        }
        
		m_Target = null;
        if (NowLoading.g_Instance == this)
            NowLoading.DestroyNowLoading();
        else
            GameObject.Destroy(gameObject);
        return true;
    }
}
