/*
 * Shows five on/off switches (music, sound, effect, cast, resolution) stored as PlayerPrefs
 * integers under the keys in m_SystemName. Create instantiates the prefab, adds it to g_Asks and
 * opens it. Init reads each setting and slides its knob MOVE units right when it is on. Each click
 * handler toggles one setting through SystemOnOff. Back re-shows the first battle menu dialog
 * through BattleMenuWnd.OnOff and destroys this window, and OnDestroy drops it from g_Asks.
 */
using UnityEngine;

public class BattleMenuSystemControl : BaseWnd
{
    private const int SYSTEM_CONFIG_NUM = 5;
    private const float MOVE = 60f;
    /// <summary>
    /// Indexes here line up with m_GO, m_Labels and the numbers the click handlers pass; index 4
    /// alone defaults to off when no value is stored.
    /// </summary>
    private string[] m_SystemName = { "SystemMusic", "SystemSound", "SystemEffect", "SystemCast", "SystemResolution" };
    public GameObject[] m_GO = new GameObject[SYSTEM_CONFIG_NUM];
    public UILabel[] m_Labels = new UILabel[SYSTEM_CONFIG_NUM];

    private static string m_Path = "THSGUIEx/BattleWnd/BattleMenuSystemWnd";

    protected static System.Collections.Generic.List<BattleMenuSystemControl> g_Asks =
        new System.Collections.Generic.List<BattleMenuSystemControl>();
    /// <summary>
    /// Gitn对话框数量。
    /// </summary>
    public static int AskCount { get { return g_Asks.Count; } }

    public static BattleMenuSystemControl Create()
    {
        BattleMenuSystemControl g = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<BattleMenuSystemControl>();
        g.m_Instance = g.gameObject;
        g_Asks.Add(g);

        g.Open();
        return g;
    }

    /// <summary>
    /// Reuses the stored instance, or instantiates the prefab when there is none, and returns its
    /// BattleMenuSystemControl with m_Instance set to that object.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        BaseWnd g = m_Instance.GetComponent<BattleMenuSystemControl>();
        g.m_Instance = m_Instance;
        return g;
    }

    void Update()
    {
        
    }



    public override void Open()
    {
        Init();
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Knobs are moved relative to their current position, so a setting that is on ends MOVE units
    /// right of where the knob started.
    /// </summary>
    protected override void Init()
    {
        bool on = true;
        for (int i = 0; i < SYSTEM_CONFIG_NUM; i++)
        {
            if (i == 4)
            {
                on = (PlayerPrefs.GetInt(m_SystemName[i], 0) == 0 ? false : true);
            }
            else
            {
                on = (PlayerPrefs.GetInt(m_SystemName[i], 1) == 0 ? false : true);
            }
            
            m_Labels[i].text = on ? "ON" : "OFF";
            if (on)
            {
                Vector3 v = m_GO[i].transform.localPosition;
                m_GO[i].transform.localPosition = new Vector3(v.x + MOVE, v.y, v.z); 
            }
        }
    }

    void MusicClick()
    {
        SystemOnOff(0);
    }

    void SoundClick()
    {
        SystemOnOff(1);
    }

    void EffectClick()
    {
        SystemOnOff(2);
    }

    void CastClick()
    {
        SystemOnOff(3);
    }

    void ResolutionClick()
    {
        SystemOnOff(4);
    }

    /// <summary>
    /// Reads the stored value and inverts it. A stored 1 gives on = false, which moves the knob
    /// left by MOVE and saves 0. Music and sound changes call MainScreenControll.OnMusic, and
    /// resolution passes the negation of on to SetResolution.
    /// </summary>
    void SystemOnOff(int i)
    {
        bool on;
        if (i == 4)
        {
            on = (PlayerPrefs.GetInt(m_SystemName[i], 0) == 0 ? true : false);
        }
        else
        {
            on = (PlayerPrefs.GetInt(m_SystemName[i], 1) == 0 ? true : false);
        }
        
        m_Labels[i].text = on ? "ON" : "OFF";
        Vector3 v = m_GO[i].transform.localPosition;
        if (on)
        {
            m_GO[i].transform.localPosition = new Vector3(v.x + MOVE, v.y, v.z);
        }
        else
        {
            m_GO[i].transform.localPosition = new Vector3(v.x - MOVE, v.y, v.z);
        }
        PlayerPrefs.SetInt(m_SystemName[i], on ? 1 : 0);
        if (i == 0 || i == 1)
        {
            MainScreenControll.g_Instance.OnMusic();
        }
        else if(i == 4)
        {
            GData.gameMainObject.SetResolution(!on);
        }
    }

    public override void Back()
    {
        BattleMenuWnd.OnOff(true);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        g_Asks.Remove(this);
    }
}
