/*
 * Builds the enemy side of a player-versus-player battle from the battle's parameter string
 * instead of from monster data. The parameter is parsed once and cached. CreateMonsterResult takes
 * up to four enemy heroes from it and attaches their equipment attributes. It then applies
 * peculiarities for the lead hero and for every binding group the enemy team completes, and places
 * PVPBattler objects in the battler slots after the player's own heroes. Rebirth and boosts are
 * switched off for this battle type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PVPBattle : BattleAI
{
    /// <summary>
    /// Parsed parameters, filled on the first call to GetPVPBattleParam and reused afterwards.
    /// </summary>
    DB_PVP_BATTLE_PARAM m_Param;
    public PVPBattle(_POINTDATA_ pointData, M2C_CreateBattle protocol)
        : base(pointData, protocol)
    {
    }

    public DB_PVP_BATTLE_PARAM GetPVPBattleParam()
    {
        if (m_Param == null)
        {
            m_Param = new DB_PVP_BATTLE_PARAM();
            // Fields in the protocol string are separated by '#', so they are turned into commas
            // before parsing.
            m_Param.Parse(m_Protocol.param.Replace('#', ','));
        }

        return m_Param;
    }

    protected override MonsterResult CreateMonsterResult()
    {
        // Four fixed enemy slots; entries past the parameter's hero count stay null.
        DB_HERO_DATA[] heros = new DB_HERO_DATA[4];
        DB_PVP_BATTLE_PARAM pvpParam = GetPVPBattleParam();

        for (int i = 0; i < heros.Length && i < pvpParam.enemyHeros.Length; i++)
        {
            // This is the parsed parameter's own object, so the equipment attributes set below are
            // also written into the cached parameter.
            heros[i] = pvpParam.enemyHeros[i];

            // An empty player ID marks an unused slot, which is nulled so no battler is created
            // for it.
            if (heros[i].playerID != String.Empty)
            {
                // 构造Equip
                DB_ITEM_DATA item = null;
                if (heros[i].equip1 != 0)
                {
                    // Equipment is matched by UniqID against the parameter's item list; an ID with
                    // no matching item leaves the attribute untouched.
                    item = pvpParam.enemyItems.ToList().Find(
                        x => x.UniqID == heros[i].equip1);
                    if (item != null)
                    {
                        heros[i].Equip1Attr = item.Attr;
                    }
                }

                item = null;
                if (heros[i].equip2 != 0)
                {
                    item = pvpParam.enemyItems.ToList().Find(
                        x => x.UniqID == heros[i].equip2);
                    if (item != null)
                    {
                        heros[i].Equip2Attr = item.Attr;
                    }
                }

                // 构造部分PECU
                // 第一个作为队长计算PECU
                if (i == 0)
                {
                    // Only the hero in slot 0 contributes its own peculiarity.
                    CreatePeculiarity(heros[i].PeculiarityData, 2);
                }
            }
            else
            {
                heros[i] = null;
            }
        }


        // Walks the binding records by index until the table returns null. A record applies when
        // each of its nonzero hero IDs matches some enemy hero. For example, members 101 and 205
        // against enemy IDs 101, 300 and 205 both match, so the peculiarity with the record's id
        // is created. A record with no nonzero members also passes, because result starts true.
        int iBindingDataIndex = 0;
        while (true)
        {
            _BINDINGDATA_ data = _GAMEDATA_<uint, _BINDINGDATA_>.GetByIndex(iBindingDataIndex);
            if (data == null) break;

            List<uint> Group = new List<uint>();
            if(data.uHero1 != 0)
                Group.Add(data.uHero1);
            if (data.uHero2 != 0)
                Group.Add(data.uHero2);
            if (data.uHero3 != 0)
                Group.Add(data.uHero3);
            if (data.uHero4 != 0)
                Group.Add(data.uHero4);

            bool result = true;
            for (int i = 0; i < Group.Count && result; i++ )
            {
                bool r = false;
                foreach (var hero in heros)
                {
                    if (Group[i] != 0 && hero != null && hero.heroID != 0)
                    r |= Group[i] == hero.heroID;
                }

                result &= r;
            }

            if (result)
            {
                _PECULIARITYDATA_ p = _GAMEDATA_<uint, _PECULIARITYDATA_>.GetData(data.id);
                if (p != null)
                {
                    CreatePeculiarity(p, 2);
                }
            }

            iBindingDataIndex++;
        }

        // 构造新的Battlers
        if (m_Battlers.Length < m_Protocol.heros.Length + heros.Length)
        {
            // Enemy slots start right after the player's heroes, so the array must hold the player
            // hero count plus four.
            ReAllocBattlers();
        }

        // 填充
        for (int o = 0; o < heros.Length; o++)
        {
            if (heros[o] == null)
            {
                m_Battlers[m_Protocol.heros.Length + o] = null;
            }
            else
            {
                PVPBattler battler = new PVPBattler();
                battler.m_Hero = heros[o];
                battler.m_AI = this;
                battler.m_nIndex = m_Protocol.heros.Length + o;
                battler.m_Element = heros[o].HeroData.Element;
                // Every enemy gets attack period 4 and a starting cooldown of 1 to 4 by slot,
                // which staggers them.
                battler.m_AttackPeriod = 4;
                battler.m_InitAttr = heros[o].Attr;
                battler.CalcAttr();
                battler.GetCurrentMagicData();
                battler.m_Cooldown = o + 1;
                m_Battlers[m_Protocol.heros.Length + o] = battler;
            }
        }

        // Any slots beyond the player heroes plus four are cleared.
        for (int j = m_Protocol.heros.Length + heros.Length; j < m_Battlers.Length; j++)
        {
            m_Battlers[j] = null;
        }

        // The enemy side is built directly into m_Battlers, so no MonsterResult is returned.
        return null;
    }

    private void ReAllocBattlers()
    {
        List<Battler> battlers = new List<Battler>();
        for(int i=0; i<m_Battlers.Length; i++)
        {
            battlers.Add(m_Battlers[i]);
        }

        // The new size is the player hero count plus four; existing entries keep their indices and
        // the new tail starts null.
        m_Battlers = new Battler[m_Protocol.heros.Length+4];
        for(int i=0; i<m_Battlers.Length && i<battlers.Count; i++)
        {
            m_Battlers[i] = battlers[i];
        }
    }

    public override bool Rebornable
    {
        get
        {
            // Defeated battlers can never be revived in this battle.
            return false;
        }
    }

    public override int AddBoost(int boost)
    {
        // Boost requests are ignored and report zero.
        return 0;
    }
}
