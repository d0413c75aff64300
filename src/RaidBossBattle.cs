/*
 * Runs a raid boss fight whose boss level and starting HP come from the battle's parameter string.
 * The fight has an action limit: 20 when the parameter's option is 0 and 50 otherwise. Reaching
 * the limit gives the win to the monsters and ends rebirth, while the boss's HP reaching zero
 * first gives the win to the heroes.
 */
using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class RaidBossBattle : BattleAI
{
    public DB_RaidBossBattleParam m_Param;

    protected Battler m_Boss;

    public int m_TillAction = int.MaxValue;

    public RaidBossBattle(_POINTDATA_ pointdata, M2C_CreateBattle protocol)
        : base(pointdata, protocol)
    {
        m_TillAction = (GetRaidBossParam().option) == 0 ? 20 : 50;
    }

    public DB_RaidBossBattleParam GetRaidBossParam()
    {
        if (m_Param == null)
        {
            m_Param = new DB_RaidBossBattleParam();
            m_Param.Parse(m_Protocol.param.Replace('#', ','));
        }

        return m_Param;
    }

    protected override MonsterResult CreateMonsterResult()
    {
        MonsterResult result = base.CreateMonsterResult();

        // Each MonsterBattler whose id equals the point's first boss id is recalculated at the
        // parameter's level and set to the parameter's HP. With HP 500 and a parameter HP of 1200,
        // AddHP adds 700.
        if (Boss && m_PointData.Boss.Length > 0)
        {
            foreach (var battler in m_Battlers)
            {
                MonsterBattler mb = battler as MonsterBattler;
                if (mb == null || mb.m_MonsterData.id != m_PointData.Boss[0])
                    continue;

                m_Boss = mb;
                // 将Boss的属性修改为 Protocol传入的属性
                battler.m_InitAttr = mb.m_MonsterData.CalcLevelAttr(GetRaidBossParam().level);
                battler.CalcAttr();
                battler.AddHP(-battler.HP + GetRaidBossParam().hp);
            }
        }

        return result;
    }

    public override Winner GetWinner()
    {
        // The action limit is checked first, so it wins over a boss killed on the same action.
        if (m_nAction >= m_TillAction) return Winner.MONSTER;
        if (m_Boss != null && m_Boss.HP <= 0) return Winner.HERO;

        return base.GetWinner();
    }

    public override bool Rebornable
    {
        get
        {
            return m_nAction < m_TillAction;
        }
    }

    public long GetBossDamage()
    {
        if (m_Boss == null) return 0;

        // Damage is starting HP minus remaining HP, e.g. 1200 - 300 = 900; below zero, the full
        // starting HP counts.
        if (m_Boss.HP >= 0)
        {
            return m_Param.hp - m_Boss.HP;
        }

        return m_Param.hp;
    }
}
