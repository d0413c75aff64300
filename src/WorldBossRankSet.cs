/*
 * Shows one ranking row: leader card, level and name, plus rank and score taken from the previous
 * round's fields when IsLast is true and from the current ones otherwise.
 */
using UnityEngine;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN;

public class WorldBossRankSet : MonoBehaviour
{
    // 组件
    public HeroSet m_WBLeader;          // 队长卡片

    public UILabel m_WBLevel;            // 等级

    public UILabel m_WBRank;             // 排名

    public UILabel m_WBScore;         // 积分

    public UILabel m_WBName;            // 名字

    public void SetData(DB_WORLDBOSS_DATA WorldBoss, bool IsLast)
    {
        m_WBLeader.SetData(WorldBoss.Leader);
        m_WBLevel.text = WorldBoss.Level.ToString();
        // Shows as, for example, NO.3.
        m_WBRank.text = "NO." + (IsLast ? WorldBoss.LastRank : WorldBoss.Rank);
        m_WBScore.text = IsLast ? WorldBoss.LastScore.ToString() : WorldBoss.Score.ToString();
        m_WBName.text = WorldBoss.Name;
    }
}
