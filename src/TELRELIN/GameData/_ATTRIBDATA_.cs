/*
 * Holds six long combat stats and builds new stat sets from them. TryLoadAttribData fills one from
 * a caller-supplied reader, Clamp lifts nonpositive stats to 1, and the operators combine stats
 * field by field. Each of these returns a fresh instance and leaves its operands unchanged.
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// 角色属性定义
    /// </summary>
	public class _ATTRIBDATA_ : _GAMEDATA_<uint, _ATTRIBDATA_>
	{
        /// <summary>
        /// Maps a stat key name to its value; TryLoadAttribData calls it once per stat.
        /// </summary>
        public delegate long LoadFunc(string p);
		public long	nMaxHP;
		public long	nATK;
		public long	nResume;
		public long	nDEF;
		public long	nCritical;
		public long	nResist;

		public _ATTRIBDATA_( )
		{
			nMaxHP = 0;
			nATK = 0;
			nResume = 0; 
			nDEF = 0;
			nCritical = 0;
			nResist = 0;
		}

        public _ATTRIBDATA_(long max_hp, long atk, long resume, long defened, long critical, long resist)
        {
            nMaxHP = max_hp;
            nATK = atk;
            nResume = resume;
            nDEF = defened;
            nCritical = critical;
            nResist = resist;
        }

        public _ATTRIBDATA_(_ATTRIBDATA_ attr)
        {
            nMaxHP = attr.nMaxHP;
            nATK = attr.nATK;
            nResume = attr.nResume;
            nDEF = attr.nDEF;
            nCritical = attr.nCritical;
            nResist = attr.nResist;
        }

        /// <summary>
        /// Calls func six times in fixed order with the keys "max_hp", "attack", "resume",
        /// "defend", "critical" and "resist", and stores each result as returned, without clamping;
        /// an exception from func propagates out.
        /// </summary>
        public static _ATTRIBDATA_ TryLoadAttribData(LoadFunc func)
        {
            _ATTRIBDATA_ attr = new _ATTRIBDATA_();
            attr.nMaxHP = func("max_hp");
            attr.nATK = func("attack");
            attr.nResume = func("resume");
            attr.nDEF = func("defend");
            attr.nCritical = func("critical");
            attr.nResist = func("resist");
            return attr;
        }

        /// <summary>
        /// Builds a new instance and leaves this one unchanged; each field at or below 0 becomes 1,
        /// so nDEF -5 gives 1, nATK 0 gives 1, and 30 stays 30.
        /// </summary>
        public _ATTRIBDATA_ Clamp()
        {
            _ATTRIBDATA_ attr = new _ATTRIBDATA_();
            attr.nMaxHP = (nMaxHP <= 0) ? 1 : nMaxHP;
            attr.nATK = (nATK <= 0) ? 1 : nATK;
            attr.nResume = (nResume <= 0) ? 1 : nResume;
            attr.nDEF = (nDEF <= 0) ? 1 : nDEF;
            attr.nCritical = (nCritical <= 0) ? 1 : nCritical;
            attr.nResist = (nResist <= 0) ? 1 : nResist;
            return attr;
        }

		public static _ATTRIBDATA_ operator +(_ATTRIBDATA_ attr1, _ATTRIBDATA_ attr2)
		{
			_ATTRIBDATA_ attr_addition = new _ATTRIBDATA_( );

			attr_addition.nMaxHP = attr1.nMaxHP + attr2.nMaxHP;
			attr_addition.nATK = attr1.nATK + attr2.nATK;
			attr_addition.nResume = attr1.nResume + attr2.nResume;
			attr_addition.nDEF = attr1.nDEF + attr2.nDEF;
			attr_addition.nCritical = attr1.nCritical + attr2.nCritical;
			attr_addition.nResist = attr1.nResist + attr2.nResist;

			return (attr_addition);
		}

		/// <summary>
		/// Multiplies field by field: MaxHP with MaxHP, ATK with ATK, and so on, with no cross
		/// terms.
		/// </summary>
		public static _ATTRIBDATA_ operator *(_ATTRIBDATA_ attr1, _ATTRIBDATA_ attr2)
		{
			_ATTRIBDATA_ attr_multiply = new _ATTRIBDATA_( );

			attr_multiply.nMaxHP = attr1.nMaxHP * attr2.nMaxHP;
			attr_multiply.nATK = attr1.nATK * attr2.nATK;
			attr_multiply.nResume = attr1.nResume * attr2.nResume;
			attr_multiply.nDEF = attr1.nDEF * attr2.nDEF;
			attr_multiply.nCritical = attr1.nCritical * attr2.nCritical;
			attr_multiply.nResist = attr1.nResist * attr2.nResist;

			return (attr_multiply);
		}

		/// <summary>
		/// n is widened to long before each product, so the arithmetic is done in long.
		/// </summary>
		public static _ATTRIBDATA_ operator *(_ATTRIBDATA_ attr1, int n)
		{
			_ATTRIBDATA_ attr_addition = new _ATTRIBDATA_( );

			attr_addition.nMaxHP = attr1.nMaxHP * n;
			attr_addition.nATK = attr1.nATK * n;
			attr_addition.nResume = attr1.nResume * n;
			attr_addition.nDEF = attr1.nDEF * n;
			attr_addition.nCritical = attr1.nCritical * n;
			attr_addition.nResist = attr1.nResist * n;

			return (attr_addition);
		}

		/// <summary>
		/// Long integer division truncates toward zero, so 250 / 100 gives 2 and -250 / 100 gives
		/// -2; n of 0 throws DivideByZeroException.
		/// </summary>
		public static _ATTRIBDATA_ operator /(_ATTRIBDATA_ attr1, int n)
		{
			_ATTRIBDATA_ attr_addition = new _ATTRIBDATA_( );

			attr_addition.nMaxHP = attr1.nMaxHP / n;
			attr_addition.nATK = attr1.nATK / n;
			attr_addition.nResume = attr1.nResume / n;
			attr_addition.nDEF = attr1.nDEF / n;
			attr_addition.nCritical = attr1.nCritical / n;
			attr_addition.nResist = attr1.nResist / n;

			return (attr_addition);
		}
	}
}
