/*
 * Scripts a tutorial battle so its outcome does not depend on chance. New runes come from a fixed
 * repeating sequence, and element results follow a set pattern by call count. Casting magic uses a
 * built-in spell that hits all enemies, and rune elimination runs as if the attacking hero had
 * full SP. The constructor adds a tutorial peculiarity and raises every battler's HP.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBattle : BattleAI
{
    protected int m_RuneIndex;

    protected int m_ElementIndex;

    /// <summary>
    /// 33 entries; each empty rune slot takes the next value and the index wraps, so the 34th fill
    /// reuses entry 0.
    /// </summary>
    protected int[] m_RuneSequence = new int[]
    {
        4, 1, 4, 1, 2, 4, 3, 2, 5, 3, 1, 2, 5, 3, 5, 3, 1, 3, 4,
        5, 2, 3, 2, 5, 1, 5, 2, 3, 1, 1, 4, 1, 3,
    };

    public TutorialBattle(TELRELIN.GameData._POINTDATA_ pointdata, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle protocol)
        : base(pointdata, protocol)
    {
        CreatePeculiarity(
            TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PECULIARITYDATA_>.GetData(200),
            1);

        // Attributes are recalculated after the peculiarity is created, then each battler's HP is
        // raised by int.MaxValue.
        foreach (var battler in m_Battlers)
        {
            if (battler == null) continue;

            battler.CalcAttr();
            battler.AddHP(int.MaxValue);
        }
    }

    protected override void CreateRuneResult(List<int> targets)
    {
        for (int i = 0; i < m_Runes.Length; i++)
        {
            // Only empty (zero) slots are filled, so existing runes keep their values across
            // calls.
            if (m_Runes[i] != 0) continue;

            m_Runes[i] = m_RuneSequence[(m_RuneIndex++) % m_RuneSequence.Length];
        }

        base.CreateRuneResult(targets);
    }

    protected override void CreateElementResult(Battler defender)
    {
        // The previous element result is taken out of the action list so only the latest one is
        // reported.
        if (m_ElementResult != null)
        {
            int index = m_ActionResules.IndexOf(m_ElementResult);
            if (index >= 0)
            {
                m_ActionResules.RemoveAt(index);
            }
        }

        m_ElementResult = new ElementResult();
        m_ElementResult.owner = defender.m_nIndex;
        // Trace by call: the first and third calls give {0,0,6}, the second gives {6,0,0}, the
        // fourth gives {6,6,0}, and every later call gives all zeros.
        if (m_ElementIndex == 0)
        {
            m_ElementResult.elements = new int[] { 0, 0, 6 };
        }
        else if (m_ElementIndex == 1)
        {
            m_ElementResult.elements = new int[] { 6, 0, 0 };
        }
        else if (m_ElementIndex == 2)
        {
            m_ElementResult.elements = new int[] { 0, 0, 6 };
        }
        else if (m_ElementIndex == 3)
        {
            m_ElementResult.elements = new int[] { 6, 6, 0 };
        }
        else
        {
            m_ElementResult.elements = new int[] { 0, 0, 0 };
        }

        ++m_ElementIndex;

        m_ActionResules.Add(m_ElementResult);
    }

    protected override bool CastMagic(int i, int target)
    {
        if (i >= m_Battlers.Length) return false;
        HeroBattler hero = m_Battlers[i] as HeroBattler;
        if (hero == null || hero.Bench || hero.HP <= 0) return false;

        // Removes every ball of value 6; j-- re-checks the same index after RemoveAt shifts the
        // list left.
        for (int j = 0; j < m_ElementBalls.Count; j++)
        {
            if (m_ElementBalls[j] == 6)
            {
                m_ElementBalls.RemoveAt(j--);
            }
        }

        m_MainTarget = target;
        m_Coroutine = new TELRELIN.Coroutine.CoroutineManager.Coroutine(CastMagic());
        m_Coroutine.m_Name = "CastMagic";
        // The cast uses a fixed spell with one AddHP rule on all enemies and params 0, -100, 0;
        // from the hero's own magic only the group is passed on.
        TELRELIN.GameData._MAGICDATA_ magic = new TELRELIN.GameData._MAGICDATA_()
        {
            cRange = new TELRELIN.GameData._MAGICDATA_.RangeType[] { TELRELIN.GameData._MAGICDATA_.RangeType.EnemyAll },
            cRule = new TELRELIN.GameData._MAGICDATA_.Rule[] { TELRELIN.GameData._MAGICDATA_.Rule.AddHP },
            nParam = new int[1, 3] {{ 0, -100, 0 }}
        };
        // Earlier action results are cleared so the cast's results start a fresh list.
        m_ActionResules.Clear();
        ExecuteCast(hero, magic, hero.m_Hero.MagicData.uGroup);
        return true;
    }

    protected override bool EliminateRune(int attacker, int target, HashSet<int> eliminate)
    {
        HeroBattler hero = m_Battlers[attacker] as HeroBattler;
        if (hero == null) return base.EliminateRune(attacker, target, eliminate);

        // SP is raised to max for the base call and then lowered by the same gap. With SP 30 of
        // 100, 70 is added before the call and 70 is taken away after it.
        int curSP = hero.SP;
        hero.AddSP(hero.MaxSP - curSP);

        bool ret = base.EliminateRune(attacker, target, eliminate);

        hero.AddSP(curSP - hero.MaxSP);

        return ret;
    }
}
