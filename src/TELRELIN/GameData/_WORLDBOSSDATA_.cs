namespace TELRELIN.GameData
{
    /// <summary>
    /// Each row is one ranking band for world boss rewards. RankUp and RankDown bound the rank, and
    /// PercentUP and PercentDown bound the share of boss HP, as the field names say. Nothing in
    /// this class checks that bands do not overlap.
    /// </summary>
    public class _WORLDBOSSDATA_ :_GAMEDATA_<_WORLDBOSSDATA_>
    {
        /// <summary>
        /// 排名上限
        /// </summary>
        public uint RankUp = GetUInt("rank_up");
        /// <summary>
        /// 排名下限
        /// </summary>
        public uint RankDown = GetUInt("rank_down");
        /// <summary>
        /// 奖励血量上限
        /// </summary>
        public uint PercentUP = GetUInt("percent_up");
        /// <summary>
        /// 奖励血量下限
        /// </summary>
        public uint PercentDown = GetUInt("percent_down");
        /// <summary>
        /// 奖励声望
        /// </summary>
        public uint Reputation = GetUInt("reputation");
        /// <summary>
        /// 奖励金币
        /// </summary>
        public uint Money = GetUInt("money");
        /// <summary>
        /// 奖励点券
        /// </summary>
        public uint Point = GetUInt("point");
        /// <summary>
        /// 奖励碎片
        /// </summary>
        public uint AP = GetUInt("ap");
        /// <summary>
        /// 奖励exp
        /// </summary>
        public uint Exp = GetUInt("exp");
        /// <summary>
        /// 奖励Item
        /// </summary>
        public uint[] Item = GetUIntArray("item");
        /// <summary>
        /// 奖励Hero
        /// </summary>
        public uint[] Hero = GetUIntArray("hero");

        /// <summary>
        /// These arrays describe heroes given as a reward. They are read as separate columns and
        /// are presumably matched by index with Hero.
        /// </summary>
        public byte[] HeroRank = GetByteToArray("rank");
        public byte[] HeroType = GetByteToArray("hero_type");
        public byte[] HeroElement = GetByteToArray("element");
        public uint[] HeroPeculiarity = GetUIntArray("peculiarity");
        public uint[] HeroSkill = GetUIntArray("skill");
        public byte[] HeroLevel = GetByteToArray("level");
    }
}
