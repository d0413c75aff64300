using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;

namespace TELRELIN.GameData
{
    /// <summary>
    /// 技能数据
    /// </summary>
    public class _MAGICDATA_ : _GAMEDATA_<_MAGICDATA_>
    {
        #region 枚举
        /// <summary>
        /// 技能目标类型
        /// </summary>
        public enum RangeType
        {
            /// <summary>
            /// The values are stored as bytes in the range columns, so the order of these members
            /// must match the table.
            /// </summary>
            None,                   //无
            Same,                   //自己
            OurSingle,              //我方单体
            EnemySingle,            //敌方单体
            OurAll,                 //我方全体
            EnemyAll,               //敌方全体
            OurRandom,              //我方随机2人
            EnemyRandom,            //敌方随机2人
            OurElement1,            //我方风
            EnemyElement1,          //敌方风
            OurElement2,            //我方火
            EnemyElement2,          //敌方火
            OurElement3,            //我方水
            EnemyElement3,          //敌方水
            OurElement4,            //我方土
            EnemyElement4,          //敌方土
            OurElement5,            //我方雷
            EnemyElement5,          //敌方雷
            OurElement6,            //我方无
            EnemyElement6,          //敌方无
            Num
        }
        /// <summary>
        /// 技能效果
        /// </summary>
        public enum Rule
        {
            /// <summary>
            /// The values are read from the rule columns, so reordering these members changes which
            /// effect a row means.
            /// </summary>
            None,
            Damage,                 //固定伤害
            Heal,                   //固定治疗
            AddHP,                  //固定减少血上限
            Poison,                 //每回合固定伤害
            Cooldown,               //封锁cd（cd变成强制100%恢复）
            Reduce,                 //伤害减免
            Change,                 //改变目标 次数无时间限制
            AttackUp,               //攻击增幅  次数无时间限制
            DefendUp,               //防御增幅  次数无时间限制
            AttackUpTime,           //攻击增幅  有时间限制
            Seal,                   //技能封锁cd  有时间限制
            ResistUp,               //减伤增幅  有时间限制
            ActionHeal,             //每次行动恢复量
            Rest,                   //休息
            ScheduleDamage          //固定时间伤害
        }
        #endregion
        /// <summary>
        /// 技能名称
        /// </summary>
        public string pName = GetString("name");
        /// <summary>
        /// 图标
        /// </summary>
        public string pSprite = GetString("sprite");
        /// <summary>
        /// 技能属性
        /// </summary>
        public byte cElement = GetByte("element");
        /// <summary>
        /// 技能组
        /// </summary>
        public uint uGroup = GetUInt("group");
        /// <summary>
        /// 技能组等级
        /// </summary>
        public byte cLevel = GetByte("level");
        /// <summary>
        /// 技能cd
        /// </summary>
        public int nCD = GetInt("cd");
        /// <summary>
        /// 技能消耗sp
        /// </summary>
        public int nCostSP = GetInt("cost_sp");
        /// <summary>
        /// 消耗羁绊值
        /// </summary>
        public int nCostBall = GetInt("cost_ball");
        /// <summary>
        /// 技能目标类型
        /// </summary>
        public RangeType[] cRange = { (RangeType)GetByte("range1"),(RangeType)GetByte("range2") };
        /// <summary>
        /// 技能规则
        /// </summary>
        public Rule[] cRule = { (Rule)GetByte("rule1"), (Rule)GetByte("rule2") };
        /// <summary>
        /// 公式参数
        /// </summary>
        public int[,] nParam = GetIntToArray2("param{0}_{1}",2,3);
        /// <summary>
        /// 描述
        /// </summary>
        public string pComment = GetString("comment");

        //组内数据
        private static SortedList<uint, _MAGICDATA_> g_MagicGroups = new SortedList<uint, _MAGICDATA_>();

        public _MAGICDATA_()
            : base()
        {
            // Rows with group 0 or level 0 are not filed in the group table. The key is group ×
            // 256 + level, and since level is a byte it never collides. For example, group 5 level
            // 3 gives key 1283. A duplicate group and level throws.
            if (uGroup > 0 && cLevel > 0)
            {
                g_MagicGroups.Add(uGroup * 256 + cLevel, this);
            }
        }

        /// <summary>
        /// 是否是普通技能
        /// </summary>
        public bool IsNormal()
        {
            // Ids below 1000 count as normal attacks.
            return id < 1000;
        }
        /// <summary>
        /// 读取带等级的技能
        /// </summary>
        public static _MAGICDATA_ GetMagicGroupLevel(uint group, byte level)
        {
            _MAGICDATA_ data = null;
            if (!g_MagicGroups.TryGetValue(group * 256 + level, out data))
            {
                return null;
            }

            return data;
        }

        /// <summary>
        /// The group table is cleared before the base load so a reload does not throw on duplicate
        /// keys. Note that the base Load runs the constructors that refill it.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            g_MagicGroups.Clear();
            _GAMEDATA_<_MAGICDATA_>.Load(Data_list);
        }

    }
}
