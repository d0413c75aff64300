/*
 * Defines the messages and data records for PVP battles, PVP rankings, leaderboards and battle
 * results, each derived from ProtocolBase with one fixed ProtocolID set in its constructor. Every
 * class has two serialized forms. The binary form goes through BinaryPacker and BinaryUnpacker:
 * base members come first, then the class's own fields, and pack and unpack must keep the same
 * order. The text form goes through DefaultToString and DefaultParse: comma-separated fields, an
 * optional "{...}," base section at the front, and nested records in braces. Nested records and
 * arrays of records reuse these same methods, so DB_PVP_DATA, DB_HERO_DATA and DB_RANK_DATA appear
 * inside several messages.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //////////////////////////////////protocols
    //刷新对手数据
    public class M2C_GetPVPEnemyData : ProtocolBase
    {
        /// <summary>
        /// Each constructor stamps the class's own ProtocolID into ID, so DefaultPack with packID
        /// true writes the right tag without the caller setting it.
        /// </summary>
        public M2C_GetPVPEnemyData()
        {
            this.ID = ProtocolID.M2C_GetPVPEnemyData;
        }

        /// <summary>
        /// Fields start as zero and empty arrays rather than null, so PackMembers and
        /// DefaultToString can run on a freshly built message with no member set.
        /// </summary>
        public int type = 0;
        public DB_PVP_DATA[] enemyList = new DB_PVP_DATA[0];
        public DB_HERO_DATA[] enemyHeroList = new DB_HERO_DATA[0];

        /// <summary>
        /// Builds the binary form in a new packer: an optional 32-bit ID tag, then the members in
        /// PackMembers order, and the finished buffer replaces Data. DefaultUnpack must get the
        /// same flag as packID, because nothing in the data itself says whether the leading ID is
        /// present.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        /// <summary>
        /// Base members go first, then type, enemyList and enemyHeroList. UnpackMembers reads in
        /// exactly this order, so a field added or moved here must be changed there too, or every
        /// later field is read from the wrong bytes.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(this.type);
            packer.PackArray(this.enemyList);
            packer.PackArray(this.enemyHeroList);
        }

        /// <summary>
        /// Reads the ID only when unpackID is set, overwriting the value set by the constructor.
        /// UnpackedIndex then records where the reader stopped, which shows how much of UnpackData
        /// this message used.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.type=Unpacker.Get_int32();
            // The element types must match the PackArray calls above, in the same order:
            // DB_PVP_DATA first, then DB_HERO_DATA.
            this.enemyList = Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
            this.enemyHeroList = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }

        /// <summary>
        /// Builds the text form: a non-empty base text wrapped as "{...},", then each member
        /// followed by a comma, with integers in lowercase hex. For example, type 26 gives "1a,"
        /// followed by the text of the two arrays, each with its own trailing comma.
        /// </summary>
        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.type.ToString("x") + ",";
            text = text + ProtocolBase.ArrayToString(this.enemyList) + ",";
            text = text + ProtocolBase.ArrayToString(this.enemyHeroList) + ",";
            return text;
        }

        /// <summary>
        /// Reverses DefaultToString by reading p from the front, member by member, in the same
        /// order. It returns false at the first member that fails, and members read before that
        /// point keep their new values. An empty p returns true and leaves every member unchanged.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            // A leading brace marks a base section. It is parsed from a copy without the brace,
            // and p moves past the first "}," left in that copy only when the base parse succeeds
            // and the marker is found. Otherwise p is left as it was.
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseInt(ref p, ref this.type))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out this.enemyList))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.enemyHeroList))
            {
                return false;
            }
            return true;
        }

    }
    //战斗参数体
    public class DB_PVP_BATTLE_PARAM : ProtocolBase
    {
        /// <summary>
        /// Bundles both sides of a PVP battle: self and enemy are whole nested DB_PVP_DATA records,
        /// and the enemy's heroes and items are carried as arrays.
        /// </summary>
        public DB_PVP_BATTLE_PARAM()
        {
            this.ID = ProtocolID.DB_PVP_BATTLE_PARAM;
        }

        public int type = 0;
        /// <summary>
        /// self and enemy start as new objects rather than null, because PackMembers passes them to
        /// the packer and DefaultToString calls ToString on them directly.
        /// </summary>
        public DB_PVP_DATA self = new DB_PVP_DATA();
        public DB_PVP_DATA enemy = new DB_PVP_DATA();
        public DB_HERO_DATA[] enemyHeros = new DB_HERO_DATA[0];
        public DB_ITEM_DATA[] enemyItems = new DB_ITEM_DATA[0];

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(this.type);
            // Nested records are packed without their own ID tag, so UnpackMembers must read them
            // with GetProtocolBase(false). Only their position, self first and enemy second, tells
            // the two apart on the wire.
            packer.PackProtocolBase(this.self, false);
            packer.PackProtocolBase(this.enemy, false);
            packer.PackArray(this.enemyHeros);
            packer.PackArray(this.enemyItems);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.type = Unpacker.Get_int32();
            // These assignments replace the objects made by the field initializers with the ones
            // GetProtocolBase returns; the initial instances are not filled in place.
            this.self = Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
            this.enemy = Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
            this.enemyHeros= Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            this.enemyItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.type.ToString("x") + ",";
            // A nested record is written as "{" + its own text + "},", the form ParseProtocol
            // reads back at the same position in DefaultParse.
            text = text + "{" + this.self.ToString() + "},";
            text = text + "{" + this.enemy.ToString() + "},";
            text = text + ProtocolBase.ArrayToString(this.enemyHeros) + ",";
            text = text + ProtocolBase.ArrayToString(this.enemyItems) + ",";
            return text;
        }


        /// <summary>
        /// Reads type, self, enemy, enemyHeros and enemyItems in the order DefaultToString wrote
        /// them.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseInt(ref p, ref this.type))
            {
                return false;
            }
            // self is passed as out, so the language requires ParseProtocol to assign it. self is
            // therefore replaced on return even when the call reports failure.
            if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out this.self))
            {
                return false;
            }
            if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out this.enemy))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.enemyHeros))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.enemyItems))
            {
                return false;
            }
            return true;
        }
    }
    //创建pvp战斗
    public class C2M_CreatePVPBattle : ProtocolBase
    {
        /// <summary>
        /// Carries a battle type and the opponent's identifier as a string.
        /// </summary>
        public C2M_CreatePVPBattle()
        {
            this.ID = ProtocolID.C2M_CreatePVPBattle;
        }

        public int type = 0;
        public string enemyID = string.Empty;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(this.type);
            // enemyID follows the 32-bit type, so UnpackMembers must call Get_int32 and then
            // Get_string in that order.
            packer.Pack_string(this.enemyID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.type = Unpacker.Get_int32();
            this.enemyID = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.type.ToString("x") + ",";
            // Strings are written as they are, not in hex like the numbers. For example, type 1
            // with enemyID "abc" gives "1,abc,".
            text = text + this.enemyID + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseInt(ref p, ref this.type))
            {
                return false;
            }
            // enemyID is passed by ref, so if ParseString fails it can keep its earlier value.
            // type, parsed just above, has already been updated by then.
            if (!ProtocolBase.ParseString(ref p, ref this.enemyID))
            {
                return false;
            }
            return true;
        }

    }
    //请求排名数据
    public class C2M_GetPVPRank : ProtocolBase
    {
        /// <summary>
        /// Has no fields of its own. Packing writes only the optional ID tag and the base members,
        /// and DefaultParse only reads an optional base section.
        /// </summary>
        public C2M_GetPVPRank()
        {
            this.ID = ProtocolID.C2M_GetPVPRank;
        }


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Nothing is added after the base members, so the packed body is whatever
            // base.PackMembers writes.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // With an empty base text this returns an empty string, which DefaultParse accepts at
            // once.
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            // No member of this class can fail to parse, so the result is true whether or not the
            // base section parsed.
            return true;
        }

    }
    //请求排名数据返回
    public class M2C_GetPVPRank : ProtocolBase
    {
        /// <summary>
        /// Returns ranked PVP records and a hero array, packed as two separate arrays. Nothing in
        /// this class links an entry in one array to an entry in the other.
        /// </summary>
        public M2C_GetPVPRank()
        {
            this.ID = ProtocolID.M2C_GetPVPRank;
        }
        public DB_PVP_DATA[] rankList = new DB_PVP_DATA[0];
        public DB_HERO_DATA[] heroList = new DB_HERO_DATA[0];


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // rankList is packed before heroList, and UnpackMembers and DefaultParse read them in
            // that same order.
            packer.PackArray(this.rankList);
            packer.PackArray(this.heroList);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.rankList = Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
            this.heroList = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // Each array goes through ProtocolBase.ArrayToString and gets a trailing comma, the
            // form ParseArray reads back.
            text = text + ProtocolBase.ArrayToString(this.rankList) + ",";
            text = text + ProtocolBase.ArrayToString(this.heroList) + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out this.rankList))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.heroList))
            {
                return false;
            }
            return true;
        }

    }

    //客户端排行榜数据
    public class DB_RANK_DATA : ProtocolBase
    {
        /// <summary>
        /// Byte-backed enum: LEVEL is 1 and COUNT, with no value given, becomes 2. The rankType
        /// field below is a string, not this enum.
        /// </summary>
        public enum RANK_TYPE : byte
        { 
            LEVEL = 1,
            COUNT,
        }

        public DB_RANK_DATA()
        {
            this.ID = ProtocolID.DB_RANK_DATA;
        }

        /// <summary>
        /// One leaderboard entry. The wire order differs from the declaration order, because
        /// rankType is packed before rank. When adding members, follow PackMembers, not the field
        /// list.
        /// </summary>
        public string invite_id = string.Empty;
        public string name = string.Empty;
        public byte level = 0;
        /// <summary>
        /// hero starts as a new object rather than null, because PackMembers and DefaultToString
        /// both use it directly.
        /// </summary>
        public DB_HERO_DATA hero = new DB_HERO_DATA();
        public uint rank = 0;
        public string rankType = string.Empty;
        public int value = 0;


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Wire order: invite_id, name, level, hero, rankType, rank, value. UnpackMembers,
            // DefaultToString and DefaultParse all repeat this order, and all four must change
            // together.
            base.PackMembers(ref packer);
            packer.Pack_string(this.invite_id);
            packer.Pack_string(this.name);
            packer.Pack_byte(this.level);
            // hero is nested without an ID tag, and UnpackMembers reads it back with
            // GetProtocolBase(false) between level and rankType.
            packer.PackProtocolBase(this.hero, false);
            packer.Pack_string(this.rankType);
            packer.Pack_uint32(this.rank);
            packer.Pack_int32(this.value);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.invite_id = Unpacker.Get_string();
            this.name = Unpacker.Get_string();
            this.level = Unpacker.Get_byte();
            this.hero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            this.rankType = Unpacker.Get_string();
            this.rank = Unpacker.Get_uint32();
            this.value = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.invite_id + ",";
            text = text + this.name + ",";
            // level is a byte printed in hex. For example, level 15 is written as "f,".
            text = text + this.level.ToString("x") + ",";
            text = text + "{" + this.hero.ToString() + "},";
            text = text + this.rankType + ",";
            text = text + this.rank.ToString("x") + ",";
            // A negative value prints as its 32-bit two's-complement hex. For example, -1 is
            // written as "ffffffff,", while 255 is written as "ff,".
            text = text + this.value.ToString("x") + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseString(ref p, ref this.invite_id))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref this.name))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.level))
            {
                return false;
            }
            // hero is an out argument, so it is reassigned by this call even if parsing fails,
            // unlike the ref string and byte members above it.
            if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out this.hero))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref this.rankType))
            {
                return false;
            }
            if (!ProtocolBase.ParseUInt(ref p, ref this.rank))
            {
                return false;
            }
            if (!ProtocolBase.ParseInt(ref p, ref this.value))
            {
                return false;
            }
            return true;
        }
    }
    //c2m请求排行榜数据
    public class C2M_GetRank : ProtocolBase
    {
        /// <summary>
        /// A request holding two byte selectors, rankType and timeType. M2A_GetRank, A2M_GetRank
        /// and M2C_GetRank carry the same pair and add loginID or a rank list around it.
        /// </summary>
        public C2M_GetRank()
        {
            this.ID = ProtocolID.C2M_GetRank;
        }

        public byte rankType = 0;
        public byte timeType = 0;


        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The two selectors are single bytes, so each can only take values from 0 to 255.
            packer.Pack_byte(this.rankType);
            packer.Pack_byte(this.timeType);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.rankType = Unpacker.Get_byte();
            this.timeType = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // Both bytes are printed in hex. For example, rankType 1 and timeType 10 give "1,a,".
            text = text + this.rankType.ToString("x") + ",";
            text = text + this.timeType.ToString("x") + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.rankType))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.timeType))
            {
                return false;
            }
            return true;
        }

    }
    //m2a请求排名数据
    public class M2A_GetRank : ProtocolBase
    {
        /// <summary>
        /// Carries the same two selectors as C2M_GetRank, preceded by a 64-bit loginID.
        /// </summary>
        public M2A_GetRank()
        {
            this.ID = ProtocolID.M2A_GetRank;
        }

        public long loginID = 0;
        public byte rankType = 0;
        public byte timeType = 0;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // loginID is packed first, as int64, before the two bytes. A2M_GetRank starts with the
            // same three fields in the same order.
            packer.Pack_int64(this.loginID);
            packer.Pack_byte(this.rankType);
            packer.Pack_byte(this.timeType);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.loginID = Unpacker.Get_int64();
            this.rankType = Unpacker.Get_byte();
            this.timeType= Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // loginID is a long printed in hex. For example, 4096 is written as "1000,".
            text = text + this.loginID.ToString("x") + ",";
            text = text + this.rankType.ToString("x") + ",";
            text = text + this.timeType.ToString("x") + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            // ParseLong must come first here, because DefaultToString wrote loginID before the two
            // byte selectors.
            if (!ProtocolBase.ParseLong(ref p, ref this.loginID))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.rankType))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.timeType))
            {
                return false;
            }
            return true;
        }

    }
    //a2m请求排名数据
    public class A2M_GetRank : ProtocolBase
    {
        /// <summary>
        /// Repeats loginID, rankType and timeType from M2A_GetRank and adds the resulting list of
        /// DB_RANK_DATA entries.
        /// </summary>
        public A2M_GetRank()
        {
            this.ID = ProtocolID.A2M_GetRank;
        }

        public long loginID = 0;
        public byte rankType = 0;
        public byte timeType = 0;
        public DB_RANK_DATA[] rankList = new DB_RANK_DATA[0];

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(this.loginID);  
            packer.Pack_byte(this.rankType);
            packer.Pack_byte(this.timeType);
            // rankList comes last, after the three scalar fields, and UnpackMembers reads it last
            // with GetArray_ProtocolBase<DB_RANK_DATA>.
            packer.PackArray(this.rankList);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.loginID = Unpacker.Get_int64();
            this.rankType = Unpacker.Get_byte();
            this.timeType = Unpacker.Get_byte();
            this.rankList = Unpacker.GetArray_ProtocolBase<DB_RANK_DATA>();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.loginID.ToString("x") + ",";
            text = text + this.rankType.ToString("x") + ",";
            text = text + this.timeType.ToString("x") + ",";
            // The rank list's text follows the three hex fields. For example, loginID 16, rankType
            // 1 and timeType 2 start the text as "10,1,2,".
            text = text + ProtocolBase.ArrayToString(this.rankList) + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref this.loginID))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.rankType))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.timeType))
            {
                return false;
            }
            // rankList is an out argument, so this call replaces the array even when it returns
            // false.
            if (!ProtocolBase.ParseArray<DB_RANK_DATA>(ref p, out this.rankList))
            {
                return false;
            }
            return true;
        }

    }
    //m2c排行榜数据
    public class M2C_GetRank : ProtocolBase
    {
        /// <summary>
        /// Carries the same selectors and rank list as A2M_GetRank, without the loginID field.
        /// </summary>
        public M2C_GetRank()
        {
            this.ID = ProtocolID.M2C_GetRank;
        }

        public byte rankType = 0;
        public byte timeType = 0;
        public DB_RANK_DATA[] rankList = new DB_RANK_DATA[0];

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Packed as two bytes and then the array, which is A2M_GetRank's layout without its
            // leading int64.
            packer.Pack_byte(this.rankType);
            packer.Pack_byte(this.timeType);
            packer.PackArray(this.rankList);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads back in PackMembers order: rankType, timeType, then the DB_RANK_DATA array.
            this.rankType = Unpacker.Get_byte();
            this.timeType= Unpacker.Get_byte();
            this.rankList = Unpacker.GetArray_ProtocolBase<DB_RANK_DATA>();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.rankType.ToString("x") + ",";
            text = text + this.timeType.ToString("x") + ",";
            text = text + ProtocolBase.ArrayToString(this.rankList) + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.rankType))
            {
                return false;
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.timeType))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray<DB_RANK_DATA>(ref p, out this.rankList))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Carries a battle result as an array of 16-bit order values, its only field beyond the base
    /// members.
    /// </summary>
    public class C2M_BattleResult : ProtocolBase
    {
        public C2M_BattleResult()
        {
            this.ID = ProtocolID.C2M_BattleResult;
        }

        /// <summary>
        /// Starts as an empty array, so packing or printing a fresh message has no null array to
        /// handle.
        /// </summary>
        public short[] orders=new short[0];



        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // PackArray on a short[] pairs with GetArray_int16 in UnpackMembers. Changing the
            // element type here needs the matching getter there.
            packer.PackArray(this.orders);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.orders = Unpacker.GetArray_int16();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // The array goes through ArrayToString with a trailing comma, the form that ParseArray
            // below reads back.
            text = text + ProtocolBase.ArrayToString(this.orders) + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            // The element type is inferred from orders, so this is the short[] form of ParseArray,
            // and orders is replaced through out.
            if (!ProtocolBase.ParseArray(ref p, out this.orders))
            {
                return false;
            }
            return true;
        }

    }
    //挑战失败重来
    public class C2M_BattleReborn : ProtocolBase
    {
        /// <summary>
        /// Carries a single 16-bit count, order_count.
        /// </summary>
        public C2M_BattleReborn()
        {
            this.ID = ProtocolID.C2M_BattleReborn;
        }

        public short order_count = 0;



        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Packed as int16, so order_count can only hold values from -32768 to 32767.
            packer.Pack_int16(this.order_count);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            this.order_count = Unpacker.Get_int16();
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            // A negative short prints in 16-bit two's-complement hex. For example, -1 is written
            // as "ffff," and 300 as "12c,".
            text = text + this.order_count.ToString("x") + ",";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            // ParseShort takes order_count by ref, so if parsing fails, order_count can keep the
            // value it had before.
            if (!ProtocolBase.ParseShort(ref p, ref this.order_count))
            {
                return false;
            }
            return true;
        }

    }

    /// <summary>
    /// A reply carrying a 16-bit ticket and a nested M2C_UpdatePoint message.
    /// </summary>
    public class M2C_BattleReborn : ProtocolBase
    {
        public M2C_BattleReborn()
        {
            this.ID = ProtocolID.M2C_BattleReborn;
        }


        public short ticket = 0;
        /// <summary>
        /// Unlike the other nested members in this file, points has no initializer. It stays null
        /// until UnpackMembers or DefaultParse assigns it.
        /// </summary>
        public M2C_UpdatePoint points;



        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
            {
                packer.PackU32((uint)this.ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
            return;
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int16(this.ticket);
            // points is nested without its own ID tag, so UnpackMembers reads it back with
            // GetProtocolBase(false) right after the ticket.
            packer.PackProtocolBase(this.points, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
            {
                this.ID = (TELRELIN.Network.ProtocolID)unpacker.GetU32();
            }
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // ticket must be read before points, because it comes first in PackMembers.
            this.ticket = Unpacker.Get_int16();
            this.points = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
        }

        public override string DefaultToString()
        {
            string text = base.DefaultToString();
            if (text != string.Empty)
            {
                text = "{" + text + "}" + ",";
            }
            text = text + this.ticket.ToString("x") + ",";
            // A points still null, as on a freshly constructed message that was never unpacked or
            // parsed, is printed as "{}".
            text = text + "{" + this.points + "},";
            return text;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
            {
                return true;
            }
            if (p[0] == '{')
            {
                string text = p.Substring(1);
                if (base.DefaultParse(ref text))
                {
                    int num = text.IndexOf("},");
                    if (num >= 0)
                    {
                        p = text.Substring(num + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseShort(ref p, ref this.ticket))
            {
                return false;
            }
            // points is passed as out, so after this call it holds whatever ParseProtocol
            // produced, even when the result is false.
            if (!ProtocolBase.ParseProtocol<M2C_UpdatePoint>(ref p, out this.points))
            {
                return false;
            }
            return true;
        }

    }




    
}
