/*
 * Fills the world boss entry window from the player's stored world boss state. Init picks one of
 * two layouts: while the event is active it shows the boss sprite, current score, rank and
 * attempts left today; otherwise it hides the sprite and shows the previous event's results.
 * Reload, GoRank and GoAttack post requests, and the attack reply hands control to a mate-select
 * window while hiding this one. Resume reuses or creates the prefab instance, and Refresh simply
 * reruns Init.
 */
using UnityEngine;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN;
using Newtonsoft.Json;

// 世界BOSS选择入口

public class WorldBossSet : BaseWnd
{
    // 组件
    private static string m_Path = "THSGUIEx/VestigesWnd/WorldBoss";

    
    public UISprite m_BossSD;

    public UISpriteAnimation m_BossSDAnime;

    public UILabel m_Score;

    public UILabel m_Rank;

    public UILabel m_Times;     // 挑战次数（x/20）

    public delegate void UpdateData();             // 设置文本

    public delegate void Attack(DB_ACTIVITY_DATA WorldBoss);            // 攻击

    public delegate void Rank(DB_ACTIVITY_DATA WorldBoss);              // 排名

    public UpdateData m_UpdateFunc;

    public Attack m_AttackFunc;

    public Rank m_RankFunc;

    DB_ACTIVITY_DATA m_WorldBoss = null;
    protected TELRELIN.GameData._POINTDATA_ m_PointData;      // 据点数据

    protected override void Init()
    {
        m_WorldBoss = GData.PlayerParams.GetWorldBoss();

        if (m_WorldBoss != null && m_WorldBoss.IsActive(GData.ServerTime))
        {
            // 初始化卡片
            m_PointData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._POINTDATA_>.GetData(m_WorldBoss.target);

            // 只有一个怪物
            TELRELIN.GameData._MONSTERDATA_ data = null;
            // Only the first boss listed for the point is looked up; a point with no bosses leaves
            // data null, so the sprite is hidden.
            if (m_PointData.Boss.Length > 0)
                data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MONSTERDATA_>.GetData(m_PointData.Boss[0]);

            if (data != null && data.Valid)
            {
                m_BossSD.atlas = GData.dataLoadManager.LoadObject(data.pAtlas).GetComponent<UIAtlas>();
                // The animation plays frames named after the monster's sprite with "fight"
                // appended.
                m_BossSDAnime.namePrefix = data.pSprite + "fight";
            }
            else
            {
                m_BossSD.gameObject.SetActive(false);
            }

            // 次数
            System.DateTime date = new System.DateTime(GData.PlayerParams.m_WorldBoss.UpdateTime);

            // UpdateTime is read as ticks, and stored attempts count only when that date is
            // today's server date. For example, if the last update was yesterday, nTimes is 0 and
            // the label shows 20 left.
            uint nTimes = date.Date == GData.ServerTime.Date ? GData.PlayerParams.m_WorldBoss.Times : 0;

            m_Score.text = GData.PlayerParams.m_WorldBoss.Score.ToString();
            // A rank of zero or below means no rank and shows as "--".
            m_Rank.text = GData.PlayerParams.m_WorldBoss.Rank <= 0 ? "--" : GData.PlayerParams.m_WorldBoss.Rank + "(" + GData.PlayerParams.m_WorldBoss.Percent + "%)";
            // Remaining attempts are shown as 20 minus those used today.
            m_Times.text = string.Format(GData.GetData(209).pString, (20 - nTimes), TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PRICEDATA_>.GetData(400).nParam[0]);
        }
        else
        {
            // Outside an active event the Last fields are shown, and attempts left are always
            // shown as 0.
            m_BossSD.gameObject.SetActive(false);

            m_Score.text = GData.PlayerParams.m_WorldBoss.LastScore.ToString();
            m_Rank.text = GData.PlayerParams.m_WorldBoss.LastRank <= 0 ? "--" : GData.PlayerParams.m_WorldBoss.LastRank + "(" + GData.PlayerParams.m_WorldBoss.LastPercent + "%)";
            m_Times.text = string.Format(GData.GetData(209).pString, 0, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PRICEDATA_>.GetData(400).nParam[0]);
        }
        
        base.Init();
    }


    // 有BOSS时更新
    void Reload()
    {
        // 检测时间戳
        if (GData.ServerTime.Ticks < GData.PlayerParams.m_WorldBossUpdateTime)
        {
            // The span runs from now until the stored update time and is shown in whole seconds,
            // so 90.7 seconds shows as 90.
            System.TimeSpan Span = new System.DateTime(GData.PlayerParams.m_WorldBossUpdateTime) - GData.ServerTime;

            CommonAskWnd.CreateCommonAskWnd(string.Empty, string.Format(GData.GetData(216).pString, (int)Span.TotalSeconds), null, null);
        }
        else
        {
            C2M_UpdateWorldBoss Protocol = new C2M_UpdateWorldBoss();
            NetworkTask.PostPacket(Protocol, this);
        }
    }

    // 排行
    void GoRank()
    {
        // The previous event's leaderboard is asked for whenever no boss event is active.
        NetworkTask.PostPacket(new C2M_GetWorldBossRank(){ IsLast = m_WorldBoss == null || !m_WorldBoss.IsActive(GData.ServerTime)}, this);
    }

    // 挑战
    void GoAttack()
    {
        // An inactive event is checked before the daily attempt limit, so an inactive event shows
        // only message 214.
        if (m_WorldBoss == null || !m_WorldBoss.IsActive(GData.ServerTime))
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, GData.GetData(214).pString, null, null);
        }
        else if (GData.PlayerParams.m_WorldBoss.IsTimesLimit(GData.ServerTime))
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, GData.GetData(215).pString, null, null);
        }
        else
        {
            NetworkTask.PostPacket(new C2M_RequestMate(), this);
        }
    }

    // 请求队伍反馈
    public void RequestMateResponse()
    {
        MateSelectControl matectl = MateSelectControl.Create();
        // m_PointData is set only in Init while the event is active; GoAttack only sends the
        // request in that case.
        matectl.SetData(m_PointData.id, null);
        matectl.gameObject.SetActive(false);

        this.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(matectl);
    }

    // 是否需要销毁
    public override BaseWnd Resume()
    {
        // 处理销毁 
        if (m_Instance == null)
        {
            // A new instance is loaded from m_Path only when none exists, so an existing window is
            // reused.
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        WorldBossSet control = m_Instance.GetComponent<WorldBossSet>();
        // The instance reference is copied onto the returned component so that its own later
        // Resume call also finds the existing object.
        control.m_Instance = m_Instance;
        return control;
    }

    // 界面刷新
    public override void Refresh()
    {
        // Refresh rebuilds everything through Init, which reruns base.Init.
        Init();
    }
}
