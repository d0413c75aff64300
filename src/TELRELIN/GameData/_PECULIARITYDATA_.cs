/*
 * Holds one row of peculiarity data: a name, a comment string, three rule codes and a MAX_RULE by
 * 3 block of integer parameters, all filled by the field initializers when an instance is built.
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// Leader and binding peculiarities. Each row holds up to three chained rules; rule N reads
    /// its three parameters from paramN_1..paramN_3.
    /// </summary>
    public class _PECULIARITYDATA_ : _GAMEDATA_<_PECULIARITYDATA_>
    {
        public enum Rule
        {
            None,
            AttrRate,               //屬性倍率
            CondHP,                 //條件: 血量
            Reduce,                 //傷害減免
            AvoidDead,              //免死
            CondEliminate,          //條件: 消除
            Change,                 //改變
            Resume,                 //回復
            Gain,                   //增益
            CondAllElement,         //條件: 全屬性
            CondHeroElement,        //條件: 英雄屬性
            CondHitElement,         //條件: 攻擊屬性
            CondProb,               //條件: 機率
            RestSP,                 //剩餘SP
            ElementProb,            //屬性出現機率
            DefendRate,             //防禦倍率
        }

        /// <summary>
        /// Changing this resizes nParam but not cRule, which names its three columns rule1 to rule3
        /// by hand.
        /// </summary>
        public const int MAX_RULE = 3;

        public string   pName       = GetString("name");
        public string   pCommon     = GetString("comment");
        /// <summary>
        /// Each column is read as a byte and cast, so 0 becomes None and a stored number outside
        /// the listed members still becomes a Rule value with no name.
        /// </summary>
        public Rule[]   cRule       = { (Rule)GetByte("rule1"), (Rule)GetByte("rule2"), (Rule)GetByte("rule3") };
        /// <summary>
        /// The first dimension has MAX_RULE rows, so row i must line up with cRule[i].
        /// </summary>
        public int[,]   nParam      = GetIntToArray2("param{0}_{1}", MAX_RULE, 3);
    }
}
