/*
 * Runs a seeded, replayable turn-based battle between a hero team and waves of monsters held in
 * three slots, driven by compact orders encoded as short values. CreateBattle picks the concrete
 * class. The constructor builds the first wave, the rune board and the team's peculiarities.
 * LoadOrder decodes and validates each order and leaves a coroutine in m_Coroutine, which
 * ExecuteMain steps until it ends. Every cast goes through ExecuteCast: it resolves targets with
 * the range-function table, applies the nested magic classes, and lets every peculiarity hook
 * adjust the numbers. Results are appended to m_ActionResules as typed events, and each coroutine
 * yield hands the current batch to the caller before clearing it. Units, the board, the element
 * balls and a single random stream are all shared, so the order and number of random draws fixes
 * every outcome.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using C = TELRELIN.Coroutine.CoroutineManager;

/// <summary>
/// 战斗AI.
/// </summary>
public class BattleAI : C
{
    public const int TOTAL_ACTION = 4;                      // 操作时间最大行动次数
    /// <summary>
    /// Also serves as the percentage base. rate_money, rate_exp and rate_drop are divided by it,
    /// the base MaxSP returns it, and both hit-probability helpers return it.
    /// </summary>
    public const int MAX_BOOST = 100;                       // 满能量
    /// <summary>
    /// Returned by HeroBattler.GetCooldown while a seal blocks skills. Ordinary cooldown values are
    /// clamped at 0 or above, so this negative value cannot be mistaken for one.
    /// </summary>
    public const int CD_SEALED = int.MinValue;              // 无法使用魔法

    protected _POINTDATA_ m_PointData;                      // 关卡数据
    protected M2C_CreateBattle m_Protocol;                  // 创建战斗协议
    /// <summary>
    /// Nested units, magics and peculiarities draw from this same instance through m_AI.m_Random,
    /// so their draws interleave with the ones made directly in this class.
    /// </summary>
    protected TELRELIN.Random m_Random;                           // 随机数
    /// <summary>
    /// Set by each accepted order and stepped by ExecuteMain, which drops it once it finishes.
    /// CondEliminatePecul reads its m_Name while a cast is being resolved, to tell a rune match
    /// from other casts.
    /// </summary>
    protected C.Coroutine m_Coroutine;                      // 当前操作
    /// <summary>
    /// In this class CreateDeadResult adds at most one entry per wave. A drop clears the pending
    /// drops of every monster then in the slots, while a new wave rolls its own.
    /// </summary>
    public List<DropResult> m_Drops;                        // 掉落
    /// <summary>
    /// Starts as the stage's own array. ElementProbPecul swaps in an edited copy rather than
    /// changing the stage data in place.
    /// </summary>
    protected int[] m_ElementProb;                          // 属性球概率
    /// <summary>
    /// In this class a unit's m_nIndex equals its slot here. Slots may be null, either for a null
    /// hero in the protocol or for an unused monster slot, so every loop over this array checks for
    /// null.
    /// </summary>
    protected Battler[] m_Battlers;                         // 单位
    public long m_GainExp;                                  // 获得经验
    public long m_GainMoney;                                // 获得金钱
    /// <summary>
    /// Counts the turns that let monsters act. EliminateRune, Pass and Benching raise it by one,
    /// while CastMagic, Boosting and Reborn do not. Cooldowns and every m_TillAction are absolute
    /// values of this counter.
    /// </summary>
    protected int m_nAction;                                // 行动次数
    /// <summary>
    /// Kept within 0..MAX_BOOST by AddBoost. Boosting requires it to be exactly MAX_BOOST and sets
    /// it back to 0 afterwards.
    /// </summary>
    protected int m_Boost;                                  // 能量
    /// <summary>
    /// An offset from the first monster slot, not a battler index. Elimination and cast orders
    /// carry 0..3 in their low two bits, and RangeFuncEnemySingle adds heros.Length to it.
    /// </summary>
    protected int m_MainTarget;                             // 主目标
    protected ElementResult m_ElementResult;                // 当前属性信息
    /// <summary>
    /// Collected balls in arrival order, capped at 10 by Pick. CastMagic removes the oldest
    /// matching ones first.
    /// </summary>
    protected List<int> m_ElementBalls = new List<int>();   // 属性球
    /// <summary>
    /// 1-based wave number. Each hero win advances it, so after the last wave is cleared it goes
    /// past Round.Length and no further wave is built.
    /// </summary>
    public int m_Round = 1;                                 // 回合
    public string m_Log = string.Empty;
    /// <summary>
    /// Each range code in magic data is an index into this table. The order in which the
    /// constructor fills it therefore fixes the meaning of every code.
    /// </summary>
    protected RangeFunc[] m_RangeFuncs = new RangeFunc[20]; // 范围函数
    /// <summary>
    /// Ten board slots holding Rune values, where 0 marks an empty slot waiting for refill. An
    /// elimination mask can select any of the ten, but ChangeMagic and ChangePecul look only at the
    /// first nine.
    /// </summary>
    protected int[] m_Runes = new int[10];                  // 法珠
    /// <summary>
    /// Only accepted orders are appended, in the order they were loaded, so the array can be fed
    /// back into LoadOrder(short[]).
    /// </summary>
    private List<short> m_Orders = new List<short>();       // 操作记录
    /// <summary>
    /// Holds the list returned by the latest range function other than Same. It is not reset
    /// between casts.
    /// </summary>
    protected List<Battler> m_SameRange = new List<Battler>();          // 上次受术者集合
    /// <summary>
    /// Hooks run in this list's order. Leader peculiarities come first, then bindings, and within
    /// each peculiarity its rules follow in table order.
    /// </summary>
    protected List<BasePecul> m_Peculs = new List<BasePecul>();         // 特性
    /// <summary>
    /// The pending event batch. Order methods and coroutines clear it at the start and after every
    /// yield, and some hooks search it or remove entries from it.
    /// </summary>
    public List<ActionResult> m_ActionResules = new List<ActionResult>();   // 操作结果

    /// <summary>
    /// Setup runs in a fixed order so replays match. The range table, random stream and rewards
    /// come first, then the first wave and the rune board, then peculiarities, and heroes last.
    /// Because heroes are placed last, monster buff casts made while building the first wave find
    /// no hero targets. The first wave's stats are also computed before any peculiarity exists, and
    /// later recalculations include them.
    /// </summary>
    protected BattleAI(_POINTDATA_ pointData, M2C_CreateBattle protocol)
    {
        // Codes 2..7 pick our side or the enemy side, as a single unit, all units or one random
        // unit. Codes 8..19 pair our-side and enemy-side filters by element, so element e uses
        // code 6 + 2e for our side and 7 + 2e for the enemy.
        m_RangeFuncs[0] = RangeFuncNone;
        m_RangeFuncs[1] = RangeFuncSame;
        m_RangeFuncs[2] = RangeFuncOurSingle;
        m_RangeFuncs[3] = RangeFuncEnemySingle;
        m_RangeFuncs[4] = RangeFuncOurAll;
        m_RangeFuncs[5] = RangeFuncEnemyAll;
        m_RangeFuncs[6] = RangeFuncOurRandom;
        m_RangeFuncs[7] = RangeFuncEnemyRandom;
        m_RangeFuncs[8] = RangeFuncOurElement1;
        m_RangeFuncs[9] = RangeFuncEnemyElement1;
        m_RangeFuncs[10] = RangeFuncOurElement2;
        m_RangeFuncs[11] = RangeFuncEnemyElement2;
        m_RangeFuncs[12] = RangeFuncOurElement3;
        m_RangeFuncs[13] = RangeFuncEnemyElement3;
        m_RangeFuncs[14] = RangeFuncOurElement4;
        m_RangeFuncs[15] = RangeFuncEnemyElement4;
        m_RangeFuncs[16] = RangeFuncOurElement5;
        m_RangeFuncs[17] = RangeFuncEnemyElement5;
        m_RangeFuncs[18] = RangeFuncOurElement6;
        m_RangeFuncs[19] = RangeFuncEnemyElement6;
        m_PointData = pointData;
        m_Protocol = protocol;
        // Every random draw comes from this seed: runes, monster picks, drops, element balls and
        // damage repeats. Adding or reordering any draw changes every outcome of a replay.
        m_Random = new TELRELIN.Random(m_Protocol.seed);
        // The rate values are percentages. With Money 500 and rate_money 150, the gain is 750.
        m_GainMoney = pointData.Money * protocol.rate_money / MAX_BOOST;
        // Integer division truncates here. For example, Exp 33 at rate_exp 50 gives 16.
        m_GainExp = pointData.Exp * protocol.rate_exp / MAX_BOOST;
        m_Drops = new List<DropResult>();
        m_ElementProb = m_PointData.nBallProb;
        // Slots are laid out with heroes first, then 3 monster slots. A monster's battler index is
        // therefore heros.Length + 0..2.
        m_Battlers = new Battler[protocol.heros.Length + 3];
        // Monsters must be created before the hero loop below. CreateMonsterResult nulls the slots
        // past the monster range, and it applies monster buffs through ExecuteCast.
        CreateMonsterResult();
        // A null target list marks a full board refill, as opposed to a partial rune change.
        CreateRuneResult(null);

        // 队长特性
        for (int i = 0; i < protocol.heros.Length; i++)
            if (i == 0 || protocol.heros[i].IsFriendLeader())
                CreatePeculiarity(protocol.heros[i].PeculiarityData, 1);

        // 羁绊特性
        for (int index = 0; ; index++)
        {
            // Every binding in the table is tested in index order. GetByIndex returning null ends
            // the scan.
            _BINDINGDATA_ binding = _GAMEDATA_<uint, _BINDINGDATA_>.GetByIndex(index);
            if (binding == null)
                break;
            // Only nonzero hero ids become requirements, so a binding lists between zero and four
            // required members.
            List<uint> heroIds = new List<uint>();
            if (binding.uHero1 != 0)
                heroIds.Add(binding.uHero1);
            if (binding.uHero2 != 0)
                heroIds.Add(binding.uHero2);
            if (binding.uHero3 != 0)
                heroIds.Add(binding.uHero3);
            if (binding.uHero4 != 0)
                heroIds.Add(binding.uHero4);
            // A binding applies only when each required id matches some team hero. With no
            // required ids the loop body never runs, all stays true, and the binding applies.
            bool all = true;
            for (int i = 0; i < heroIds.Count && all; i++)
            {
                bool found = false;
                // Friend leaders and heroes with id 0 never satisfy a binding requirement, even
                // when their id matches.
                foreach (var hero in protocol.heros)
                    if (heroIds[i] != 0 && hero.heroID != 0 && !hero.IsFriendLeader())
                        found |= heroIds[i] == hero.heroID;
                all &= found;
            }
            if (all)
            {
                // The peculiarity is looked up using the binding's own id.
                _PECULIARITYDATA_ peculData = _GAMEDATA_<uint, _PECULIARITYDATA_>.GetData(binding.id);
                if (peculData != null)
                    CreatePeculiarity(peculData, 1);
            }
        }

        // 英雄
        for (int i = 0; i < protocol.heros.Length; i++)
        {
            // A null hero leaves its slot null. The range functions and most loops skip null
            // slots.
            if (protocol.heros[i] == null)
                continue;
            HeroBattler battler = new HeroBattler();
            m_Battlers[i] = battler;
            battler.m_AI = this;
            battler.m_Hero = protocol.heros[i];
            // Slot and index stay equal for heroes. A swap changes only m_Position and never moves
            // a hero between slots.
            battler.m_nIndex = i;
            // The feeling value adds one percent per full 300 points. Feeling 1500 gives a factor
            // of (100 + 5) / 100, a 5% increase, and feeling below 300 changes nothing. Heroes
            // beyond the end of the feeling array keep their base attributes.
            if (i >= protocol.feeling.Length)
                battler.m_InitAttr = protocol.heros[i].Attr;
            else
                battler.m_InitAttr = protocol.heros[i].Attr * (MAX_BOOST + protocol.feeling[i] / 300) / MAX_BOOST;
            battler.m_Element = protocol.heros[i].HeroData.Element;
            // The first cast becomes available nCD actions from now. A hero with no magic gets
            // int.MaxValue and so never comes off cooldown.
            battler.m_Cooldown = protocol.heros[i].MagicData != null ? Action + protocol.heros[i].MagicData.nCD : int.MaxValue;
            // Position 4 is the bench. A hero in slot 4 therefore starts on the bench, and the
            // first four heroes start active.
            battler.m_Position = i;
            // m_HP starts at long.MaxValue and m_SP at int.MaxValue, and CalcAttr clamps both
            // down, so every hero starts at full HP and SP. The same clamp gives monsters full HP
            // when they are created.
            battler.CalcAttr();
        }
    }

    /// <summary>
    /// 行动次数
    /// </summary>
    public int Action
    {
        get
        {
            return m_nAction;
        }
    }

    /// <summary>
    /// 是否BOSS回合
    /// </summary>
    public virtual bool Boss
    {
        get
        {
            // The last wave counts as the boss wave. Round is 1-based and Round.Length is the
            // number of waves.
            return m_Round >= m_PointData.Round.Length;
        }
    }

    /// <summary>
    /// 增加能量
    /// </summary>
    /// <returns>返回变化前数值</returns>
    public virtual int AddBoost(int boost)
    {
        // Returns the previous value, so callers detect a real change by comparing it with
        // m_Boost. For example, at 80, adding 35 stores 100 and returns 80.
        int old = m_Boost;
        m_Boost += boost;
        if (m_Boost > MAX_BOOST)
            m_Boost = MAX_BOOST;
        else if (m_Boost < 0)
            m_Boost = 0;
        return old;
    }

    /// <summary>
    /// 创建战斗
    /// </summary>
    public static BattleAI CreateBattle(_POINTDATA_ pointData, M2C_CreateBattle protocol)
    {
        // The tutorial protocol types are checked first, so a tutorial keeps its own class even
        // when its group id would also match below.
        if (protocol is M2C_CreateTutorialBattle)
            return new TutorialBattle(pointData, protocol);
        if (protocol is M2C_CreateTutorialBattle2)
            return new TutorialBattle2(pointData, protocol);
        // Matching group ids select the raid boss and PVP subclasses. Any other stage uses the
        // base class.
        if (pointData.Group == 10101u)
            return new RaidBossBattle(pointData, protocol);
        if (pointData.Group == 20001u)
            return new PVPBattle(pointData, protocol);
        return new BattleAI(pointData, protocol);
    }

    /// <summary>
    /// 操作记录
    /// </summary>
    public short[] Orders
    {
        get
        {
            // Returns a copy, so callers cannot alter the recorded log.
            return m_Orders.ToArray();
        }
    }

    /// <summary>
    /// 执行操作
    /// </summary>
    public bool LoadOrder(short order)
    {
        // Order values fall into ranges. 0 passes and positive values eliminate runes. Values
        // 0x8000..0xAFFF, read as unsigned, are reborn, pick and boost orders. The remaining
        // negative values are bitwise complements that address a hero's skill or a bench swap.
        if (order == 0)
        {
            m_Coroutine = new C.Coroutine(Pass());
            m_Coroutine.m_Name = "Pass";
        }
        else if (order > 0)
        {
            // 低2位为目标，其后3位为攻击者，其余为消除的法珠
            int target = order % 4;
            // Worked example: 230 is 7 << 5 | 1 << 2 | 2, which decodes as target 2, attacker slot
            // 1 and rune slots 0, 1 and 2. A positive short leaves at most ten mask bits, one per
            // rune slot.
            int attacker = (order >> 2) % 8;
            int mask = order >> 5;
            HashSet<int> eliminate = new HashSet<int>();
            // Mask bits beyond the board length are ignored.
            for (int i = 0; i < m_Runes.Length; i++)
                if ((mask & (1 << i)) != 0)
                    eliminate.Add(i);
            if (!EliminateRune(attacker, target, eliminate))
                return false;
        }
        else if ((ushort)order >= 0x8000 && (ushort)order <= 0x8FFF)
        {
            // The whole order value is passed on and compared with the ticket list.
            if (!Reborn(order))
                return false;
        }
        else if ((ushort)order >= 0x9000 && (ushort)order <= 0x9FFF)
        {
            if (!Pick(order))
                return false;
        }
        else if ((ushort)order >= 0xA000 && (ushort)order <= 0xAFFF)
        {
            // The low 12 bits carry the boost target, so 0xA002 targets monster offset 2.
            if (!Boosting((ushort)order % 4096))
                return false;
        }
        else if (~order < m_Protocol.heros.Length * 4)
        {
            // With 5 heroes, complements 0..19 cast skills. For example, order -7 has complement
            // 6, so hero 1 casts at target 2.
            if (!CastMagic(~order / 4, ~order % 4))
                return false;
        }
        else if (~order < m_Protocol.heros.Length * 5)
        {
            // Complements just above the skill range choose the hero to bench. With 5 heroes,
            // order -23 has complement 22 and benches slot 2.
            if (!Benching(~order - m_Protocol.heros.Length * 4))
                return false;
        }
        else
            return false;
        // Only orders that were accepted are recorded. Rejected orders leave no trace, so the
        // Orders array can be replayed as-is.
        m_Orders.Add(order);
        return true;
    }

    /// <summary>
    /// 依次执行全部操作
    /// </summary>
    public virtual void LoadOrder(short[] orders)
    {
        // After a replay the log holds exactly the accepted prefix of the given orders.
        m_Orders.Clear();
        int i = 0;
        // Replay stops at the first order that is rejected. Each accepted order's coroutine is run
        // to completion before the next order is loaded, so the shared random stream is consumed
        // in the same sequence every time.
        while (i < orders.Length && LoadOrder(orders[i++]))
            while (ExecuteMain())
            {
            }
    }

    #region 范围函数
    protected List<Battler> RangeFuncNone(Battler attacker)
    {
        // Every range function except Same overwrites m_SameRange. Range code 1 in a later rule of
        // the same magic then reuses the previous rule's targets.
        return m_SameRange = new List<Battler>();
    }

    protected List<Battler> RangeFuncSame(Battler attacker)
    {
        // Returns the stored list object itself. At the first rule of a cast it still holds the
        // targets from the last non-Same rule of an earlier cast.
        return m_SameRange;
    }

    protected List<Battler> RangeFuncOurSingle(Battler attacker)
    {
        // The attacker is returned even when it is dead or benched.
        List<Battler> battlers = new List<Battler>();
        battlers.Add(attacker);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemySingle(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        for (int i = 0; i < m_Battlers.Length; i++)
        {
            Battler battler;
            // Heroes start scanning at the monster slot chosen by m_MainTarget and wrap around the
            // whole array. With 5 heroes, 8 slots and target 1, the visit order is 6, 7, 0..5.
            // Heroes are filtered out, so slot 6 is tried first, then 7, then 5. Monsters scan
            // from slot 0 and take the first living active hero.
            if (attacker is HeroBattler)
                battler = m_Battlers[(m_Protocol.heros.Length + i + m_MainTarget) % m_Battlers.Length];
            else
                battler = m_Battlers[i];
            // Benched units, dead units and units on the attacker's side are never picked.
            if (battler == null || battler.Bench || battler.HP <= 0 || !IsEnemy(attacker, battler))
                continue;
            battlers.Add(battler);
            // The loop returns on the first valid enemy. If there is no such enemy, an empty list
            // is returned and stored.
            return m_SameRange = battlers;
        }
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurAll(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        // Includes the attacker itself when it is alive and active.
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyAll(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurRandom(Battler attacker)
    {
        List<Battler> battlers = RangeFuncOurAll(attacker);
        if (battlers.Count <= 1)
            return m_SameRange = battlers;
        // Exactly one random draw is made, and only when there are two or more candidates. A
        // single candidate consumes no randomness.
        battlers[0] = battlers[m_Random.GetRandomInt(battlers.Count)];
        battlers.RemoveRange(1, battlers.Count - 1);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyRandom(Battler attacker)
    {
        // Makes the same single draw as RangeFuncOurRandom, but over the living active enemies.
        List<Battler> battlers = RangeFuncEnemyAll(attacker);
        if (battlers.Count <= 1)
            return m_SameRange = battlers;
        battlers[0] = battlers[m_Random.GetRandomInt(battlers.Count)];
        battlers.RemoveRange(1, battlers.Count - 1);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement1(Battler attacker)
    {
        // The element ranges repeat the side filters of the all-unit ranges with one extra element
        // test. Only the element value and the side differ between the twelve functions.
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 1 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement1(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 1 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement2(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 2 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement2(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 2 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement3(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 3 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement3(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 3 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement4(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 4 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement4(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 4 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement5(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 5 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement5(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 5 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncOurElement6(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 6 && !IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }

    protected List<Battler> RangeFuncEnemyElement6(Battler attacker)
    {
        List<Battler> battlers = new List<Battler>();
        foreach (var battler in m_Battlers)
            if (battler != null && !battler.Bench && battler.HP > 0 && battler.m_Element == 6 && IsEnemy(attacker, battler))
                battlers.Add(battler);
        return m_SameRange = battlers;
    }
    #endregion

    /// <summary>
    /// 是否敌对
    /// </summary>
    protected bool IsEnemy(Battler a, Battler b)
    {
        // Sides are decided by runtime type alone. Two different subclasses on the same side would
        // treat each other as enemies.
        return a.GetType() != b.GetType();
    }

    /// <summary>
    /// 创建特性（1：英雄方，2：PVP方）
    /// </summary>
    protected void CreatePeculiarity(_PECULIARITYDATA_ peculdata, byte faction)
    {
        // A missing peculiarity, such as a binding whose id has no peculiarity entry, is ignored.
        if (peculdata == null)
            return;
        BasePecul condition = null;
        // Rules within one peculiarity are chained. Each rule created gets the one before it as
        // its condition, so a Cond* rule gates the rules listed after it.
        for (int i = 0; i < peculdata.cRule.Length; i++)
        {
            BasePecul pecul = null;
            // Faction 1 maps fifteen rule types to hero-side classes, and faction 2 has PVP
            // classes for nine rule types. Any other faction value creates nothing.
            if (faction == 1)
            {
                // Some constructors act at once. GainPecul rescales the rewards and
                // ElementProbPecul edits the ball table while being built, so the creation order
                // affects the result.
                switch (peculdata.cRule[i])
                {
                    case _PECULIARITYDATA_.Rule.AttrRate:
                        pecul = new AttrRatePecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHP:
                        pecul = new CondHPPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Reduce:
                        pecul = new ReducePecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.AvoidDead:
                        pecul = new AvoidDeadPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondEliminate:
                        pecul = new CondEliminatePecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Change:
                        pecul = new ChangePecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Resume:
                        pecul = new ResumePecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Gain:
                        pecul = new GainPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondAllElement:
                        pecul = new CondAllElementPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHeroElement:
                        pecul = new CondHeroElementPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHitElement:
                        pecul = new CondHitElementPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondProb:
                        pecul = new CondProbPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.RestSP:
                        pecul = new RestSPPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.ElementProb:
                        pecul = new ElementProbPecul(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.DefendRate:
                        pecul = new DefendRatePecul(this, peculdata, i, condition);
                        break;
                }
            }
            else if (faction == 2)
            {
                switch (peculdata.cRule[i])
                {
                    case _PECULIARITYDATA_.Rule.AttrRate:
                        pecul = new AttrRatePeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHP:
                        pecul = new CondHPPeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Reduce:
                        pecul = new ReducePeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.AvoidDead:
                        pecul = new AvoidDeadPeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.Resume:
                        pecul = new ResumePeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondAllElement:
                        pecul = new CondAllElementPeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHeroElement:
                        pecul = new CondHeroElementPeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.CondHitElement:
                        pecul = new CondHitElementPeculPVP(this, peculdata, i, condition);
                        break;
                    case _PECULIARITYDATA_.Rule.DefendRate:
                        pecul = new DefendRatePeculPVP(this, peculdata, i, condition);
                        break;
                }
            }
            // Rule types that have no class for this faction are skipped. They do not break the
            // chain, because condition is only advanced when a rule is actually created.
            if (pecul != null)
            {
                m_Peculs.Add(pecul);
                condition = pecul;
            }
        }
    }

    #region 生成操作原子
    protected void CreateAttackResult(Battler attacker, _MAGICDATA_ magicdata, uint effect, List<Battler> defenders)
    {
        // ExecuteCast emits this for the first rule of each cast only, listing that rule's
        // targets.
        AttackResult result = new AttackResult();
        result.owner = attacker.m_nIndex;
        result.name = attacker.Name;
        result.magicdata = magicdata;
        // In the calls shown, this is the magic's uGroup as passed to ExecuteCast.
        result.effect = effect;
        // Defender indexes are copied at this point. Later changes to the range list do not affect
        // the event.
        result.defenders = new List<int>(defenders.Count);
        foreach (var defender in defenders)
            result.defenders.Add(defender.m_nIndex);
        m_ActionResules.Add(result);
    }

    protected void CreateMissResult(Battler defender)
    {
        MissResult result = new MissResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        m_ActionResules.Add(result);
    }

    /// <summary>
    /// Callers apply AddHP first, so now holds the HP after the change. hit is the repeat number
    /// within a multi-hit DamageMagic and 0 everywhere else.
    /// </summary>
    protected void CreateHPResult(Battler defender, long delta, bool critical, int hit)
    {
        HPResult result = new HPResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        result.delta = delta;
        result.critical = critical;
        result.now = defender.HP;
        result.max = defender.MaxHP;
        result.hit = hit;
        m_ActionResules.Add(result);
    }

    /// <summary>
    /// ExecuteCast passes the new total after a damaging cast. Boosting passes 0 to show the reset.
    /// </summary>
    protected void CreateBoostResult(int boost)
    {
        BoostResult result = new BoostResult();
        result.boost = boost;
        m_ActionResules.Add(result);
    }

    protected void CreateSPResult()
    {
        // Each event is a fresh snapshot of every hero's SP, not only the SP that changed.
        SPResult result = GetCurrentSPResult();
        m_ActionResules.Add(result);
    }

    protected void CreateHurtResult(Battler defender)
    {
        HurtResult result = new HurtResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        m_ActionResules.Add(result);
    }

    protected virtual void CreateDeadResult(Battler defender)
    {
        DeadResult result = new DeadResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        m_ActionResules.Add(result);
        // Only a monster with a pending drop produces a drop event. Once it fires, every monster
        // in the slots, including this one, loses its pending drop.
        MonsterBattler monster = defender as MonsterBattler;
        if (monster != null && (monster.m_DropHero != null || monster.m_DropItem != null))
        {
            // 掉落，一次战斗只掉一件
            DropResult drop = new DropResult();
            drop.owner = monster.m_nIndex;
            drop.name = monster.Name;
            drop.itemdata = monster.m_DropItem;
            drop.herodata = monster.m_DropHero;
            drop.rank = monster.m_MonsterData.cDropRank;
            m_ActionResules.Add(drop);
            m_Drops.Add(drop);
            foreach (var battler in m_Battlers)
                if (battler is MonsterBattler)
                {
                    (battler as MonsterBattler).m_DropHero = null;
                    (battler as MonsterBattler).m_DropItem = null;
                }
        }
        // Target 0 is the default main target. If the chosen target dies, targeting falls back to
        // slot 0.
        if (m_MainTarget != 0 && defender.m_nIndex == m_MainTarget)
            m_MainTarget = 0;
        // A dead unit loses all of its buffs and is marked for recalculation, so any peculiarity
        // that depends on it reads fresh stats.
        if (defender.m_Magics.Count > 0)
        {
            defender.m_Magics.Clear();
            defender.m_bNeedCalc = true;
        }
    }

    protected void CreateRebornResult(Battler defender)
    {
        RebornResult result = new RebornResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        m_ActionResules.Add(result);
    }

    protected void CreateBuffResult(Battler defender)
    {
        // Attributes must be recalculated first, because OnBuffResult reads the values updated by
        // OnCalc, such as m_Delta.
        defender.CalcAttr();
        BuffResult result = new BuffResult();
        result.owner = defender.m_nIndex;
        result.name = defender.Name;
        result.magicdatas = new List<_MAGICDATA_>(defender.m_Magics.Count);
        // Atk, Def and their round counts start at zero, so each buff's OnBuffResult can keep the
        // strongest value seen so far.
        result.Atk = 0;
        result.Def = 0;
        result.AtkRound = 0;
        result.DefRound = 0;
        foreach (var magic in defender.m_Magics)
        {
            result.magicdatas.Add(magic.m_MagicData);
            magic.OnBuffResult(ref result);
        }
        m_ActionResules.Add(result);
    }

    protected virtual void CreateRuneResult(List<int> targets)
    {
        for (int i = 0; i < m_Runes.Length; i++)
        {
            if (m_Runes[i] != 0)
                continue;
            // Only empty slots (value 0) are refilled. CumulativeDistribution returns a 0-based
            // index, and +1 maps it to Rune values 1 and up.
            m_Runes[i] = m_Random.CumulativeDistribution(m_PointData.nRuneProb) + 1;
        }
        RuneResult result = new RuneResult();
        // The board is copied, so later rune changes do not rewrite this event.
        result.runes = new List<int>(m_Runes).ToArray();
        // A partial change carries a copy of the changed slots. The constructor and the refill
        // after an elimination pass null.
        result.targets = targets == null ? null : new List<int>(targets);
        m_ActionResules.Add(result);
    }

    protected virtual MonsterResult CreateMonsterResult()
    {
        // The number of monsters comes from the current round's entry. m_Round must stay between 1
        // and Round.Length here.
        _MONSTERDATA_[] monsterDatas = new _MONSTERDATA_[m_PointData.Round[m_Round - 1]];
        // Worked example with 5 waves: wave 3 draws from Chief and wave 5 from Boss. With 1 or 2
        // waves the boss check wins, because it is tested first and the last wave is also the
        // middle one.
        int count = 0;
        if (Boss)
        {
            // Fixed entries are taken in list order and never exceed the wave's monster count. A
            // failed lookup leaves null, and that slot is filled randomly below.
            for (int i = 0; i < m_PointData.Boss.Length && count < monsterDatas.Length; i++)
                monsterDatas[count++] = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_PointData.Boss[i]);
        }
        else if (m_Round == m_PointData.Round.Length / 2 + 1)
        {
            for (int i = 0; i < m_PointData.Chief.Length && count < monsterDatas.Length; i++)
                monsterDatas[count++] = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_PointData.Chief[i]);
        }
        // 首领放在中间
        if (monsterDatas.Length >= 3)
        {
            // Example with 3 slots: a single boss [B, -, -] becomes [-, B, -], and two chiefs [A,
            // B, -] become [A, -, B].
            if (count == 1)
            {
                monsterDatas[1] = monsterDatas[0];
                monsterDatas[0] = null;
            }
            else if (count == 2)
            {
                monsterDatas[2] = monsterDatas[1];
                monsterDatas[1] = null;
            }
        }
        // Each remaining empty slot costs one random draw, taken in slot order.
        for (int i = 0; i < monsterDatas.Length; i++)
            if (monsterDatas[i] == null)
                monsterDatas[i] = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_PointData.Monster[m_Random.CumulativeDistribution(m_PointData.Prob)]);
        // A single monster is padded out to 3 slots with the monster in the centre. The null slots
        // clear their battler entries below.
        if (monsterDatas.Length == 1)
            monsterDatas = new _MONSTERDATA_[] { null, monsterDatas[0], null };

        MonsterResult result = new MonsterResult();
        result.monsterDatas = monsterDatas;
        // types stays all zero in this method, so every monster's m_Type is 0 in this class.
        result.types = new byte[monsterDatas.Length];
        result.elements = new byte[monsterDatas.Length];
        for (int i = 0; i < monsterDatas.Length; i++)
        {
            if (monsterDatas[i] == null)
            {
                m_Battlers[m_Protocol.heros.Length + i] = null;
                continue;
            }
            result.elements[i] = (byte)monsterDatas[i].uElement;
            MonsterBattler battler = new MonsterBattler();
            m_Battlers[m_Protocol.heros.Length + i] = battler;
            battler.m_AI = this;
            battler.m_nIndex = m_Protocol.heros.Length + i;
            battler.m_MonsterData = result.monsterDatas[i];
            // The attack period varies by a random -1..1 around the data value and is kept at 1 or
            // more.
            battler.m_AttackPeriod = battler.m_MonsterData.nAction + m_Random.GetRandomInt(-1, 1);
            if (battler.m_AttackPeriod < 1)
                battler.m_AttackPeriod = 1;
            battler.m_Type = result.types[i];
            battler.m_Element = result.elements[i];
            battler.m_InitAttr = result.monsterDatas[i].Attr;
            battler.CalcAttr();
            // Called once to roll the first magic and set the first cooldown. The stored magic is
            // still null, so nothing fires. The call only consumes random draws and schedules the
            // first attack.
            battler.GetCurrentMagicData();
            battler.m_DropHero = null;
            battler.m_DropItem = null;
            // Drop chances are scaled by rate_drop as a percentage over a MAX_BOOST total. A
            // negative result means no drop. Indices cover hero drops first, then item drops.
            int drop = m_Random.CumulativeDistribution(result.monsterDatas[i].nDropProb, MAX_BOOST,
                new TELRELIN.Utility.CumulativeFunc((cumulative, index, prob) => cumulative + prob * m_Protocol.rate_drop / MAX_BOOST));
            if (drop < 0)
                continue;
            // A drop index past both lists gives no drop.
            if (drop < result.monsterDatas[i].uDropHero.Length)
                battler.m_DropHero = _GAMEDATA_<uint, _HERODATA_>.GetData(result.monsterDatas[i].uDropHero[drop]);
            else if (drop < result.monsterDatas[i].uDropHero.Length + result.monsterDatas[i].uDropItem.Length)
                battler.m_DropItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(result.monsterDatas[i].uDropItem[drop - result.monsterDatas[i].uDropHero.Length]);
        }
        // Slots beyond this wave's monsters are cleared so that monsters from the previous wave
        // cannot linger.
        for (int i = m_Protocol.heros.Length + monsterDatas.Length; i < m_Battlers.Length; i++)
            m_Battlers[i] = null;
        m_ActionResules.Add(result);

        // 怪物自带效果
        foreach (var battler in m_Battlers)
        {
            // Monster buffs are cast only after every new monster is in place, in slot order. They
            // go through ExecuteCast like attacks, so they spend random draws, raise events and
            // trigger peculiarity hooks.
            MonsterBattler monster = battler as MonsterBattler;
            if (monster == null)
                continue;
            foreach (uint buff in monster.m_MonsterData.uBuffs)
            {
                _MAGICDATA_ magicdata = _GAMEDATA_<uint, _MAGICDATA_>.GetData(buff);
                if (magicdata != null)
                    ExecuteCast(monster, magicdata, magicdata.uGroup);
            }
        }
        return result;
    }

    protected void CreateBenchResult(int old_bench, int new_bench)
    {
        BenchResult result = new BenchResult();
        result.old_bench = old_bench;
        result.new_bench = new_bench;
        m_ActionResules.Add(result);
    }

    protected virtual void CreateElementResult(Battler defender)
    {
        // There is only ever one live element event. A new hit replaces the previous one in the
        // current batch, so the display shows only the latest set.
        if (m_ElementResult != null)
        {
            int index = m_ActionResules.IndexOf(m_ElementResult);
            if (index >= 0)
                m_ActionResules.RemoveAt(index);
        }
        m_ElementResult = new ElementResult();
        m_ElementResult.owner = defender.m_nIndex;
        for (int i = 0; i < m_ElementResult.elements.Length; i++)
            m_ElementResult.elements[i] = m_Random.CumulativeDistribution(m_ElementProb);
        m_ActionResules.Add(m_ElementResult);
    }
    #endregion

    /// <summary>
    /// 胜负判定
    /// </summary>
    public virtual Winner GetWinner()
    {
        // Benched heroes count as alive here, because only null and HP are checked.
        bool hero = false, monster = false;
        foreach (var battler in m_Battlers)
        {
            if (battler == null || battler.HP <= 0)
                continue;
            if (battler is HeroBattler)
                hero = true;
            else
                monster = true;
        }
        bool victory = true;
        // VictoryType 0 means plain elimination. Other types can turn a cleared field into a
        // monster win.
        if ((int)m_PointData.VictoryType != 0)
        {
            switch (m_PointData.VictoryType)
            {
                case _POINTDATA_.Type.HP_ABOVE:
                    if (hero && !monster)
                    {
                        float finalHP = 0, realHP = 0;
                        foreach (var battler in m_Battlers)
                            if (battler != null && battler is HeroBattler)
                            {
                                finalHP += battler.MaxHP;
                                realHP += battler.HP;
                            }
                        // HP is compared in tenths of a percent. Param 750 requires at least 75.0%
                        // of the team's total HP to be left, counting benched heroes.
                        victory = realHP * 1000 / finalHP >= m_PointData.VictoryParam[0];
                    }
                    break;

                case _POINTDATA_.Type.HP_BELOW:
                    if (hero && !monster)
                    {
                        float finalHP = 0, realHP = 0;
                        foreach (var battler in m_Battlers)
                            if (battler != null && battler is HeroBattler)
                            {
                                finalHP += battler.MaxHP;
                                realHP += battler.HP;
                            }
                        // Uses the same measure as HP_ABOVE, but passes when at most the given
                        // share of HP is left.
                        victory = realHP * 1000 / finalHP <= m_PointData.VictoryParam[0];
                    }
                    break;

                case _POINTDATA_.Type.HERO_ALIVE:
                    if (hero && !monster)
                    {
                        int alive = 0;
                        foreach (var battler in m_Battlers)
                            if (battler != null && battler is HeroBattler && battler.HP > 0)
                                alive++;
                        // Benched heroes are counted as well.
                        victory = alive >= m_PointData.VictoryParam[0];
                    }
                    break;

                default:
                    // Unknown victory types fall back to plain elimination.
                    victory = true;
                    break;
            }
        }
        if (!hero || !victory)
            return Winner.MONSTER;
        // Heroes alive with monsters also alive means the battle is still running (DEUCE). It does
        // not mean a draw.
        if (!monster)
            return Winner.HERO;
        return Winner.DEUCE;
    }

    /// <summary>
    /// 是否可以复活
    /// </summary>
    public virtual bool Rebornable
    {
        get
        {
            // Revives are allowed only for plain elimination stages, because the HP and
            // alive-count victory rules would be bypassed.
            return (int)m_PointData.VictoryType == 0;
        }
    }

    #region 操作过程
    /// <summary>
    /// Each yield hands one batch of result events to the display. The list is cleared after each
    /// batch, so every event appears in exactly one batch.
    /// </summary>
    protected IEnumerator EliminateRune(Battler attacker, _MAGICDATA_ magicdata)
    {
        m_ActionResules.Clear();
        // The hero's magic resolves at the current action count, so any duration it applies is
        // measured from the count before this turn.
        ExecuteCast(attacker, magicdata, magicdata.uGroup);
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        // The hero's cast happens before the action count goes up. Monster cooldowns are then
        // checked against the new count.
        m_nAction++;
        foreach (var monster in m_Battlers)
        {
            // PVP opponents act in the EliminateRune path, but the Pass and Benching paths let
            // only MonsterBattler act.
            if (monster == null || !(monster is MonsterBattler) && !(monster is PVPBattler))
                continue;
            // Returns null while the monster is still cooling down. A monster therefore acts only
            // on the turn its cooldown reaches the new count.
            magicdata = monster.GetCurrentMagicData();
            if (magicdata != null)
                ExecuteCast(monster, magicdata, magicdata.uGroup);
        }
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        // End-of-turn processing runs after the monsters have acted, so buffs applied this turn
        // already tick once.
        ExecuteBuff();
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        // The round advances only on a hero win. Past the last wave, m_Round goes beyond
        // Round.Length and no new wave is created.
        if (GetWinner() == Winner.HERO && ++m_Round <= m_PointData.Round.Length)
            CreateMonsterResult();
        if (m_ActionResules.Count > 0)
            yield return null;
    }

    /// <summary>
    /// A pass takes a turn with no hero cast. The action count rises, monsters act, buffs tick and
    /// the wave may advance.
    /// </summary>
    protected IEnumerator Pass()
    {
        m_ActionResules.Clear();
        m_nAction++;
        foreach (var monster in m_Battlers)
        {
            if (monster == null || !(monster is MonsterBattler))
                continue;
            _MAGICDATA_ magicdata = monster.GetCurrentMagicData();
            if (magicdata != null)
                ExecuteCast(monster, magicdata, magicdata.uGroup);
        }
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        ExecuteBuff();
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        if (GetWinner() == Winner.HERO && ++m_Round <= m_PointData.Round.Length)
            CreateMonsterResult();
        if (m_ActionResules.Count > 0)
            yield return null;
    }

    /// <summary>
    /// 消除法珠
    /// </summary>
    protected virtual bool EliminateRune(int attacker, int target, HashSet<int> eliminate)
    {
        m_ActionResules.Clear();
        // All selected slots must hold the same rune type. The count selected becomes the magic
        // level, so 3 NORMAL1 runes give level 3.
        if (eliminate.Count <= 0)
            return false;
        // The attacker field holds 0..7, so it may point at a monster slot. The HeroBattler cast
        // below then rejects it.
        if (attacker >= m_Battlers.Length)
            return false;
        HeroBattler hero = m_Battlers[attacker] as HeroBattler;
        if (hero == null || hero.Bench || hero.HP <= 0)
            return false;
        // Keys are rune values and values are counts, so a single key means a single rune type.
        SortedList<int, int> runes = new SortedList<int, int>();
        foreach (int index in eliminate)
        {
            // A slot that is already empty, value 0, forms its own group. Mixing it with live
            // runes fails the single-type check.
            if (runes.ContainsKey(m_Runes[index]))
                runes[m_Runes[index]]++;
            else
                runes.Add(m_Runes[index], 1);
        }
        if (runes.Count != 1)           // 只能消除同一种法珠
            return false;
        _MAGICDATA_ magicdata = null;
        // Healing and rest use fixed magic groups, and the three normal runes use the hero's own
        // attack groups. If the group has no level equal to the count, the lookup gives null and
        // the order is rejected.
        if (runes.Keys[0] == (int)Rune.HEAL)
            magicdata = _MAGICDATA_.GetMagicGroupLevel(1u, (byte)runes.Values[0]);
        else if (runes.Keys[0] == (int)Rune.REST)
            magicdata = _MAGICDATA_.GetMagicGroupLevel(11u, (byte)runes.Values[0]);
        else if (runes.Keys[0] == (int)Rune.NORMAL1)
            magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack1, (byte)runes.Values[0]);
        else if (runes.Keys[0] == (int)Rune.NORMAL2)
            magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack2, (byte)runes.Values[0]);
        else if (runes.Keys[0] == (int)Rune.NORMAL3)
            magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack3, (byte)runes.Values[0]);
        // SP is checked against the chosen level's cost. Nothing has changed yet at this point, so
        // a rejected order leaves the board intact.
        if (magicdata == null || m_Battlers[attacker].SP < magicdata.nCostSP)
            return false;
        // Peculiarities see the elimination before the board changes, so CondEliminatePecul counts
        // this match.
        foreach (var peculiarity in m_Peculs)
            peculiarity.OnEliminate(eliminate);
        // Cleared slots are refilled at once by CreateRuneResult, one random draw per slot in slot
        // order, before the coroutine runs.
        foreach (int index in eliminate)
            m_Runes[index] = 0;
        CreateRuneResult(null);
        m_MainTarget = target;
        m_Coroutine = new C.Coroutine(EliminateRune(m_Battlers[attacker], magicdata));
        m_Coroutine.m_Name = "EliminateRune";
        return true;
    }

    /// <summary>
    /// 替换替补
    /// </summary>
    protected bool Benching(int bench)
    {
        // bench is the slot of the hero to send to the bench.
        if (bench >= m_Battlers.Length || m_Battlers[bench] == null || m_Battlers[bench].Bench)
            return false;
        int alive = 0;
        int oldBench = -1;
        // oldBench ends as the last benched unit in slot order, or -1 when nobody is benched.
        foreach (var battler in m_Battlers)
        {
            if (battler == null)
                continue;
            if (battler is HeroBattler && battler.HP > 0)
                alive++;
            if (battler.Bench)
                oldBench = battler.m_nIndex;
        }
        // A swap needs 5 or more heroes alive, which means the full team plus the bench.
        if (alive < 5)
            return false;
        // The bench hero takes the position being vacated. The chosen hero goes to position 4,
        // which is the bench.
        if (oldBench != -1)
            (m_Battlers[oldBench] as HeroBattler).m_Position = (m_Battlers[bench] as HeroBattler).m_Position;
        (m_Battlers[bench] as HeroBattler).m_Position = 4;
        // Positions are already swapped before the coroutine starts. The coroutine only reports
        // the swap and takes a turn.
        m_Coroutine = new C.Coroutine(Benching(oldBench, bench));
        m_Coroutine.m_Name = "Benching";
        return true;
    }

    protected IEnumerator Benching(int old, int bench)
    {
        // The swap is shown as its own batch before the monsters act.
        m_ActionResules.Clear();
        CreateBenchResult(old, bench);
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        m_nAction++;
        foreach (var monster in m_Battlers)
        {
            if (monster == null || !(monster is MonsterBattler))
                continue;
            _MAGICDATA_ magicdata = monster.GetCurrentMagicData();
            if (magicdata != null)
                ExecuteCast(monster, magicdata, magicdata.uGroup);
        }
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        ExecuteBuff();
        if (m_ActionResules.Count > 0)
        {
            yield return null;
            m_ActionResules.Clear();
        }
        if (GetWinner() == Winner.HERO && ++m_Round <= m_PointData.Round.Length)
            CreateMonsterResult();
        if (m_ActionResules.Count > 0)
            yield return null;
    }

    /// <summary>
    /// 发动魔法还缺少的属性球数量
    /// </summary>
    public virtual int CanCastMagic(int i)
    {
        // 9999 marks "cannot cast" and covers being benched, sealed, dead, short on SP or having
        // no magic.
        int lack = 9999;
        if (i >= m_Battlers.Length)
            return lack;
        HeroBattler attacker = m_Battlers[i] as HeroBattler;
        if (attacker == null || attacker.Bench || !attacker.m_EnableCast || attacker.HP <= 0 || attacker.m_Hero.MagicData == null || attacker.SP < attacker.m_Hero.MagicData.nCostSP)
            return lack;
        // Example: a skill costing 3 balls with 5 matching balls gives -2. Zero or less means the
        // hero has enough balls.
        int ball = 0;
        foreach (var element in m_ElementBalls)
            if (attacker.m_Element == element)
                ball++;
        lack = attacker.m_Hero.MagicData.nCostBall - ball;
        return lack;
    }

    /// <summary>
    /// 发动魔法
    /// </summary>
    protected virtual bool CastMagic(int i, int target)
    {
        // Applies the same checks as CanCastMagic and rejects the order without consuming
        // anything.
        if (i >= m_Battlers.Length)
            return false;
        HeroBattler attacker = m_Battlers[i] as HeroBattler;
        if (attacker == null || attacker.Bench || !attacker.m_EnableCast || attacker.HP <= 0 || attacker.m_Hero.MagicData == null || attacker.SP < attacker.m_Hero.MagicData.nCostSP)
            return false;
        int ball = 0;
        foreach (var element in m_ElementBalls)
            if (attacker.m_Element == element)
                ball++;
        if (ball < attacker.m_Hero.MagicData.nCostBall)
            return false;
        ball = 0;
        // Exactly nCostBall balls of the hero's element are consumed, oldest first. j-- keeps the
        // index on the next item after each removal.
        for (int j = 0; j < m_ElementBalls.Count; j++)
            if (m_ElementBalls[j] == attacker.m_Element)
            {
                m_ElementBalls.RemoveAt(j--);
                if (++ball >= attacker.m_Hero.MagicData.nCostBall)
                    break;
            }
        // The cast runs now, outside the coroutine. The coroutine only yields those results and
        // does not advance the action count, so casting a skill takes no turn.
        m_MainTarget = target;
        // The coroutine is created before ExecuteCast runs. During the cast m_Coroutine.m_Name is
        // therefore CastMagic, which CondEliminatePecul treats as a cast that did not come from a
        // rune match.
        m_Coroutine = new C.Coroutine(CastMagic());
        m_Coroutine.m_Name = "CastMagic";
        m_ActionResules.Clear();
        ExecuteCast(attacker, attacker.m_Hero.MagicData, attacker.m_Hero.MagicData.uGroup);
        return true;
    }

    /// <summary>
    /// 能量全体攻击
    /// </summary>
    protected bool Boosting(int target)
    {
        if (m_Boost < MAX_BOOST)
            return false;
        m_MainTarget = target;
        m_Coroutine = new C.Coroutine(Boosting());
        m_Coroutine.m_Name = "Boosting";
        m_ActionResules.Clear();
        // The first event reports boost 0 for the whole sequence.
        CreateBoostResult(0);
        foreach (var battler in m_Battlers)
        {
            // Each living active hero makes a level-1 NORMAL1 attack in slot order, all aimed at
            // the same m_MainTarget.
            HeroBattler hero = battler as HeroBattler;
            if (hero == null || hero.HP <= 0 || hero.Bench)
                continue;
            _MAGICDATA_ magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack1, 1);
            if (magicdata != null)
                ExecuteCast(hero, magicdata, magicdata.uGroup);
            // Boost attacks stop once the wave is cleared, so the remaining heroes do not act on
            // an empty field.
            if (GetWinner() == Winner.HERO)
                break;
        }
        // Boost gains from the hits in this sequence are removed from the events, because boost is
        // reset to 0 just after.
        for (int i = 0; i < m_ActionResules.Count; i++)
            if (m_ActionResules[i] is BoostResult && (m_ActionResules[i] as BoostResult).boost > 0)
                m_ActionResules.RemoveAt(i--);
        m_Boost = 0;
        return true;
    }

    /// <summary>
    /// 复活
    /// </summary>
    protected bool Reborn(short ticket)
    {
        // reborn_ticket holds pairs, and only the odd entries are matched against the order. A
        // used ticket is set to 0 so it cannot be replayed.
        int i = 1;
        // With four entries, only indexes 1 and 3 are compared. A match equals an order in the
        // reborn range, which is negative as a short, so an entry set to 0 can never match again.
        for (; i < m_Protocol.reborn_ticket.Length; i += 2)
            if (m_Protocol.reborn_ticket[i] == ticket)
                break;
        if (i >= m_Protocol.reborn_ticket.Length)
            return false;
        m_Protocol.reborn_ticket[i] = 0;
        m_Coroutine = new C.Coroutine(Reborn());
        m_Coroutine.m_Name = "Reborn";
        m_ActionResules.Clear();
        // Peculiarities reset first. CondHPPecul rebuilds its masks as if each hero were at full
        // HP, which the loop below then makes true.
        foreach (var peculiarity in m_Peculs)
            peculiarity.OnReborn();
        for (i = 0; i < m_Battlers.Length; i++)
        {
            HeroBattler hero = m_Battlers[i] as HeroBattler;
            if (hero == null)
                continue;
            // This heals to full, because AddHP clamps to MaxHP. Dead heroes are revived as well,
            // and all buffs are removed.
            hero.AddHP(99999);
            // The event reports 99999 whatever amount was actually healed.
            CreateHPResult(hero, 99999, false, 0);
            hero.m_Magics.Clear();
            hero.CalcAttr();
            CreateBuffResult(hero);
        }
        return true;
    }

    /// <summary>
    /// 拾取属性球
    /// </summary>
    protected bool Pick(short order)
    {
        // Balls can only be picked after a damaging hit has rolled them.
        if (m_ElementResult == null)
            return false;
        List<int> elements = new List<int>();
        // The low 12 bits of the pick order select balls. Zero entries are skipped, and a pick
        // that selects nothing is rejected.
        for (int i = 0; i < m_ElementResult.elements.Length && i < 12; i++)
            if (m_ElementResult.elements[i] != 0 && (order & (1 << i)) != 0)
            {
                // A taken ball is zeroed in the event, so the same ball cannot be picked twice.
                // For example, 0x9005 selects balls 0 and 2.
                elements.Add(m_ElementResult.elements[i]);
                m_ElementResult.elements[i] = 0;
            }
        if (elements.Count == 0)
            return false;
        // Example: 8 balls held plus 3 picked gives 11, and the cap below keeps the last 10.
        m_ElementBalls.AddRange(elements);
        // At most 10 balls are kept. When more arrive, the oldest are dropped.
        if (m_ElementBalls.Count > 10)
            m_ElementBalls = m_ElementBalls.GetRange(m_ElementBalls.Count - 10, 10);
        return true;
    }
    #endregion

    #region 当前状态查询
    public int[] GetCooldown()
    {
        // Empty slots report 0.
        int[] cooldowns = new int[m_Battlers.Length];
        for (int i = 0; i < m_Battlers.Length; i++)
            if (m_Battlers[i] != null)
                cooldowns[i] = m_Battlers[i].GetCooldown();
        return cooldowns;
    }

    public long[] GetAtk()
    {
        long[] atks = new long[m_Battlers.Length];
        for (int i = 0; i < m_Battlers.Length; i++)
        {
            if (m_Battlers[i] == null)
                continue;
            // Reading ATK can trigger a recalculation, which also refreshes seal flags and clamps
            // HP.
            if (m_Battlers[i].m_bNeedCalc)
                m_Battlers[i].CalcAttr();
            atks[i] = m_Battlers[i].m_CalcAttr.nATK;
        }
        return atks;
    }

    public MonsterResult GetCurrentMonsterResult()
    {
        // Covers every slot after the heroes, which is three slots in this class.
        int count = m_Battlers.Length - m_Protocol.heros.Length;
        MonsterResult result = new MonsterResult();
        result.monsterDatas = new _MONSTERDATA_[count];
        result.types = new byte[count];
        result.elements = new byte[count];
        for (int i = m_Protocol.heros.Length; i < m_Battlers.Length; i++)
        {
            int index = i - m_Protocol.heros.Length;
            if (m_Battlers[i] == null || !(m_Battlers[i] is MonsterBattler))
            {
                result.monsterDatas[index] = null;
                result.types[index] = 0;
                result.elements[index] = 0;
            }
            else
            {
                result.monsterDatas[index] = (m_Battlers[i] as MonsterBattler).m_MonsterData;
                result.types[index] = m_Battlers[i].m_Type;
                result.elements[index] = m_Battlers[i].m_Element;
            }
        }
        return result;
    }

    public RuneResult GetCurrentRuneResult()
    {
        RuneResult result = new RuneResult();
        result.runes = new List<int>(m_Runes).ToArray();
        // targets is an empty list here rather than null, unlike the refill event.
        result.targets = new List<int>();
        return result;
    }

    public HPResult GetCurrentHPResult(int i)
    {
        if (m_Battlers[i] == null)
            return null;
        HPResult result = new HPResult();
        result.delta = m_Battlers[i].HP;
        // delta carries the raw HP, which can be negative. now is clamped at 0 for display.
        result.now = System.Math.Max(m_Battlers[i].HP, 0L);
        result.max = m_Battlers[i].MaxHP;
        return result;
    }

    public BuffResult[] GetCurrentBuffResult()
    {
        BuffResult[] results = new BuffResult[m_Battlers.Length];
        for (int i = 0; i < m_Battlers.Length; i++)
        {
            if (m_Battlers[i] != null && m_Battlers[i].m_Magics.Count > 0)
            {
                // This reuses CreateBuffResult and then clears the event list. Any pending events
                // at the time of the call are lost.
                CreateBuffResult(m_Battlers[i]);
                results[i] = m_ActionResules[m_ActionResules.Count - 1] as BuffResult;
            }
            else
                results[i] = null;
        }
        m_ActionResules.Clear();
        return results;
    }

    public int[] GetCurrentElementBall()
    {
        return m_ElementBalls.ToArray();
    }

    public List<int> GetCurrentPosition()
    {
        // Adds one entry per hero in slot order. A null hero slot is left out, which shifts the
        // later entries down.
        List<int> positions = new List<int>();
        foreach (var battler in m_Battlers)
            if (battler is HeroBattler)
                positions.Add((battler as HeroBattler).m_Position);
        return positions;
    }

    /// <summary>
    /// 自动选择与英雄同属性的怪物
    /// </summary>
    public int GetAutoTarget(int hero)
    {
        // Returns a monster offset, which is the slot minus the hero count, the form that
        // m_MainTarget and orders use. With 5 heroes, a match in slot 7 gives 2. With no match the
        // result defaults to 0.
        byte element = m_Battlers[hero].m_Element;
        for (int i = 0; i < m_Battlers.Length; i++)
            if (m_Battlers[i] is MonsterBattler && m_Battlers[i].HP > 0 && m_Battlers[i].m_Element == element)
                return i - m_Protocol.heros.Length;
        return 0;
    }

    public int GetCurrentBoost()
    {
        return m_Boost;
    }

    /// <summary>
    /// 是否还有可以消除的法珠
    /// </summary>
    public bool CanEliminate()
    {
        // A board slot of 0 matches no type and is ignored.
        bool normal1 = false, normal2 = false, normal3 = false, heal = false;
        foreach (int rune in m_Runes)
        {
            // A rest rune can always be matched, whatever the SP, so it short-circuits the check.
            if (rune == (int)Rune.REST)
                return true;
            if (rune == (int)Rune.NORMAL1)
                normal1 = true;
            else if (rune == (int)Rune.NORMAL2)
                normal2 = true;
            else if (rune == (int)Rune.NORMAL3)
                normal3 = true;
            else if (rune == (int)Rune.HEAL)
                heal = true;
        }
        foreach (var battler in m_Battlers)
        {
            HeroBattler hero = battler as HeroBattler;
            if (hero == null || hero.HP <= 0 || hero.Bench)
                continue;
            _MAGICDATA_ magicdata;
            // Only level-1 costs are checked, since any match needs at least one rune.
            if (normal1)
            {
                magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack1, 1);
                if (magicdata != null && hero.SP >= magicdata.nCostSP)
                    return true;
            }
            if (normal2)
            {
                magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack2, 1);
                if (magicdata != null && hero.SP >= magicdata.nCostSP)
                    return true;
            }
            if (normal3)
            {
                magicdata = _MAGICDATA_.GetMagicGroupLevel(hero.m_Hero.HeroData.uNormalAttack3, 1);
                if (magicdata != null && hero.SP >= magicdata.nCostSP)
                    return true;
            }
            if (heal)
            {
                magicdata = _MAGICDATA_.GetMagicGroupLevel(1u, 1);
                if (magicdata != null && hero.SP >= magicdata.nCostSP)
                    return true;
            }
        }
        return false;
    }

    public SPResult GetCurrentSPResult()
    {
        SPResult result = new SPResult();
        // Includes every hero, dead or benched, in slot order, the same order GetCurrentPosition
        // uses.
        foreach (var battler in m_Battlers)
            if (battler is HeroBattler)
                result.sps.Add(battler.SP);
        return result;
    }
    #endregion

    protected virtual IEnumerator CastMagic()
    {
        // 防止刚刚发动就杀死怪物
        if (m_ActionResules.Count > 0)
            yield return null;
        m_ActionResules.Clear();
        // If the skill cleared the wave, the next wave is built and shown in a separate batch.
        if (GetWinner() == Winner.HERO && ++m_Round <= m_PointData.Round.Length)
            CreateMonsterResult();
        if (m_ActionResules.Count > 0)
            yield return null;
    }

    protected virtual IEnumerator Boosting()
    {
        // Shows the boost sequence built in Boosting(int) before any wave change.
        if (m_ActionResules.Count > 0)
            yield return null;
        m_ActionResules.Clear();
        if (GetWinner() == Winner.HERO && ++m_Round <= m_PointData.Round.Length)
            CreateMonsterResult();
        if (m_ActionResules.Count > 0)
            yield return null;
    }

    protected virtual IEnumerator Reborn()
    {
        // Shows the heal and buff events built in Reborn(short) as one batch. No turn passes.
        yield return null;
    }

    /// <summary>
    /// 回合末处理持续效果、特性、替补和SP
    /// </summary>
    protected virtual void ExecuteBuff()
    {
        // Handles each unit in slot order: buff ticks, then the HP change, buff removal, and
        // finally the death or hurt event.
        foreach (var battler in m_Battlers)
        {
            if (battler == null || battler.HP <= 0)
                continue;
            long addhp = 0, subhp = 0;
            bool buff = false;
            // Expiring effects still apply on their last tick, because OnAction adjusts the totals
            // before returning false. Example: a poison lasting 3 that is applied at action 5 has
            // m_TillAction 8. It ticks at actions 6, 7 and 8, and is then removed.
            for (int i = 0; i < battler.m_Magics.Count; i++)
                if (!battler.m_Magics[i].OnAction(ref addhp, ref subhp))
                {
                    battler.m_Magics.RemoveAt(i--);
                    battler.m_bNeedCalc = buff = true;
                }
            // Buffs report only the strongest heal and the strongest damage. When both exist, the
            // heal wins. When both are negative, only the subtract part is kept.
            if (addhp > 0 && subhp > 0)
                subhp = 0;
            else if (addhp < 0 && subhp < 0)
                addhp = 0;
            long delta = addhp + subhp;
            // An event and peculiarity callbacks are sent only when HP actually changed.
            if (battler.AddHP(delta) != battler.HP)
            {
                CreateHPResult(battler, delta, false, 0);
                foreach (var peculiarity in m_Peculs)
                    peculiarity.OnHPChange(null, battler, delta, battler.HP, battler.MaxHP);
            }
            if (buff)
                CreateBuffResult(battler);
            // Units already dead were skipped at the top, so each death is reported here only
            // once.
            if (battler.HP <= 0)
                CreateDeadResult(battler);
            else if (delta < 0)
                CreateHurtResult(battler);
        }
        // Peculiarity turn effects, such as rune changes and regeneration, run after every unit's
        // buffs.
        foreach (var peculiarity in m_Peculs)
            peculiarity.OnAction();

        // 替补上场
        Battler bench = null, dead = null;
        // bench ends as the last living benched hero in slot order, and dead as the last dead
        // active hero.
        foreach (var battler in m_Battlers)
        {
            if (!(battler is HeroBattler))
                continue;
            if (battler.HP <= 0 && !battler.Bench)
                dead = battler;
            else if (battler.HP > 0 && battler.Bench)
                bench = battler;
        }
        // Automatic swap: a living bench hero replaces a dead active hero. If more than one is
        // dead, the last one in slot order is replaced.
        if (bench != null && dead != null && bench != dead)
        {
            (bench as HeroBattler).m_Position = (dead as HeroBattler).m_Position;
            (dead as HeroBattler).m_Position = 4;
            // The arguments follow the manual swap: the old bench slot comes first and the newly
            // benched slot second.
            CreateBenchResult(bench.m_nIndex, dead.m_nIndex);
        }

        // 回复SP
        bool sp = false;
        // Monsters are visited too, but the base AddSP keeps nothing, so only heroes' SP changes.
        foreach (var battler in m_Battlers)
        {
            if (battler == null || battler.HP <= 0)
                continue;
            // By default each living unit gains 1 SP per action. Peculiarities can raise this
            // through OnRest.
            int input = 1;
            int output = input;
            foreach (var peculiarity in m_Peculs)
                peculiarity.OnRest(battler, null, input, ref output);
            if (battler.AddSP(output) != battler.SP)
                sp = true;
        }
        if (sp)
            CreateSPResult();
    }

    /// <summary>
    /// 施放魔法
    /// </summary>
    protected virtual void ExecuteCast(Battler attacker, _MAGICDATA_ magicdata, uint effect)
    {
        // A unit killed earlier in the same turn does not cast.
        if (attacker == null || attacker.HP <= 0)
            return;
        // Seal flags are only set during CalcAttr, so stale stats would let a sealed unit act.
        if (attacker.m_bNeedCalc)
            attacker.CalcAttr();
        // Seal stops normal attacks or skills depending on its flags. SP is still charged only
        // after this check passes.
        if (magicdata.IsNormal() && !attacker.m_EnableNormal)
            return;
        if (!magicdata.IsNormal() && !attacker.m_EnableCast)
            return;
        // These hooks run before SP is paid and before any targets are chosen.
        foreach (var peculiarity in m_Peculs)
            peculiarity.OnCast(attacker, magicdata);
        // Peculiarity OnCast may mark the attacker for recalculation, for example CondHP or
        // CondEliminate, so stats are refreshed before damage.
        if (attacker.m_bNeedCalc)
            attacker.CalcAttr();
        // SP is paid once per cast, however many rules the magic has. AddSP returns the old value,
        // so an event appears only when SP actually changed.
        if (attacker.AddSP(-magicdata.nCostSP) != attacker.SP)
            CreateSPResult();
        bool hit = false;
        for (int i = 0; i < magicdata.cRule.Length; i++)
        {
            BaseMagic magic = null;
            // cRange gives an index into m_RangeFuncs, and valid values are 0..19. Each rule picks
            // its own targets, and rule 0 produces the attack event.
            List<Battler> defenders = m_RangeFuncs[(int)magicdata.cRange[i]](attacker);
            if (i == 0)
                CreateAttackResult(attacker, magicdata, effect, defenders);
            // A fresh magic object is built per target per rule, and its constructor applies the
            // effect at once. Effects that last add themselves to the target's m_Magics.
            foreach (var defender in defenders)
            {
                // Targets are recalculated first, so damage and resist checks use current stats.
                if (defender.m_bNeedCalc)
                    defender.CalcAttr();
                switch (magicdata.cRule[i])
                {
                    case _MAGICDATA_.Rule.Damage:
                        magic = new DamageMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Heal:
                        magic = new HealMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.AddHP:
                        magic = new AddHPMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Poison:
                        magic = new PoisonMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Cooldown:
                        magic = new CooldownMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Reduce:
                        magic = new ReduceMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Change:
                        magic = new ChangeMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.AttackUp:
                        magic = new AttackUpMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.DefendUp:
                        magic = new DefendUpMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.AttackUpTime:
                        magic = new AttackUpTimeMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Seal:
                        magic = new SealMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.ResistUp:
                        magic = new ResistUpMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.ActionHeal:
                        magic = new ActionHealMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.Rest:
                        magic = new RestMagic(this, magicdata, i, attacker, defender);
                        break;
                    case _MAGICDATA_.Rule.ScheduleDamage:
                        magic = new ScheduleDamageMagic(this, magicdata, i, attacker, defender);
                        break;
                }
                // The cast counts as a hit when any damage or AddHP rule left a negative delta on
                // some target.
                if (magic is DamageMagic && (magic as DamageMagic).m_Delta < 0)
                    hit = true;
                else if (magic is AddHPMagic && (magic as AddHPMagic).m_Delta < 0)
                    hit = true;
            }
        }
        // A hero adds 35 boost once per cast that deals any damage, however many targets were hit.
        if (hit && attacker is HeroBattler && AddBoost(35) != m_Boost)
            CreateBoostResult(m_Boost);
        bool buff = false;
        // Buffs on the attacker, such as AttackUpTime, use up a charge on each cast and drop off
        // once exhausted.
        for (int i = 0; i < attacker.m_Magics.Count; i++)
            if (!attacker.m_Magics[i].OnCast(magicdata))
            {
                attacker.m_Magics.RemoveAt(i--);
                attacker.m_bNeedCalc = true;
                buff = true;
            }
        if (buff)
            CreateBuffResult(attacker);
    }

    /// <summary>
    /// 类型系数（×10）
    /// </summary>
    protected virtual int GetTypeCoeff(Battler attacker, Battler defender)
    {
        // Returns 10, a factor of 1.0 in the ×10 scale used by DamageMagic. Subclasses can
        // override it.
        return 10;
    }

    /// <summary>
    /// 属性系数（×10），英雄打同属性怪物加倍
    /// </summary>
    protected virtual int GetElementCoeff(Battler attacker, Battler defender)
    {
        // Example: 20 doubles the damage when a hero hits a monster of its own element.
        if (attacker is HeroBattler && defender is MonsterBattler && attacker.m_Element == defender.m_Element)
            return 20;
        return 10;
    }

    /// <summary>
    /// 执行当前操作的下一步
    /// </summary>
    public bool ExecuteMain()
    {
        // Returns true while the current order still has steps, and callers loop until it returns
        // false. Once Execute reports the coroutine finished, it is dropped so that a new order
        // can start.
        if (m_Coroutine == null)
            return false;
        if (m_Coroutine.Execute())
            return true;
        m_Coroutine = null;
        return false;
    }

    /// <summary>
    /// BOSS所受伤害
    /// </summary>
    public long GetBossHurt(int HeroLength)
    {
        // Reports the damage on the first non-null slot from HeroLength onward. HP can fall below
        // 0, so overkill counts: MaxHP 1000 with HP -50 gives 1050.
        for (int i = HeroLength; i < m_Battlers.Length; i++)
            if (m_Battlers[i] != null)
                return m_Battlers[i].MaxHP - m_Battlers[i].HP > 0 ? m_Battlers[i].MaxHP - m_Battlers[i].HP : 0;
        return 0;
    }

    #region 定义
    /// <summary>
    /// 单位精灵
    /// </summary>
    protected class Battler
    {
        public BattleAI m_AI;                               // 战斗AI
        /// <summary>
        /// Equals the unit's slot in m_Battlers.
        /// </summary>
        public int m_nIndex;                                // 索引
        public _ATTRIBDATA_ m_InitAttr;                     // 初始数值
        public _ATTRIBDATA_ m_CalcAttr;                     // 计算后数值
        public byte m_Element;                              // 属性
        public byte m_Type;                                 // 类型
        /// <summary>
        /// An absolute action count. The unit can act again once Action reaches it.
        /// </summary>
        public int m_Cooldown;                              // 下次可施放魔法
        /// <summary>
        /// Set when buffs or peculiarity conditions change. The next reader of the stats calls
        /// CalcAttr.
        /// </summary>
        public bool m_bNeedCalc;                            // 需要重新计算
        public List<BaseMagic> m_Magics = new List<BaseMagic>();    // 临时效果魔法
        /// <summary>
        /// Starts at the maximum so that the first CalcAttr clamps it to full health.
        /// </summary>
        protected long m_HP = long.MaxValue;                // 当前生命
        /// <summary>
        /// Reset to true by every CalcAttr and cleared again by SealMagic.OnCalc while a seal
        /// lasts.
        /// </summary>
        public bool m_EnableNormal = true;                  // 普通攻击
        public bool m_EnableCast = true;                    // 使用魔法

        public Battler()
        {
        }

        /// <summary>
        /// 名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 最大生命
        /// </summary>
        public virtual long MaxHP
        {
            get
            {
                // Read from the last CalcAttr result, so it can be stale until m_bNeedCalc is
                // handled.
                return m_CalcAttr.nMaxHP;
            }
        }

        /// <summary>
        /// 是否替补
        /// </summary>
        public virtual bool Bench
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 当前生命
        /// </summary>
        public virtual long HP
        {
            get
            {
                return m_HP;
            }
        }

        /// <summary>
        /// 重新计算实际数值
        /// </summary>
        public virtual _ATTRIBDATA_ CalcAttr()
        {
            // Worked example: base ATK 100 with an AttrRate peculiarity at 120 gives 120. An
            // AttackUp at 50% then adds 60 and a -30 debuff subtracts 30, giving 150. Buffs scale
            // from the post-peculiarity stat, because they read m_CalcAttr after the peculiarity
            // pass.
            m_bNeedCalc = false;
            m_EnableNormal = true;
            m_EnableCast = true;
            m_CalcAttr = new _ATTRIBDATA_(m_InitAttr);
            foreach (BasePecul peculiarity in m_AI.m_Peculs)
                peculiarity.OnCalc(this);
            _ATTRIBDATA_ attradd = new _ATTRIBDATA_();
            _ATTRIBDATA_ attrsub = new _ATTRIBDATA_();
            foreach (BaseMagic magic in m_Magics)
                magic.OnCalc(ref attradd, ref attrsub);
            attradd += attrsub;
            m_CalcAttr += attradd;
            // A lower MaxHP pulls the current HP down with it.
            if (m_HP > MaxHP)
                m_HP = MaxHP;
            // Returns only the summed magic adjustments, not the final stats.
            return attradd;
        }

        /// <summary>
        /// 会血
        /// </summary>
        /// <param name="delta">变化值</param>
        /// <returns>返回变化前数值</returns>
        public virtual long AddHP(long delta)
        {
            // Only the upper bound is clamped. HP can drop below 0, which is why callers test HP
            // <= 0.
            long hp = m_HP;
            m_HP += delta;
            if (m_HP > MaxHP)
                m_HP = MaxHP;
            return hp;
        }

        public virtual _MAGICDATA_ GetCurrentMagicData()
        {
            return null;
        }

        public virtual int GetCooldown()
        {
            // Example: m_Cooldown 12 at action 9 gives 3. A unit that is ready reports 0.
            int cooldown = m_Cooldown - m_AI.Action;
            return cooldown > 0 ? cooldown : 0;
        }

        public virtual int SP
        {
            get
            {
                return 0;
            }
        }

        public virtual int MaxSP
        {
            get
            {
                return MAX_BOOST;
            }
        }

        public virtual int AddSP(int delta)
        {
            // Returns 0 and keeps nothing, so the SP property stays 0. Callers that compare old
            // and new see no change and emit no event.
            return 0;
        }
    }

    /// <summary>
    /// 怪物
    /// </summary>
    protected class MonsterBattler : Battler
    {
        public _MONSTERDATA_ m_MonsterData;                 // 怪物数据
        /// <summary>
        /// Turns between attacks, used when the rolled magic has no cooldown of its own.
        /// </summary>
        public int m_AttackPeriod;                          // 攻击周期
        public _MAGICDATA_ m_MagicData;                     // 魔法
        public _ITEMDATA_ m_DropItem;                       // 掉落物品
        public _HERODATA_ m_DropHero;                       // 掉落英雄

        public MonsterBattler()
        {
        }

        public override string Name
        {
            get
            {
                return m_MonsterData.pName;
            }
        }

        public override _MAGICDATA_ GetCurrentMagicData()
        {
            // The magic returned is the one rolled when the previous attack fired, and a new one
            // is rolled at once. Example: rolled at action 0 with period 3, nothing fires at
            // actions 1 and 2. It fires at 3, and the next magic is due at 3 plus its delay.
            if (m_MagicData != null && m_AI.Action < m_Cooldown)
                return null;
            _MAGICDATA_ magic = m_MagicData;
            // A monster with an empty magic list draws no random number and ends with m_Cooldown
            // set to int.MaxValue.
            if (m_MonsterData.uMagics.Length > 0)
                m_MagicData = _GAMEDATA_<uint, _MAGICDATA_>.GetData(m_MonsterData.uMagics[m_AI.m_Random.GetRandomInt(m_MonsterData.uMagics.Length)]);
            else
                m_MagicData = null;
            // A magic's own nCD, when nonzero, overrides the attack period.
            if (m_MagicData == null)
                m_Cooldown = int.MaxValue;
            else if (m_MagicData.nCD != 0)
                m_Cooldown = m_AI.Action + m_MagicData.nCD;
            else
                m_Cooldown = m_AI.Action + m_AttackPeriod;
            return magic;
        }
    }

    /// <summary>
    /// 英雄
    /// </summary>
    protected class HeroBattler : Battler
    {
        public DB_HERO_DATA m_Hero;                         // 英雄数据
        public _MAGICDATA_ m_MagicData;                     // 魔法
        /// <summary>
        /// Value 4 is the bench. Swaps exchange this field and never move heroes between slots.
        /// </summary>
        public int m_Position;                              // 阵位
        protected int m_SP = int.MaxValue;                  // 当前SP

        public HeroBattler()
        {
        }

        public override string Name
        {
            get
            {
                return m_Hero.HeroData.pName;
            }
        }

        public override bool Bench
        {
            get
            {
                return m_Position == 4;
            }
        }

        public override _MAGICDATA_ GetCurrentMagicData()
        {
            return m_MagicData;
        }

        public override int GetCooldown()
        {
            // Recalculates first, so a seal applied or expired since the last read is reflected.
            if (m_bNeedCalc)
                CalcAttr();
            if (!m_EnableCast)
                return CD_SEALED;
            return base.GetCooldown();
        }

        public override _ATTRIBDATA_ CalcAttr()
        {
            _ATTRIBDATA_ ret = base.CalcAttr();
            // A lower MaxSP after recalculation pulls SP down with it.
            if (m_SP > MaxSP)
                m_SP = MaxSP;
            return ret;
        }

        public override int SP
        {
            get
            {
                return m_SP;
            }
        }

        public override int MaxSP
        {
            get
            {
                return m_Hero.MaxSP();
            }
        }

        /// <summary>
        /// 会SP
        /// </summary>
        /// <param name="delta">变化值</param>
        /// <returns>返回变化前数值</returns>
        public override int AddSP(int delta)
        {
            // Returns the old value. SP stays within 0..MaxSP.
            int sp = m_SP;
            m_SP += delta;
            if (m_SP > MaxSP)
                m_SP = MaxSP;
            else if (m_SP < 0)
                m_SP = 0;
            return sp;
        }
    }

    /// <summary>
    /// PVP怪物
    /// </summary>
    protected class PVPBattler : Battler
    {
        public DB_HERO_DATA m_Hero;                         // 英雄数据
        public int m_AttackPeriod;                          // 攻击周期
        public _MAGICDATA_ m_MagicData;                     // 魔法

        public PVPBattler()
        {
        }

        public override string Name
        {
            get
            {
                return m_Hero.HeroData.pName;
            }
        }

        public override _MAGICDATA_ GetCurrentMagicData()
        {
            if (m_MagicData != null && m_AI.Action < m_Cooldown)
                return null;
            // Values 1..5 choose NORMAL1 at level 1, 6..7 the second attack and 8..9 the third.
            // Any other value keeps the previous magic. Unlike monsters, the freshly chosen magic
            // is returned and used at once.
            int random = m_AI.m_Random.GetRandomInt(9);
            switch (random)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    m_MagicData = _MAGICDATA_.GetMagicGroupLevel(m_Hero.HeroData.uNormalAttack1, 1);
                    break;
                case 6:
                case 7:
                    m_MagicData = _GAMEDATA_<uint, _MAGICDATA_>.GetData(m_Hero.HeroData.uNormalAttack2);
                    break;
                case 8:
                case 9:
                    m_MagicData = _GAMEDATA_<uint, _MAGICDATA_>.GetData(m_Hero.HeroData.uNormalAttack3);
                    break;
            }

            // Only the attack period sets the next turn here.
            if (m_MagicData == null)
                m_Cooldown = int.MaxValue;
            else
                m_Cooldown = m_AI.Action + m_AttackPeriod;
            return m_MagicData;
        }
    }

    /// <summary>
    /// 魔法
    /// </summary>
    protected class BaseMagic
    {
        public _MAGICDATA_ m_MagicData;                     // 魔法数据
        public int m_nRuleIndex;                            // 规则索引
        public BattleAI m_AI;                               // 战斗AI
        public Battler m_Defender;                          // 承受者
        /// <summary>
        /// Constructors that use the base OnAction turn this into an absolute action count by
        /// adding Action. The effect is kept while Action is below it.
        /// </summary>
        protected int m_TillAction = 0;                     // 持续次数

        public BaseMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
        {
            m_MagicData = magicdata;
            m_nRuleIndex = ruleIndex;
            m_Defender = defender;
            m_AI = ai;
        }

        /// <summary>
        /// 支持持续次数的魔法，每次行动都会调用此接口
        /// </summary>
        /// <param name="addhp">加血控制（输入当前累计加血值，如果大于该值，输出修正之）</param>
        /// <param name="subhp">掉血控制（输入当前累计掉血值，如果小于该值，输出修正之）</param>
        /// <returns>返回false表示已经过了持续次数，该魔法失效</returns>
        public virtual bool OnAction(ref long addhp, ref long subhp)
        {
            // Returning false removes the effect. The caller still uses any HP totals set before
            // this call.
            return m_AI.Action < m_TillAction;
        }

        /// <summary>
        /// 影响属性的魔法，每次数值重新计算时都会调用此接口
        /// </summary>
        /// <param name="addattr">输入当前的增益属性集合，如果有附加增益值，添加此集合</param>
        /// <param name="subattr">输入当前的减益属性集合，如果有附加减益值，添加此集合</param>
        public virtual void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
        }

        /// <summary>
        /// 支持屏蔽发动中的魔法，每次使用魔法时会调用此接口
        /// </summary>
        /// <param name="magicdata">即将使用的魔法</param>
        /// <returns>返回false表示魔法失效</returns>
        public virtual bool OnCast(_MAGICDATA_ magicdata)
        {
            // Returning true keeps the effect after a cast.
            return true;
        }

        /// <summary>
        /// 可以阻挡伤害的魔法，对单位造成伤害时会调用此接口
        /// </summary>
        /// <param name="attacker">攻击者</param>
        /// <param name="magicdata">伤害魔法</param>
        /// <param name="input">输入计算完成后的伤血值</param>
        /// <param name="output">输出修正后的伤血值</param>
        /// <returns>返回false表示魔法失效</returns>
        public virtual bool OnHit(Battler attacker, _MAGICDATA_ magicdata, long input, ref long output)
        {
            // input is the computed amount and output the running adjusted amount. Returning false
            // removes the effect.
            return true;
        }

        /// <summary>
        /// 何时输出状态栏
        /// </summary>
        public virtual void OnBuffResult(ref BattleAI.BuffResult ar)
        {
        }
        #region 各种方法

        protected static int CalcDamageHitProb(Battler attacker, Battler defender, int magicdataprob)
        {
            return MAX_BOOST;
        }

        protected static int CalcBuffHitProb(Battler attacker, Battler defender, int magicdataprob)
        {
            return MAX_BOOST;
        }
        #endregion
    }

    /// <summary>
    /// 伤害魔法
    /// </summary>
    protected class DamageMagic : BaseMagic
    {
        public long m_Delta;                                // 伤血值

        public DamageMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // param1 sets the base hit count, at least 1. param2 adds a random 0..param2 extra
            // hits, drawn once per target.
            int times = magicdata.nParam[ruleIndex, 1];
            if (times < 1)
                times = 1;
            if (magicdata.nParam[ruleIndex, 2] > 0)
                times += ai.m_Random.GetRandomInt(magicdata.nParam[ruleIndex, 2] + 1);
            bool hit = false;
            for (int i = 0; i < times; i++)
            {
                // Base damage per hit is DEF*100 - ATK*param. The result is at least -1, then
                // scaled by type and element coefficients (×10 each, /10000). For example, ATK 50,
                // param 120, DEF 10 gives -5000, or -10000 against a matching element.
                long delta = defender.m_CalcAttr.nDEF * 100 - attacker.m_CalcAttr.nATK * magicdata.nParam[ruleIndex, 0];
                if (delta > -1)
                    delta = -1;
                else
                    delta = delta * ai.GetTypeCoeff(attacker, defender) * ai.GetElementCoeff(attacker, defender) / 10000;
                bool strike = false;
                if (strike)
                    delta *= 2;
                // m_Delta starts as the raw amount. Each shield and peculiarity then adjusts it in
                // turn while seeing the unmodified amount as input. For example, a 30% ReduceMagic
                // turns -5000 into -3500.
                m_Delta = delta;
                bool buff = false;
                for (int j = 0; j < defender.m_Magics.Count; j++)   // 可以阻挡伤害的魔法
                    if (!defender.m_Magics[j].OnHit(attacker, magicdata, delta, ref m_Delta))
                    {
                        defender.m_Magics.RemoveAt(j--);
                        defender.m_bNeedCalc = true;
                        buff = true;
                    }
                foreach (var peculiarity in m_AI.m_Peculs)
                    peculiarity.OnHit(attacker, defender, delta, ref m_Delta);
                // Shields and peculiarities may reduce damage but cannot turn it into healing. A
                // sign flip is clamped to 0.
                if (System.Math.Sign(m_Delta) != System.Math.Sign(delta))   // 不要把掉血结果变成回血（反之咱不管）
                    m_Delta = 0;
                // The buff event comes before the HP event, so a removed shield is shown first.
                if (buff)
                    ai.CreateBuffResult(defender);
                defender.AddHP(m_Delta);
                m_AI.CreateHPResult(defender, m_Delta, strike, i);
                // Peculiarities see the change before the death check, which lets AvoidDeadPecul
                // undo a lethal hit.
                foreach (var peculiarity in m_AI.m_Peculs)
                    peculiarity.OnHPChange(attacker, defender, m_Delta, defender.HP, defender.MaxHP);
                if (defender.HP <= 0)
                    m_AI.CreateDeadResult(defender);
                else if (m_Delta < 0)
                    m_AI.CreateHurtResult(defender);
                // Element balls are rolled once per damaged target. An area attack therefore rolls
                // once per target, and only the last roll stays in the batch.
                if (m_Delta < 0)
                    hit = true;
                // Remaining hits are skipped once the defender is dead.
                if (defender.HP <= 0)
                    break;
            }
            // A hero hit that does damage rolls fresh element balls to pick up.
            if (hit && attacker is HeroBattler)
                ai.CreateElementResult(defender);
        }
    }

    /// <summary>
    /// 会血魔法
    /// </summary>
    protected class HealMagic : BaseMagic
    {
        public HealMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // Example: Resume 200 with param 150 heals 300. A heal passes through the same shield
            // and peculiarity hooks as damage, but the reduce hooks act only on negative amounts.
            long delta = attacker.m_CalcAttr.nResume * magicdata.nParam[ruleIndex, 0] / 100;
            bool strike = false;
            if (strike)
                delta *= 2;
            long delta2 = delta;
            bool buff = false;
            for (int i = 0; i < defender.m_Magics.Count; i++)
                if (!defender.m_Magics[i].OnHit(attacker, magicdata, delta, ref delta2))
                {
                    defender.m_Magics.RemoveAt(i--);
                    defender.m_bNeedCalc = true;
                    buff = true;
                }
            foreach (var peculiarity in m_AI.m_Peculs)
                peculiarity.OnHit(attacker, defender, delta, ref delta2);
            // A hook cannot turn the heal into damage. A sign flip yields 0.
            if (System.Math.Sign(delta2) != System.Math.Sign(delta))
                delta2 = 0;
            if (buff)
                ai.CreateBuffResult(defender);
            defender.AddHP(delta2);
            m_AI.CreateHPResult(defender, delta2, strike, 0);
            foreach (var peculiarity in m_AI.m_Peculs)
                peculiarity.OnHPChange(attacker, defender, delta2, defender.HP, defender.MaxHP);
            if (defender.HP <= 0)
                m_AI.CreateDeadResult(defender);
            else if (delta2 < 0)
                m_AI.CreateHurtResult(defender);
        }
    }

    /// <summary>
    /// 回复SP
    /// </summary>
    protected class RestMagic : BaseMagic
    {
        public RestMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // Dead targets gain no SP.
            if (defender.HP <= 0)
                return;
            // Peculiarities can add to the amount, for example RestSPPecul's bonus for rest magic.
            int input = magicdata.nParam[ruleIndex, 0];
            int output = input;
            foreach (var peculiarity in ai.m_Peculs)
                peculiarity.OnRest(defender, magicdata, input, ref output);
            if (defender.AddSP(output) != defender.SP)
                ai.CreateSPResult();
        }
    }

    /// <summary>
    /// 会血（为负即扣血）魔法
    /// </summary>
    protected class AddHPMagic : BaseMagic
    {
        public long m_Delta;

        public AddHPMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // param1 is a percentage of max HP and param0 is a flat amount. A positive floor with
            // a percentage loss keeps the defender at HP param0 instead of killing it.
            m_Delta = magicdata.nParam[ruleIndex, 1] * defender.MaxHP / 100;
            // Worked example: param0 1, param1 -50, MaxHP 1000. At HP 300 a change of -500 would
            // kill, so the delta becomes 1 - 300 = -299 and HP ends at 1. At HP 800 the delta is
            // -500 + 1 = -499.
            if (magicdata.nParam[ruleIndex, 0] > 0 && magicdata.nParam[ruleIndex, 1] < 0 && defender.HP + m_Delta <= 0)
                m_Delta = magicdata.nParam[ruleIndex, 0] - defender.HP;
            else
                m_Delta += magicdata.nParam[ruleIndex, 0];
            long delta = m_Delta;
            bool buff = false;
            for (int i = 0; i < defender.m_Magics.Count; i++)
                if (!defender.m_Magics[i].OnHit(attacker, magicdata, m_Delta, ref delta))
                {
                    defender.m_Magics.RemoveAt(i--);
                    defender.m_bNeedCalc = true;
                    buff = true;
                }
            foreach (var peculiarity in m_AI.m_Peculs)
                peculiarity.OnHit(attacker, defender, m_Delta, ref delta);
            if (System.Math.Sign(delta) != System.Math.Sign(m_Delta))
                delta = 0;
            if (buff)
                ai.CreateBuffResult(defender);
            defender.AddHP(delta);
            m_AI.CreateHPResult(defender, delta, false, 0);
            foreach (var peculiarity in m_AI.m_Peculs)
                peculiarity.OnHPChange(attacker, defender, delta, defender.HP, defender.MaxHP);
            if (defender.HP <= 0)
                m_AI.CreateDeadResult(defender);
            else if (delta < 0)
                m_AI.CreateHurtResult(defender);
        }
    }

    /// <summary>
    /// 持续会血/掉血
    /// </summary>
    protected class PoisonMagic : BaseMagic
    {
        protected long m_Delta;                             // 会血/掉血值

        public PoisonMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // Resist shortens duration. Once the duration reaches zero or below, the poison never
            // applies.
            m_TillAction = magicdata.nParam[ruleIndex, 0] - (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            // The per-tick amount is ATK times param1, negated. A product of zero or less means no
            // poison and no event.
            m_Delta = -attacker.m_CalcAttr.nATK * magicdata.nParam[ruleIndex, 1];
            if (m_Delta >= 0)
                return;
            // Allies that poison each other get the buff event but no hurt event.
            if (ai.IsEnemy(attacker, defender))
                ai.CreateHurtResult(defender);
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
        }

        public override bool OnAction(ref long addhp, ref long subhp)
        {
            // Poison only sets the subtract amount to its own value when that is stronger. Several
            // poisons do not stack.
            if (subhp > m_Delta)
                subhp = m_Delta;
            return base.OnAction(ref addhp, ref subhp);
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            ar.Poison = true;
        }
    }

    /// <summary>
    /// 增加冷却时间
    /// </summary>
    protected class CooldownMagic : BaseMagic
    {
        public CooldownMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // Pushes the target's next ready action later by param0. The effect is instant and is
            // not kept in m_Magics.
            defender.m_Cooldown += magicdata.nParam[ruleIndex, 0];
            if (ai.IsEnemy(attacker, defender))
                ai.CreateHurtResult(defender);
        }
    }

    /// <summary>
    /// 减伤
    /// </summary>
    protected class ReduceMagic : BaseMagic
    {
        public ReduceMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // The duration ignores resist, unlike poison and seal.
            m_TillAction = ai.Action + magicdata.nParam[ruleIndex, 0];
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
        }

        /// <summary>
        /// Example: param1 30 and param2 100 change an incoming -5000 to -3500 + 100 = -3400.
        /// </summary>
        public override bool OnHit(Battler attacker, _MAGICDATA_ magicdata, long input, ref long output)
        {
            if (input < 0)
            {
                // Reduction works only on damage (input < 0). param1 is the percentage removed and
                // param2 a flat amount added back.
                output -= input * m_MagicData.nParam[m_nRuleIndex, 1] / 100;
                output += m_MagicData.nParam[m_nRuleIndex, 2];
            }
            return base.OnHit(attacker, magicdata, input, ref output);
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            ar.Reduce = true;
        }
    }

    /// <summary>
    /// 变换法球
    /// </summary>
    protected class ChangeMagic : BaseMagic
    {
        public ChangeMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            List<int> dest = new List<int>();
            // param1 is a bit mask of the target rune types: bit 0 is NORMAL1 and bit 4 is HEAL.
            for (int i = (int)Rune.NORMAL1; i <= (int)Rune.HEAL; i++)       // 所含法球
                if ((magicdata.nParam[ruleIndex, 1] & (1 << (i - 1))) != 0)
                    dest.Add(i);
            if (dest.Count <= 0)        // 无需变换法球
                return;
            List<int> indexes;
            // A param0 of 0 picks a random group of same-type slots. Any other value is a mask of
            // source rune types, using the same bit layout as param1.
            if (magicdata.nParam[ruleIndex, 0] == 0)
                indexes = GetRandomTargets();
            else
                indexes = GetMaskTargets();
            // When param2 limits the count, a partial Fisher-Yates shuffle picks param2 random
            // slots.
            if (magicdata.nParam[ruleIndex, 2] > 0 && indexes.Count > magicdata.nParam[ruleIndex, 2])
            {
                for (int i = 0; i < magicdata.nParam[ruleIndex, 2]; i++)
                {
                    int index = ai.m_Random.GetRandomInt(indexes.Count);
                    int temp = indexes[index];
                    indexes[index] = indexes[i];
                    indexes[i] = temp;
                }
                indexes.RemoveRange(magicdata.nParam[ruleIndex, 2], indexes.Count - magicdata.nParam[ruleIndex, 2]);
            }
            // Each chosen slot gets a uniformly drawn type from dest, which may equal its current
            // type.
            foreach (var index in indexes)
                ai.m_Runes[index] = dest[ai.m_Random.GetRandomInt(dest.Count)];
            // No event is made when no slot qualified. CreateRuneResult also refills empty slots,
            // so any empty slot is filled at this point.
            if (indexes.Count > 0)
                ai.CreateRuneResult(indexes);
        }

        private List<int> GetRandomTargets()
        {
            // Groups slots by value. SortedList keeps a fixed key order, so the draw maps to the
            // same group on every replay. Empty slots form a group of value 0.
            SortedList<int, List<int>> orderRunes = new SortedList<int, List<int>>();
            // Only the first 9 slots are considered, although m_Runes has 10. The rune type of the
            // chosen group is drawn uniformly.
            for (int i = 0; i < 9; i++)
            {
                List<int> indexes;
                if (!orderRunes.TryGetValue(m_AI.m_Runes[i], out indexes))
                {
                    indexes = new List<int>();
                    orderRunes.Add(m_AI.m_Runes[i], indexes);
                }
                indexes.Add(i);
            }
            return orderRunes.Values[m_AI.m_Random.GetRandomInt(orderRunes.Count)];
        }

        private List<int> GetMaskTargets()
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < 9; i++)
                if ((m_MagicData.nParam[m_nRuleIndex, 0] & (1 << (m_AI.m_Runes[i] - 1))) != 0)
                    indexes.Add(i);
            return indexes;
        }
    }

    /// <summary>
    /// 增加物攻
    /// </summary>
    protected class AttackUpMagic : BaseMagic
    {
        protected long m_Delta;                             // 增加值
        protected int m_ActionAdd = -1;                     // 行动额外条件

        public AttackUpMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // The +1 covers the action in progress. m_ActionAdd of -1 in the display then takes
            // that extra action back off.
            m_TillAction = magicdata.nParam[ruleIndex, 0] + 1;
            if (ai.IsEnemy(attacker, defender))
                m_TillAction -= (int)defender.m_CalcAttr.nResist;
            // If resist cuts the duration to zero or below, nothing is applied.
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
            defender.m_bNeedCalc = true;
            m_ActionAdd = 0;
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            // The display keeps the buff with the largest absolute change, and breaks ties by the
            // longer remaining time. Since the constructor sets m_ActionAdd to 0 once the buff is
            // attached, a 2-action buff cast at action 5 shows 3 at once.
            if (System.Math.Abs(m_Delta) > System.Math.Abs(ar.Atk))
            {
                ar.Atk = (int)m_Delta;
                ar.AtkRound = m_TillAction - m_AI.Action + m_ActionAdd;
            }
            else if (m_Delta == ar.Atk && ar.AtkRound < m_TillAction - m_AI.Action + m_ActionAdd)
                ar.AtkRound = m_TillAction - m_AI.Action + m_ActionAdd;
        }

        public override void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
            // Recomputed on every recalculation from the stat after peculiarities. For example,
            // ATK 200 with param1 25 and param2 10 gives 60.
            m_Delta = m_Defender.m_CalcAttr.nATK * m_MagicData.nParam[m_nRuleIndex, 1] / 100 + m_MagicData.nParam[m_nRuleIndex, 2];
            // Only the strongest buff and the strongest debuff of each stat apply. They are summed
            // in CalcAttr.
            if (m_Delta > 0 && m_Delta > addattr.nATK)
                addattr.nATK = m_Delta;
            else if (m_Delta < 0 && m_Delta < subattr.nATK)
                subattr.nATK = m_Delta;
        }
    }

    /// <summary>
    /// 增加物防
    /// </summary>
    protected class DefendUpMagic : BaseMagic
    {
        protected long m_Delta;                             // 增加值
        protected int m_ActionAdd = -1;                     // 行动额外条件

        public DefendUpMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            m_TillAction = magicdata.nParam[ruleIndex, 0] + 1;
            if (ai.IsEnemy(attacker, defender))
                m_TillAction -= (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
            defender.m_bNeedCalc = true;
            m_ActionAdd = 0;
        }

        public override void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
            // Uses the same rule as AttackUpMagic, applied to DEF. DEF 80 with param1 50 and
            // param2 0 gives 40.
            m_Delta = m_Defender.m_CalcAttr.nDEF * m_MagicData.nParam[m_nRuleIndex, 1] / 100 + m_MagicData.nParam[m_nRuleIndex, 2];
            if (m_Delta > 0 && m_Delta > addattr.nDEF)
                addattr.nDEF = m_Delta;
            else if (m_Delta < 0 && m_Delta < subattr.nDEF)
                subattr.nDEF = m_Delta;
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            if (System.Math.Abs(m_Delta) > System.Math.Abs(ar.Def))
            {
                ar.Def = (int)m_Delta;
                ar.DefRound = m_TillAction - m_AI.Action + m_ActionAdd;
            }
            else if (m_Delta == ar.Def && ar.DefRound < m_TillAction - m_AI.Action + m_ActionAdd)
                ar.DefRound = m_TillAction - m_AI.Action + m_ActionAdd;
        }
    }

    /// <summary>
    /// 增加物攻×多回合
    /// </summary>
    protected class AttackUpTimeMagic : BaseMagic
    {
        protected long m_Delta;                             // 增加值

        public AttackUpTimeMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // No action offset is added here, because the count is of casts.
            m_TillAction = magicdata.nParam[ruleIndex, 0];
            if (ai.IsEnemy(attacker, defender))
                m_TillAction -= (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
            defender.m_bNeedCalc = true;
        }

        /// <summary>
        /// Duration here counts casts, not actions. OnCast counts it down, and the effect stays
        /// until the count drops below 0.
        /// </summary>
        public override bool OnAction(ref long addhp, ref long subhp)
        {
            return true;
        }

        public override void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
            m_Delta = m_Defender.m_CalcAttr.nATK * m_MagicData.nParam[m_nRuleIndex, 1] / 100 + m_MagicData.nParam[m_nRuleIndex, 2];
            if (m_Delta > 0 && m_Delta > addattr.nATK)
                addattr.nATK = m_Delta;
            else if (m_Delta < 0 && m_Delta < subattr.nATK)
                subattr.nATK = m_Delta;
        }

        //施放法术
        public override bool OnCast(_MAGICDATA_ magicdata)
        {

            // When cast on the caster itself, the same cast spends one charge. With param0 2 it
            // then boosts two further casts and is removed at the end of the second.
            m_TillAction--;

            return m_TillAction >= 0;
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            // The displayed round count is the holder's remaining cooldown, not the charges left.
            if (System.Math.Abs(m_Delta) > System.Math.Abs(ar.Atk))
            {
                ar.Atk = (int)m_Delta;
                ar.AtkRound = m_Defender.m_Cooldown - m_AI.Action;
            }
            else if (m_Delta == ar.Atk && ar.AtkRound < m_Defender.m_Cooldown - m_AI.Action)
                ar.AtkRound = m_Defender.m_Cooldown - m_AI.Action;
        }
    }

    /// <summary>
    /// 封印
    /// </summary>
    protected class SealMagic : BaseMagic
    {
        public SealMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            m_TillAction = magicdata.nParam[ruleIndex, 0] - (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
            defender.m_bNeedCalc = true;
        }

        public override void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
            // A nonzero param1 blocks normal attacks and a nonzero param2 blocks skills. CalcAttr
            // clears both flags first, so they return once the seal is removed and the unit is
            // recalculated.
            if (m_MagicData.nParam[m_nRuleIndex, 1] != 0)
            {
                m_Defender.m_EnableNormal = false;
            }
            if (m_MagicData.nParam[m_nRuleIndex, 2] != 0)
            {
                m_Defender.m_EnableCast = false;
            }
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            ar.Seal = true;
        }
    }

    /// <summary>
    /// 回合末会血的魔法
    /// </summary>
    protected class ActionHealMagic : BaseMagic
    {
        protected long m_Delta;                             // 会血值
        private int m_Count = 0;

        public ActionHealMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // The duration ignores resist. Example: param0 3 cast at action 5 gives m_TillAction
            // 8. It heals once now, skips the tick at 6, heals at 7 and 8, and is then removed.
            m_TillAction = magicdata.nParam[ruleIndex, 0];
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            // A heal of zero or less attaches nothing.
            m_Delta = attacker.m_CalcAttr.nResume * magicdata.nParam[ruleIndex, 1] / 100;
            if (m_Delta <= 0)
                return;
            if (defender.AddHP(m_Delta) != defender.HP)
                ai.CreateHPResult(defender, m_Delta, false, 0);
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
        }

        public override bool OnAction(ref long addhp, ref long subhp)
        {
            if (addhp < m_Delta)
            {
                // The first tick after application is skipped, because the constructor already
                // healed once.
                if ((m_Count += 1) > 1)
                    addhp = m_Delta;
            }
            return base.OnAction(ref addhp, ref subhp);
        }

        public override void OnBuffResult(ref BuffResult ar)
        {
            ar.Heal = true;
        }
    }

    /// <summary>
    /// 秒爆
    /// </summary>
    protected class ScheduleDamageMagic : BaseMagic
    {
        protected long m_Delta;                             // 会血/掉血值

        public ScheduleDamageMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            // Resist shortens the delay in the same way as for poison.
            m_TillAction = magicdata.nParam[ruleIndex, 0] - (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            m_Delta = -attacker.m_CalcAttr.nATK * magicdata.nParam[ruleIndex, 1];
            if (m_Delta >= 0)
                return;
            if (ai.IsEnemy(attacker, defender))
                ai.CreateHurtResult(defender);
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
        }

        public override bool OnAction(ref long addhp, ref long subhp)
        {
            // Once the delay runs out, the stored damage is dealt in one go. This goes around the
            // per-tick add/sub clamping and shields.
            if (base.OnAction(ref addhp, ref subhp))
                return true;
            // The death itself is reported by ExecuteBuff's HP check after this returns.
            m_Defender.AddHP(m_Delta);
            m_AI.CreateHPResult(m_Defender, m_Delta, false, 0);
            foreach (var peculiarity in m_AI.m_Peculs)
                peculiarity.OnHPChange(null, m_Defender, m_Delta, m_Defender.HP, m_Defender.MaxHP);
            if (m_Defender.HP > 0)
                m_AI.CreateHurtResult(m_Defender);
            // Element balls roll for a monster target whoever cast the delayed damage.
            if (m_Defender is MonsterBattler)
                m_AI.CreateElementResult(m_Defender);
            return false;
        }
    }

    /// <summary>
    /// 免疫力上升
    /// </summary>
    protected class ResistUpMagic : BaseMagic
    {
        public ResistUpMagic(BattleAI ai, _MAGICDATA_ magicdata, int ruleIndex, Battler attacker, Battler defender)
            : base(ai, magicdata, ruleIndex, attacker, defender)
        {
            m_TillAction = magicdata.nParam[ruleIndex, 0];
            if (ai.IsEnemy(attacker, defender))
                m_TillAction -= (int)defender.m_CalcAttr.nResist;
            if (m_TillAction <= 0)
                return;
            m_TillAction += ai.Action;
            defender.m_Magics.Add(this);
            ai.CreateBuffResult(defender);
            defender.m_bNeedCalc = true;
        }

        public override void OnCalc(ref _ATTRIBDATA_ addattr, ref _ATTRIBDATA_ subattr)
        {
            // A flat amount rather than a percentage. The strongest positive value and the
            // strongest negative value each apply.
            int delta = m_MagicData.nParam[m_nRuleIndex, 1];
            if (delta > 0 && delta > addattr.nResist)
                addattr.nResist = delta;
            else if (delta < 0 && delta < subattr.nResist)
                subattr.nResist = delta;
        }
    }

    /// <summary>
    /// 特性
    /// </summary>
    protected class BasePecul
    {
        public _PECULIARITYDATA_ m_PeculData;               // 特性数据
        public int m_nRuleIndex;                            // 规则索引
        public BattleAI m_AI;                               // 战斗AI
        /// <summary>
        /// The rule created just before this one in the same peculiarity, or null for the first
        /// rule.
        /// </summary>
        public BasePecul m_Condition;                       // 触发条件

        public BasePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
        {
            m_AI = ai;
            m_PeculData = peculData;
            m_nRuleIndex = index;
            m_Condition = condition;
        }

        /// <summary>
        /// 战斗效果
        /// </summary>
        public virtual void OnAction()
        {
        }

        /// <summary>
        /// 魔法效果
        /// </summary>
        public virtual void OnCast(Battler attacker, _MAGICDATA_ magicdata)
        {
        }

        /// <summary>
        /// 属性效果
        /// </summary>
        public virtual void OnCalc(Battler battler)
        {
        }

        /// <summary>
        /// 伤血效果
        /// </summary>
        public virtual void OnHit(Battler attacker, Battler defender, long input, ref long output)
        {
        }

        /// <summary>
        /// 血量影响
        /// </summary>
        public virtual void OnHPChange(Battler attacker, Battler defender, long delta, long now, long max)
        {
        }

        /// <summary>
        /// 回复SP
        /// </summary>
        public virtual void OnRest(Battler defender, _MAGICDATA_ magicdata, int input, ref int output)
        {
        }

        /// <summary>
        /// 消除法珠
        /// </summary>
        public virtual void OnEliminate(HashSet<int> eliminate)
        {
        }

        /// <summary>
        /// 复活
        /// </summary>
        public virtual void OnReborn()
        {
        }

        /// <summary>
        /// 发动条件
        /// </summary>
        public virtual bool OnCondition(Battler attacker, Battler defender)
        {
            // Walks the chain back to the first rule. Example chain CondHP, AttrRate, CondProb,
            // Reduce: Reduce asks CondProb, which first asks AttrRate, which passes straight on to
            // CondHP. Because each Cond* rule tests the chain first, a failed earlier condition
            // skips CondProb's random draw.
            return m_Condition == null || m_Condition.OnCondition(attacker, defender);
        }

        #region 各种方法

        /// <summary>
        /// Compare codes: 0 is !=, 1 is ==, 2 is &lt;, 3 is &gt;, 4 is &lt;=, 5 is &gt;=. Any other
        /// value is always true.
        /// </summary>
        public static bool Compare(int func, long x, long y)
        {
            // Example: Compare(5, 600, 500) tests 600 >= 500 and is true.
            if (func == 0)
                return x != y;
            if (func == 1)
                return x == y;
            if (func == 2)
                return x < y;
            if (func == 3)
                return x > y;
            if (func == 4)
                return x <= y;
            if (func == 5)
                return x >= y;
            return true;
        }

        #endregion
    }

    /// <summary>
    /// 每回合HERO物攻/物防/会血变化
    /// </summary>
    protected class AttrRatePecul : BasePecul
    {
        public AttrRatePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        /// <summary>
        /// Runs on every recalculation, not once per turn. For example, param1 120 turns ATK 150
        /// into 180.
        /// </summary>
        public override void OnCalc(Battler battler)
        {
            if (battler is HeroBattler)
            {
                // Percentage multipliers apply only when the param is positive. A value of 100
                // leaves the stat unchanged.
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    return;
                if (m_PeculData.nParam[m_nRuleIndex, 0] > 0)
                    battler.m_CalcAttr.nMaxHP = battler.m_CalcAttr.nMaxHP * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                if (m_PeculData.nParam[m_nRuleIndex, 1] > 0)
                    battler.m_CalcAttr.nATK = battler.m_CalcAttr.nATK * m_PeculData.nParam[m_nRuleIndex, 1] / 100;
                if (m_PeculData.nParam[m_nRuleIndex, 2] > 0)
                    battler.m_CalcAttr.nResume = battler.m_CalcAttr.nResume * m_PeculData.nParam[m_nRuleIndex, 2] / 100;
            }
        }
    }
    /// <summary>
    /// 每回合PVP物攻/物防/会血变化
    /// </summary>
    protected class AttrRatePeculPVP : BasePecul
    {
        public AttrRatePeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnCalc(Battler battler)
        {
            if (battler is PVPBattler)
            {
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    return;
                if (m_PeculData.nParam[m_nRuleIndex, 0] > 0)
                    battler.m_CalcAttr.nMaxHP = battler.m_CalcAttr.nMaxHP * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                if (m_PeculData.nParam[m_nRuleIndex, 1] > 0)
                    battler.m_CalcAttr.nATK = battler.m_CalcAttr.nATK * m_PeculData.nParam[m_nRuleIndex, 1] / 100;
                if (m_PeculData.nParam[m_nRuleIndex, 2] > 0)
                    battler.m_CalcAttr.nResume = battler.m_CalcAttr.nResume * m_PeculData.nParam[m_nRuleIndex, 2] / 100;
            }
        }
    }

    /// <summary>
    /// 条件：自己HP与m_Param比较
    /// </summary>
    protected class CondHPPecul : BasePecul
    {
        protected int m_Mask;
        protected int m_NextMask;

        public CondHPPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            m_Mask = 0;
            m_NextMask = 0;
            // The test does not depend on i. It compares 100 against param1 alone, so every hero
            // starts either inside the condition or outside it. Example: code 5 with param1 50
            // gives 100 >= 50, so all heroes start inside.
            for (int i = 0; i < ai.m_Protocol.heros.Length; i++)
                if (Compare(peculData.nParam[m_nRuleIndex, 0], 100, peculData.nParam[m_nRuleIndex, 1]))
                {
                    m_Mask |= 1 << (i & 31);
                    m_NextMask |= 1 << (i & 31);
                }
        }

        public override void OnCast(Battler attacker, _MAGICDATA_ magicdata)
        {
            // The mask reflects HP as of the last cast or recalculation. This keeps mid-cast
            // changes from shifting the condition inside one attack.
            m_Mask = m_NextMask;
        }

        public override void OnCalc(Battler battler)
        {
            m_Mask = m_NextMask;
        }

        public override void OnHPChange(Battler attacker, Battler defender, long delta, long now, long max)
        {
            if (!(defender is HeroBattler))
                return;
            // Example: MaxHP 2000, param1 30, param2 0 and code 2 make the condition true while HP
            // is below 600.
            bool cond = Compare(m_PeculData.nParam[m_nRuleIndex, 0], now, max * m_PeculData.nParam[m_nRuleIndex, 1] / 100 + m_PeculData.nParam[m_nRuleIndex, 2]);
            if (cond)
                m_NextMask |= 1 << (defender.m_nIndex & 31);
            else
                m_NextMask &= ~(1 << (defender.m_nIndex & 31));
            // A change in the condition forces all heroes to recalculate, because OnCalc effects
            // gated by it must change.
            if (cond != ((m_Mask & (1 << defender.m_nIndex)) != 0))
                foreach (var battler in m_AI.m_Battlers)
                    if (battler != null && battler is HeroBattler)
                        battler.m_bNeedCalc = true;
        }

        public override void OnReborn()
        {
            m_Mask = 0;
            m_NextMask = 0;
            for (int i = 0; i < m_AI.m_Battlers.Length; i++)
                if (m_AI.m_Battlers[i] is HeroBattler && Compare(m_PeculData.nParam[m_nRuleIndex, 0], m_AI.m_Battlers[i].MaxHP, m_AI.m_Battlers[i].MaxHP * m_PeculData.nParam[m_nRuleIndex, 1] / 100 + m_PeculData.nParam[m_nRuleIndex, 2]))
                {
                    m_Mask |= 1 << (i & 31);
                    m_NextMask |= 1 << (i & 31);
                }
        }

        /// <summary>
        /// Checks the defender when it is a hero, otherwise the attacker. Calls with no units, such
        /// as those from ChangePecul, GainPecul and ElementProbPecul, always fail here.
        /// </summary>
        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            if (defender is HeroBattler)
                return (m_Mask & (1 << defender.m_nIndex)) != 0;
            if (attacker is HeroBattler)
                return (m_Mask & (1 << attacker.m_nIndex)) != 0;
            return false;
        }
    }
    /// <summary>
    /// 条件：自己HP与m_Param比较
    /// </summary>
    protected class CondHPPeculPVP : BasePecul
    {
        protected int m_Mask;
        protected int m_NextMask;

        public CondHPPeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            DB_PVP_BATTLE_PARAM BattleParam = new DB_PVP_BATTLE_PARAM();
            // The PVP parameter string is parsed with '#' replaced by ','. Only the enemy hero
            // count is used for the initial mask.
            BattleParam.Parse(ai.m_Protocol.param.Replace("#", ","));        // 分析数据
            m_Mask = 0;
            m_NextMask = 0;
            for (int i = 0; i < BattleParam.enemyHeros.Length; i++)
                if (Compare(peculData.nParam[m_nRuleIndex, 0], 100, peculData.nParam[m_nRuleIndex, 1]))
                {
                    m_Mask |= 1 << (i & 31);
                    m_NextMask |= 1 << (i & 31);
                }
        }

        public override void OnCast(Battler attacker, _MAGICDATA_ magicdata)
        {
            m_Mask = m_NextMask;
        }

        public override void OnCalc(Battler battler)
        {
            m_Mask = m_NextMask;
        }

        public override void OnHPChange(Battler attacker, Battler defender, long delta, long now, long max)
        {
            if (!(defender is PVPBattler))
                return;
            bool cond = Compare(m_PeculData.nParam[m_nRuleIndex, 0], now, max * m_PeculData.nParam[m_nRuleIndex, 1] / 100 + m_PeculData.nParam[m_nRuleIndex, 2]);
            if (cond)
                m_NextMask |= 1 << (defender.m_nIndex & 31);
            else
                m_NextMask &= ~(1 << (defender.m_nIndex & 31));
            // Only PVP units are marked for recalculation.
            if (cond != ((m_Mask & (1 << defender.m_nIndex)) != 0))
                foreach (var battler in m_AI.m_Battlers)
                    if (battler != null && battler is PVPBattler)
                        battler.m_bNeedCalc = true;
        }

        public override void OnReborn()
        {
            m_Mask = 0;
            m_NextMask = 0;
            for (int i = 0; i < m_AI.m_Battlers.Length; i++)
                if (m_AI.m_Battlers[i] is PVPBattler && Compare(m_PeculData.nParam[m_nRuleIndex, 0], m_AI.m_Battlers[i].MaxHP, m_AI.m_Battlers[i].MaxHP * m_PeculData.nParam[m_nRuleIndex, 1] / 100 + m_PeculData.nParam[m_nRuleIndex, 2]))
                {
                    m_Mask |= 1 << (i & 31);
                    m_NextMask |= 1 << (i & 31);
                }
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            if (defender is PVPBattler)
                return (m_Mask & (1 << defender.m_nIndex)) != 0;
            if (attacker is PVPBattler)
                return (m_Mask & (1 << attacker.m_nIndex)) != 0;
            return false;
        }
    }

    /// <summary>
    /// 受伤减少
    /// </summary>
    protected class ReducePecul : BasePecul
    {
        public ReducePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnHit(Battler attacker, Battler defender, long input, ref long output)
        {
            if (!(defender is HeroBattler))
                return;
            if (m_Condition != null && !m_Condition.OnCondition(attacker, defender))
                return;
            if (input < 0)
            {
                // Example: param0 20 and param1 50 turn -1000 into -1000 + 200 + 50 = -750.
                output -= input * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                output += m_PeculData.nParam[m_nRuleIndex, 1];
            }
        }
    }
    protected class ReducePeculPVP : BasePecul
    {
        public ReducePeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnHit(Battler attacker, Battler defender, long input, ref long output)
        {
            if (!(defender is PVPBattler))
                return;
            if (m_Condition != null && !m_Condition.OnCondition(attacker, defender))
                return;
            if (input < 0)
            {
                output -= input * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                output += m_PeculData.nParam[m_nRuleIndex, 1];
            }
        }
    }

    /// <summary>
    /// 阻止承受死亡
    /// </summary>
    protected class AvoidDeadPecul : BasePecul
    {
        protected int m_Count;                              // 计数器

        public AvoidDeadPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        /// <summary>
        /// The damage and heal classes, ExecuteBuff and ResumePecul call this hook before their own
        /// death check. A restored unit therefore gets no new death event, and the removal loop
        /// below clears earlier ones in the batch.
        /// </summary>
        public override void OnHPChange(Battler attacker, Battler defender, long delta, long now, long max)
        {
            if (!(defender is HeroBattler))
                return;
            if (m_Condition != null && !m_Condition.OnCondition(attacker, defender))
                return;
            // Triggers only on a death blow. param2 limits the number of uses, and 0 or below
            // means unlimited.
            if (now > 0)
                return;
            // Every lethal hit is counted. Once the count passes the limit, it stays past it for
            // the rest of the battle.
            if (m_PeculData.nParam[m_nRuleIndex, 2] > 0)
            {
                m_Count++;
                if (m_Count > m_PeculData.nParam[m_nRuleIndex, 2])
                    return;
            }
            // The death event already produced for this unit is removed, and HP is set to param0%
            // of max plus param1.
            for (int i = 0; i < m_AI.m_ActionResules.Count; i++)
                if (m_AI.m_ActionResules[i] is DeadResult && m_AI.m_ActionResules[i].owner == defender.m_nIndex)
                {
                    m_AI.m_ActionResules.RemoveAt(i--);
                }
            // Sets HP to param0% of MaxHP plus param1, capped by AddHP at MaxHP. MaxHP 1000,
            // param0 10 and param1 5 leave 105. The event reports 1 rather than the actual change.
            defender.AddHP(-defender.HP + m_PeculData.nParam[m_nRuleIndex, 0] * defender.MaxHP / 100 + m_PeculData.nParam[m_nRuleIndex, 1]);
            m_AI.CreateHPResult(defender, 1, false, 0);
        }
    }
    protected class AvoidDeadPeculPVP : BasePecul
    {
        protected int m_Count;                              // PVP计数器

        public AvoidDeadPeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnHPChange(Battler attacker, Battler defender, long delta, long now, long max)
        {
            if (!(defender is PVPBattler))
                return;
            if (m_Condition != null && !m_Condition.OnCondition(attacker, defender))
                return;
            if (now > 0)
                return;
            if (m_PeculData.nParam[m_nRuleIndex, 2] > 0)
            {
                m_Count++;
                if (m_Count > m_PeculData.nParam[m_nRuleIndex, 2])
                    return;
            }
            for (int i = 0; i < m_AI.m_ActionResules.Count; i++)
                if (m_AI.m_ActionResules[i] is DeadResult && m_AI.m_ActionResules[i].owner == defender.m_nIndex)
                {
                    m_AI.m_ActionResules.RemoveAt(i--);
                }
            defender.AddHP(-defender.HP + m_PeculData.nParam[m_nRuleIndex, 0] * defender.MaxHP / 100 + m_PeculData.nParam[m_nRuleIndex, 1]);
            m_AI.CreateHPResult(defender, 1, false, 0);
        }
    }

    /// <summary>
    /// 条件：消除的符石数量>=X<=Y（个)
    /// </summary>
    protected class CondEliminatePecul : BasePecul
    {
        protected int m_Eliminate;                          // 消除数量
        protected bool m_Cond;

        public CondEliminatePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnCast(Battler attacker, _MAGICDATA_ magicdata)
        {
            // Only hero casts affect the state.
            if (!(attacker is HeroBattler))
                return;
            // Any cast that does not come from a rune match resets the eliminate count, so skills
            // and boosts fail a "matched N" condition.
            if (m_AI.m_Coroutine == null || m_AI.m_Coroutine.m_Name != "EliminateRune")
                m_Eliminate = 0;
            // m_Cond flips only when the comparison result changes, and each flip marks every hero
            // for recalculation.
            if (m_Cond != Compare(m_PeculData.nParam[m_nRuleIndex, 0], m_Eliminate, m_PeculData.nParam[m_nRuleIndex, 1]))
            {
                m_Cond = !m_Cond;
                foreach (var battler in m_AI.m_Battlers)
                    if (battler is HeroBattler)
                        battler.m_bNeedCalc = true;
            }
        }

        public override void OnEliminate(HashSet<int> eliminate)
        {
            // Uses the number of slots selected. For example, code 5 with param1 4 is true for a
            // match of four or more.
            m_Eliminate = eliminate.Count;
            if (m_Cond != Compare(m_PeculData.nParam[m_nRuleIndex, 0], m_Eliminate, m_PeculData.nParam[m_nRuleIndex, 1]))
            {
                m_Cond = !m_Cond;
                foreach (var battler in m_AI.m_Battlers)
                    if (battler is HeroBattler)
                        battler.m_bNeedCalc = true;
            }
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            return m_Cond;
        }
    }

    /// <summary>
    /// 每回合生成X（0:随机，其他：按列，List<int>长度为9）颗Z（1：普通1，2：普通2，3：普通3，4：R，5：H）法球
    /// </summary>
    protected class ChangePecul : BasePecul
    {
        protected List<int> m_DestRunes = new List<int>();

        public ChangePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            // Target types come from the param1 bit mask, using the same layout as ChangeMagic.
            for (int i = (int)Rune.NORMAL1; i <= (int)Rune.HEAL; i++)       // 所含法球
                if ((m_PeculData.nParam[m_nRuleIndex, 1] & (1 << (i - 1))) != 0)
                    m_DestRunes.Add(i);
        }

        public override void OnAction()
        {
            if (m_DestRunes.Count <= 0)        // 无需变换法球
                return;
            // The condition is asked with no units.
            if (m_Condition != null && !m_Condition.OnCondition(null, null))
                return;
            List<int> indexes;
            if (m_PeculData.nParam[m_nRuleIndex, 0] == 0)
                indexes = GetRandomTargets();
            else
                indexes = GetMaskTargets();
            if (m_PeculData.nParam[m_nRuleIndex, 2] > 0 && indexes.Count > m_PeculData.nParam[m_nRuleIndex, 2])
            {
                for (int i = 0; i < m_PeculData.nParam[m_nRuleIndex, 2]; i++)
                {
                    int index = m_AI.m_Random.GetRandomInt(indexes.Count);
                    int temp = indexes[index];
                    indexes[index] = indexes[i];
                    indexes[i] = temp;
                }
                indexes.RemoveRange(m_PeculData.nParam[m_nRuleIndex, 2], indexes.Count - m_PeculData.nParam[m_nRuleIndex, 2]);
            }
            // Each chosen slot draws its new type, and the event lists only the changed slots.
            foreach (var index in indexes)
                m_AI.m_Runes[index] = m_DestRunes[m_AI.m_Random.GetRandomInt(m_DestRunes.Count)];
            if (indexes.Count > 0)
                m_AI.CreateRuneResult(indexes);
        }

        private List<int> GetRandomTargets()
        {
            SortedList<int, List<int>> orderRunes = new SortedList<int, List<int>>();
            for (int i = 0; i < 9; i++)
            {
                List<int> indexes;
                if (!orderRunes.TryGetValue(m_AI.m_Runes[i], out indexes))
                {
                    indexes = new List<int>();
                    orderRunes.Add(m_AI.m_Runes[i], indexes);
                }
                indexes.Add(i);
            }
            return orderRunes.Values[m_AI.m_Random.GetRandomInt(orderRunes.Count)];
        }

        private List<int> GetMaskTargets()
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < 9; i++)
                if ((m_PeculData.nParam[m_nRuleIndex, 0] & (1 << (m_AI.m_Runes[i] - 1))) != 0)
                    indexes.Add(i);
            return indexes;
        }
    }

    /// <summary>
    /// 每回合按回复力百分比回血
    /// </summary>
    protected class ResumePecul : BasePecul
    {
        public ResumePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnAction()
        {
            foreach (var battler in m_AI.m_Battlers)
            {
                if (!(battler is HeroBattler) || battler.HP <= 0)
                    continue;
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    continue;
                // Example: Resume 300 with param0 10 heals 30 per turn. A negative param damages
                // instead, and the HP check below then reports a death.
                long delta = battler.m_CalcAttr.nResume * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                if (battler.AddHP(delta) != battler.HP)
                {
                    m_AI.CreateHPResult(battler, delta, false, 0);
                    foreach (var peculiarity in m_AI.m_Peculs)
                        peculiarity.OnHPChange(null, battler, delta, battler.HP, battler.MaxHP);
                }
                if (battler.HP <= 0)
                    m_AI.CreateDeadResult(battler);
            }
        }
    }
    protected class ResumePeculPVP : BasePecul
    {
        public ResumePeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override void OnAction()
        {
            foreach (var battler in m_AI.m_Battlers)
            {
                if (!(battler is PVPBattler) || battler.HP <= 0)
                    continue;
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    continue;
                long delta = battler.m_CalcAttr.nResume * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
                if (battler.AddHP(delta) != battler.HP)
                {
                    m_AI.CreateHPResult(battler, delta, false, 0);
                    foreach (var peculiarity in m_AI.m_Peculs)
                        peculiarity.OnHPChange(null, battler, delta, battler.HP, battler.MaxHP);
                }
                if (battler.HP <= 0)
                    m_AI.CreateDeadResult(battler);
            }
        }
    }

    /// <summary>
    /// 战斗结算改变
    /// </summary>
    protected class GainPecul : BasePecul
    {
        public GainPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            // This applies once, when the battle is created. The condition is checked with no
            // units, so unit-based conditions fail here.
            if (m_Condition != null && !m_Condition.OnCondition(null, null))
                return;
            // Example: money 750 with param0 200 becomes 1500. Several GainPecul rules multiply in
            // creation order.
            ai.m_GainMoney = ai.m_GainMoney * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
            ai.m_GainExp = ai.m_GainExp * m_PeculData.nParam[m_nRuleIndex, 1] / 100;
        }
    }

    /// <summary>
    /// 条件：每种属性都有
    /// </summary>
    protected class CondAllElementPecul : BasePecul
    {
        protected bool m_Cond;

        public CondAllElementPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            HashSet<int> elements = new HashSet<int>();
            // The team's elements include benched heroes and friend leaders. The result is fixed
            // at creation.
            foreach (var hero in ai.m_Protocol.heros)
                elements.Add((int)hero.HeroData.Element);
            m_Cond = true;
            // A param of 0 is not a requirement. For example, params 1, 3, 0 need elements 1 and 3
            // among the heroes.
            if (peculData.nParam[m_nRuleIndex, 0] != 0 && !elements.Contains(peculData.nParam[m_nRuleIndex, 0]))
                m_Cond = false;
            if (peculData.nParam[m_nRuleIndex, 1] != 0 && !elements.Contains(peculData.nParam[m_nRuleIndex, 1]))
                m_Cond = false;
            if (peculData.nParam[m_nRuleIndex, 2] != 0 && !elements.Contains(peculData.nParam[m_nRuleIndex, 2]))
                m_Cond = false;
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            return m_Cond;
        }
    }
    protected class CondAllElementPeculPVP : BasePecul
    {
        protected bool m_Cond;

        public CondAllElementPeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            DB_PVP_BATTLE_PARAM BattleParam = new DB_PVP_BATTLE_PARAM();
            BattleParam.Parse(ai.m_Protocol.param.Replace("#", ","));        // 分析数据
            HashSet<int> elements = new HashSet<int>();
            foreach (var hero in BattleParam.enemyHeros)
                elements.Add((int)hero.HeroData.Element);
            m_Cond = true;
            for (int i = 0; i < 3; i++)
                if (peculData.nParam[m_nRuleIndex, i] != 0 && !elements.Contains(peculData.nParam[m_nRuleIndex, i]))
                    m_Cond = false;
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            return m_Cond;
        }
    }

    /// <summary>
    /// 条件：我方HERO属性=X/Y/Z
    /// </summary>
    protected class CondHeroElementPecul : BasePecul
    {
        protected HashSet<byte> m_Element = new HashSet<byte>();

        public CondHeroElementPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            // Zero params are skipped, so up to three elements are accepted.
            if (peculData.nParam[index, 0] != 0)
                m_Element.Add((byte)peculData.nParam[index, 0]);
            if (peculData.nParam[index, 1] != 0)
                m_Element.Add((byte)peculData.nParam[index, 1]);
            if (peculData.nParam[index, 2] != 0)
                m_Element.Add((byte)peculData.nParam[index, 2]);
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            // Checks the defender when it is a hero, otherwise the attacker. With no hero
            // involved, it fails.
            if (defender is HeroBattler)
                return m_Element.Contains(defender.m_Element);
            if (attacker is HeroBattler)
                return m_Element.Contains(attacker.m_Element);
            return false;
        }
    }
    protected class CondHeroElementPeculPVP : BasePecul
    {
        protected HashSet<byte> m_Element = new HashSet<byte>();

        public CondHeroElementPeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            for (int i = 0; i < 3; i++)
                if (peculData.nParam[index, i] != 0)
                    m_Element.Add((byte)peculData.nParam[index, i]);
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            if (defender is PVPBattler)
                return m_Element.Contains(defender.m_Element);
            if (attacker is PVPBattler)
                return m_Element.Contains(attacker.m_Element);
            return false;
        }
    }

    /// <summary>
    /// 条件：打中该属性
    /// </summary>
    protected class CondHitElementPecul : BasePecul
    {
        protected HashSet<byte> m_Element = new HashSet<byte>();

        public CondHitElementPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            if (peculData.nParam[index, 0] != 0)
                m_Element.Add((byte)peculData.nParam[index, 0]);
            if (peculData.nParam[index, 1] != 0)
                m_Element.Add((byte)peculData.nParam[index, 1]);
            if (peculData.nParam[index, 2] != 0)
                m_Element.Add((byte)peculData.nParam[index, 2]);
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            // True only when a monster of a listed element is the attacker. OnCalc calls, which
            // pass no attacker, therefore fail.
            if (attacker is MonsterBattler)
                return m_Element.Contains(attacker.m_Element);
            return false;
        }
    }
    protected class CondHitElementPeculPVP : BasePecul
    {
        protected HashSet<byte> m_Element = new HashSet<byte>();

        public CondHitElementPeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            for (int i = 0; i < 3; i++)
                if (peculData.nParam[index, i] != 0)
                    m_Element.Add((byte)peculData.nParam[index, i]);
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            // The PVP variant tests the attacking hero instead.
            if (attacker is HeroBattler)
                return m_Element.Contains(attacker.m_Element);
            return false;
        }
    }

    /// <summary>
    /// 条件：X%的触发率
    /// </summary>
    protected class CondProbPecul : BasePecul
    {
        public CondProbPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        public override bool OnCondition(Battler attacker, Battler defender)
        {
            if (!base.OnCondition(attacker, defender))
                return false;
            // A fresh random draw is made on every condition check. How many times this is checked
            // changes the rest of the random stream.
            return m_AI.m_Random.Prob100(m_PeculData.nParam[m_nRuleIndex, 0]);
        }
    }

    /// <summary>
    /// 休息加成
    /// </summary>
    protected class RestSPPecul : BasePecul
    {
        public RestSPPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }

        /// <summary>
        /// Example: with param0 3, a passive rest gives at least 3 SP. Rest magic for 20 with
        /// param1 10 gives 30.
        /// </summary>
        public override void OnRest(Battler defender, _MAGICDATA_ magicdata, int input, ref int output)
        {
            if (m_Condition != null && !m_Condition.OnCondition(null, defender))
                return;
            // Passive rest raises the per-action SP to param0 or more. Rest magic adds param1
            // instead.
            if (magicdata == null && output < m_PeculData.nParam[m_nRuleIndex, 0])
                output = m_PeculData.nParam[m_nRuleIndex, 0];
            else if (magicdata != null && m_PeculData.nParam[m_nRuleIndex, 1] > 0)
                output += m_PeculData.nParam[m_nRuleIndex, 1];
        }
    }

    /// <summary>
    /// 变更属性概率
    /// </summary>
    protected class ElementProbPecul : BasePecul
    {
        public ElementProbPecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
            if (m_Condition != null && !m_Condition.OnCondition(null, null))
                return;
            // param0 must name a ball index in 1..Length-1, and param1 must add a positive amount.
            if (peculData.nParam[index, 0] <= 0 || peculData.nParam[index, 0] >= ai.m_ElementProb.Length)
                return;
            if (peculData.nParam[index, 1] <= 0)
                return;
            // The probability table is copied so it can change. Slot 0, the empty ball, takes
            // whatever remains of MAX_BOOST, with a minimum of 0.
            int[] prob = new int[ai.m_ElementProb.Length];
            System.Array.Copy(ai.m_ElementProb, prob, prob.Length);
            // Example: the table [40, 20, 20, 20] with param0 1 and param1 10 becomes [30, 30, 20,
            // 20].
            prob[peculData.nParam[index, 0]] += peculData.nParam[index, 1];
            prob[0] = MAX_BOOST;
            for (int i = 1; i < prob.Length; i++)
                prob[0] -= prob[i];
            if (prob[0] < 0)
                prob[0] = 0;
            ai.m_ElementProb = prob;
        }
    }

    protected class DefendRatePecul :BasePecul
    {
        public DefendRatePecul(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition) 
            : base(ai, peculData, index, condition)
        {
        }
        /// <summary>
        /// The DEF counterpart of AttrRatePecul, applied during every recalculation. For example,
        /// param0 150 turns DEF 80 into 120.
        /// </summary>
        public override void OnCalc(Battler battler)
        {
            if (battler is HeroBattler)
            {
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    return;
                if (m_PeculData.nParam[m_nRuleIndex, 0] > 0)
                    battler.m_CalcAttr.nDEF = battler.m_CalcAttr.nDEF * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
            }
        }
    }

    protected class DefendRatePeculPVP : BasePecul
    {
        public DefendRatePeculPVP(BattleAI ai, _PECULIARITYDATA_ peculData, int index, BasePecul condition)
            : base(ai, peculData, index, condition)
        {
        }
        public override void OnCalc(Battler battler)
        {
            if (battler is PVPBattler)
            {
                if (m_Condition != null && !m_Condition.OnCondition(null, battler))
                    return;
                if (m_PeculData.nParam[m_nRuleIndex, 0] > 0)
                    battler.m_CalcAttr.nDEF = battler.m_CalcAttr.nDEF * m_PeculData.nParam[m_nRuleIndex, 0] / 100;
            }
        }
    }

    /// <summary>
    /// Board values, where 0 is an empty slot. In rune-type masks, the bit for type t is 1 &lt;&lt;
    /// (t - 1).
    /// </summary>
    public enum Rune
    {
        NORMAL1 = 1,        // 普通攻击1
        NORMAL2 = 2,        // 普通攻击2
        NORMAL3 = 3,        // 普通攻击3
        REST = 4,           // 休息
        HEAL = 5,           // 治疗
        /// <summary>
        /// NUM shares the value of HEAL and marks the last valid rune type.
        /// </summary>
        NUM = 5,            // 法珠总数
    }
    public enum Winner
    {
        DEUCE,                  // 平局
        MONSTER,                // 怪方胜利
        HERO,                   // 英雄方胜利
    }
    public enum ELEMENT
    {
        NONE,                   // 无属性
    }
    /// <summary>
    /// Returns the targets for one rule and stores them in m_SameRange. The Same function instead
    /// returns the stored list.
    /// </summary>
    protected delegate List<Battler> RangeFunc(Battler attacker);   // 给定施术者，返回受术者集合
    #endregion

    #region 操作原子及查询
    /// <summary>
    /// 操作原子
    /// </summary>
    public class ActionResult
    {
        /// <summary>
        /// The battler slot index for unit events. Board and boost events leave it 0.
        /// </summary>
        public int owner;
        public string name;

        public ActionResult()
        {
        }
    }

    /// <summary>
    /// 技能
    /// </summary>
    public class AttackResult : ActionResult
    {
        public _MAGICDATA_ magicdata;
        public uint effect;
        public List<int> defenders;

        public AttackResult()
        {
        }

        public override string ToString()
        {
            // Builds a log line that lists the defenders' slot indexes.
            string str = name + " attack " + magicdata.pName + "(" + magicdata.id + ") to ";
            foreach (var i in defenders)
                str += i + ", ";
            return str;
        }
    }

    /// <summary>
    /// 闪避
    /// </summary>
    public class MissResult : ActionResult
    {
        public MissResult()
        {
        }

        public override string ToString()
        {
            return name + " miss";
        }
    }

    /// <summary>
    /// 血量变化
    /// </summary>
    public class HPResult : ActionResult
    {
        /// <summary>
        /// delta is the applied change, and now and max are the HP values after it. now can be
        /// negative, except in GetCurrentHPResult.
        /// </summary>
        public long delta;
        public bool critical;
        public long now;
        public long max;
        public int hit;

        public HPResult()
        {
        }

        public override string ToString()
        {
            return name + " jump " + delta;
        }
    }

    /// <summary>
    /// SP变化
    /// </summary>
    public class SPResult : ActionResult
    {
        /// <summary>
        /// One SP value per hero, in slot order.
        /// </summary>
        public List<int> sps = new List<int>();

        public SPResult()
        {
        }

        public override string ToString()
        {
            string str = "sp ";
            foreach (var sp in sps)
                str += sp.ToString() + ", ";
            return str;
        }
    }

    /// <summary>
    /// 能量变化
    /// </summary>
    public class BoostResult : ActionResult
    {
        /// <summary>
        /// The boost total after the change.
        /// </summary>
        public int boost;

        public BoostResult()
        {
        }

        public override string ToString()
        {
            return "boost " + boost;
        }
    }

    /// <summary>
    /// 伤状态
    /// </summary>
    public class HurtResult : ActionResult
    {
        public HurtResult()
        {
        }

        public override string ToString()
        {
            return name + " hurt";
        }
    }

    /// <summary>
    /// 死亡状态
    /// </summary>
    public class DeadResult : ActionResult
    {
        public DeadResult()
        {
        }

        public override string ToString()
        {
            return name + " dead";
        }
    }

    /// <summary>
    /// 复活状态
    /// </summary>
    public class RebornResult : ActionResult
    {
        public RebornResult()
        {
        }

        public override string ToString()
        {
            return name + " reborn";
        }
    }

    /// <summary>
    /// 效果状态
    /// </summary>
    public class BuffResult : ActionResult
    {
        public List<_MAGICDATA_> magicdatas;                // 影响的魔法类型集合
        /// <summary>
        /// The strongest attack change among the unit's buffs, with its remaining actions in
        /// AtkRound.
        /// </summary>
        public long Atk;                                    // 攻击
        public int AtkRound;                                // 攻击回合数
        public long Def;                                    // 防御
        public int DefRound;                                // 防御回合数
        public bool Heal;                                   // 回血（偶尔有点多余）
        public bool Poison;                                 // 持续伤血
        public bool Seal;                                   // 无法放魔法
        public bool Reduce;                                 // 减伤

        private static BuffResult g_Empty;                  // 空状态
        /// <summary>
        /// Created once and shared, so every caller gets the same instance.
        /// </summary>
        public static BuffResult Empty
        {
            get
            {
                if (g_Empty == null)
                {
                    g_Empty = new BuffResult();
                    g_Empty.Atk = 0;
                    g_Empty.AtkRound = 0;
                    g_Empty.Def = 0;
                    g_Empty.DefRound = 0;
                    g_Empty.Heal = false;
                    g_Empty.Poison = false;
                    g_Empty.Seal = false;
                    g_Empty.Reduce = false;
                }
                return g_Empty;
            }
        }

        public BuffResult()
        {
        }

        public override string ToString()
        {
            string str = name + " buff ";
            foreach (var magicdata in magicdatas)
                str += magicdata.pName + ", ";
            return str;
        }
    }

    /// <summary>
    /// 法珠
    /// </summary>
    public class RuneResult : ActionResult
    {
        /// <summary>
        /// A full copy of the board after the change.
        /// </summary>
        public int[] runes;
        /// <summary>
        /// The changed slots, or null for a refill.
        /// </summary>
        public List<int> targets;

        public RuneResult()
        {
        }

        public override string ToString()
        {
            string str = "rune ";
            foreach (var rune in runes)
                str += rune + ", ";
            return str;
        }
    }

    /// <summary>
    /// 替换英雄
    /// </summary>
    public class BenchResult : ActionResult
    {
        /// <summary>
        /// Slot indexes: the hero leaving the bench (-1 if none) and the hero going to it.
        /// </summary>
        public int old_bench;
        public int new_bench;

        public BenchResult()
        {
        }

        public override string ToString()
        {
            return "bench " + old_bench + " -> " + new_bench;
        }
    }

    /// <summary>
    /// 掉落
    /// </summary>
    public class DropResult : ActionResult
    {
        public _HERODATA_ herodata;
        public _ITEMDATA_ itemdata;
        /// <summary>
        /// Copied from the monster data when the drop fires.
        /// </summary>
        public byte rank;

        public DropResult()
        {
        }

        public override string ToString()
        {
            string str = name + "drop ";
            if (herodata != null)
                str += herodata.pName + "(" + herodata.id + "," + rank + "),";
            if (itemdata != null)
                str += itemdata.Name + "(" + itemdata.Name + ")";
            return str;
        }
    }

    /// <summary>
    /// 属性信息
    /// </summary>
    public class ElementResult : ActionResult
    {
        /// <summary>
        /// Three ball indexes, where 0 means empty or already picked.
        /// </summary>
        public int[] elements = new int[3];

        public ElementResult()
        {
        }

        public override string ToString()
        {
            string str = "elements ";
            foreach (var element in elements)
                str += element + ", ";
            return str;
        }
    }

    /// <summary>
    /// 怪物信息
    /// </summary>
    public class MonsterResult : ActionResult
    {
        /// <summary>
        /// Empty arrays by default, so a result made with no monsters can be iterated without null
        /// checks.
        /// </summary>
        public _MONSTERDATA_[] monsterDatas = new _MONSTERDATA_[0];
        public byte[] types = new byte[0];
        public byte[] elements = new byte[0];

        public MonsterResult()
        {
        }

        public override string ToString()
        {
            string str = "monster ";
            foreach (var monsterData in monsterDatas)
                if (monsterData != null)
                    str += monsterData.pName + "(" + monsterData.id + "), ";
            return str;
        }
    }

    /// <summary>
    /// 羁绊信息
    /// </summary>
    public class BonusLinkResult : ActionResult
    {
        public uint[] BonusLinks;

        public BonusLinkResult()
        {
        }

        public override string ToString()
        {
            string str = name + " bonus_link ";
            for (int i = 0; i < BonusLinks.Length; i++)
                str += BonusLinks[i] + ", ";
            return str;
        }
    }
    #endregion
}
