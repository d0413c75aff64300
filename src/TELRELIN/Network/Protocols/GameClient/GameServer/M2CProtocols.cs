/*
 * Defines the ProtocolBase messages for award claims, bulk award collection, hero and item
 * locking, award and activity notices tied to a login id, and raid boss state. Each class sets its
 * ProtocolID in the constructor and converts itself four ways. DefaultPack and DefaultUnpack
 * handle binary form through BinaryPacker and BinaryUnpacker. DefaultToString and DefaultParse
 * handle a comma-terminated text form. In every direction the base class's members come first,
 * then the class's own fields in one fixed order. DB_RAID_BOSS_DATA holds an array of
 * DB_DAMAGE_RECORD and also derives remaining HP, expiry and time-based AP from its stored fields,
 * and looks up its point and monster data lazily.
 */
using UnityEngine;
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Award result sent back after a claim. The wire layout is uint32 award id, one byte cType,
    /// five int64 amounts, then the item array and the hero array, in exactly that order.
    /// </summary>
    public class M2C_SaveAward : ProtocolBase
    {
        public uint uAwardID; // 奖励ID
        public byte cType; // claim目标
        public long Reputation; 
        public long Money;
        public long FreePoint;
        public long AP;
        public long Exp;
        /// <summary>
        /// Both arrays start empty, so a freshly built message never holds null here. UnpackMembers
        /// and DefaultParse replace these references with new arrays rather than filling the
        /// existing ones.
        /// </summary>
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];
        public DB_HERO_DATA[] Hero = new DB_HERO_DATA[0];

        /// <summary>
        /// The id stamped here is what DefaultPack writes when packID is true. When unpackID is
        /// true, DefaultUnpack overwrites it with the value read from the stream.
        /// </summary>
        public M2C_SaveAward()
        {
            ID = ProtocolID.M2C_SaveAward;
        }

        /// <summary>
        /// Each call builds a new packer and replaces Data, so packing twice does not append. The
        /// id is a uint32 prefix only when packID is true. The receiver must pass the same flag to
        /// DefaultUnpack, or every field after it is read four bytes off.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        /// <summary>
        /// This order is the wire format. UnpackMembers, DefaultToString and DefaultParse all
        /// repeat it field for field, so a new field has to be added at the same position in all
        /// four.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uAwardID);
            packer.Pack_byte(cType);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.Pack_int64(FreePoint);
            packer.Pack_int64(AP);
            packer.Pack_int64(Exp);
            packer.PackArray(Item);
            packer.PackArray(Hero);
        }

        /// <summary>
        /// After the last field is read, UnpackedIndex holds the unpacker's position, which is the
        /// number of bytes this message took from UnpackData, including the optional id prefix.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        /// <summary>
        /// Each read uses the same width as its write: uint32, byte, five int64, then two arrays of
        /// ProtocolBase records. A mismatch in any one shifts every later field.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uAwardID = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
            Reputation = Unpacker.Get_int64();
            Money = Unpacker.Get_int64();
            FreePoint = Unpacker.Get_int64();
            AP = Unpacker.Get_int64();
            Exp = Unpacker.Get_int64();
            Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            Hero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }

        /// <summary>
        /// The base text, if it is non-empty, is wrapped as "{...},". Each field is then appended
        /// as lowercase hex followed by a comma, so the last field also ends in a comma. For
        /// example, uAwardID 255 and cType 1 begin the fields as "ff,1,".
        /// </summary>
        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += uAwardID.ToString("x") + ",";
            _stream_string_ += cType.ToString("x") + ",";
            _stream_string_ += Reputation.ToString("x") + ",";
            _stream_string_ += Money.ToString("x") + ",";
            _stream_string_ += FreePoint.ToString("x") + ",";
            _stream_string_ += AP.ToString("x") + ",";
            _stream_string_ += Exp.ToString("x") + ",";
            _stream_string_ += ArrayToString(Item) + ",";
            _stream_string_ += ArrayToString(Hero) + ",";
            return _stream_string_;
        }

        /// <summary>
        /// An empty string returns true and leaves every field unchanged. Otherwise each Parse
        /// helper receives p by ref, in the order DefaultToString wrote the fields. The first
        /// helper that fails ends the parse with false, and fields parsed before it keep their new
        /// values.
        /// </summary>
        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            // The base text after '{' is parsed first. p moves past the first "}," only when the
            // base parse succeeds and that marker is found; otherwise p is left as it was, leading
            // brace included.
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseUInt(ref p, ref uAwardID))
                return false;
            if (!ParseByte(ref p, ref cType))
                return false;
            if (!ParseLong(ref p, ref Reputation))
                return false;
            if (!ParseLong(ref p, ref Money))
                return false;
            if (!ParseLong(ref p, ref FreePoint))
                return false;
            if (!ParseLong(ref p, ref AP))
                return false;
            if (!ParseLong(ref p, ref Exp))
                return false;
            if (!ParseArray(ref p, out Item))
                return false;
            if (!ParseArray(ref p, out Hero))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Login-scoped award notice: an int64 login id followed by a uint32 award id, in binary and
    /// text alike.
    /// </summary>
    public class M2A_SaveAward : ProtocolBase
    {
        public Int64 lLoginID;
        public uint uAwardID;

        public M2A_SaveAward()
        {
            ID = ProtocolID.M2A_SaveAward;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lLoginID);
            packer.Pack_uint32(uAwardID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lLoginID = Unpacker.Get_int64();
            uAwardID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            // Int64.ToString("x") writes negative values as two's complement, so a login id of -1
            // prints as "ffffffffffffffff".
            _stream_string_ += lLoginID.ToString("x") + ",";
            _stream_string_ += uAwardID.ToString("x") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            // lLoginID is read before uAwardID, matching the order DefaultToString used.
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            if (!ParseUInt(ref p, ref uAwardID))
                return false;
            return true;
        }
    }

    // fast get claim
    public class C2M_FastGet : ProtocolBase
    {
        /// <summary>
        /// The two id lists travel as separate arrays in both forms, normal list first and activity
        /// list second. An empty list is packed as an empty array, not omitted.
        /// </summary>
        public uint[] uNormalAward = new uint[0];//日常奖励的AwardID
        public uint[] uActivityAward = new uint[0];//活动奖励AwardID

        public C2M_FastGet()
        {
            ID = ProtocolID.C2M_FastGet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // PackArray is given a uint[] here, and UnpackMembers reads it back with
            // GetArray_uint32, so the element type has to stay uint on both ends.
            packer.PackArray(uNormalAward);
            packer.PackArray(uActivityAward);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uNormalAward = Unpacker.GetArray_uint32();
            uActivityAward = Unpacker.GetArray_uint32();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += ArrayToString(uNormalAward) + ",";
            _stream_string_ += ArrayToString(uActivityAward) + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            // ParseArray assigns through out, so each list is replaced by the array it produces.
            if (!ParseArray(ref p, out uNormalAward))
                return false;
            if (!ParseArray(ref p, out uActivityAward))
                return false;
            return true;
        }
    }


    // c2m response
    public class M2C_FastGet : ProtocolBase
    {
        /// <summary>
        /// The wire order does not follow these declarations. PackMembers sends the two award-id
        /// arrays first, then the five amounts, then items and heroes, so use the Pack/Unpack
        /// methods as the reference for the layout.
        /// </summary>
        public long Reputation;
        public long Money;
        public long FreePoint;
        public long AP;
        public long Exp;
        public uint[] uNormalAward = new uint[0];//日常奖励的AwardID
        public uint[] uActivityAward = new uint[0];//活动奖励AwardID
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];
        public DB_HERO_DATA[] Hero = new DB_HERO_DATA[0];

        public M2C_FastGet()
        {
            ID = ProtocolID.M2C_FastGet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The arrays lead here, unlike M2C_SaveAward, where the scalar amounts follow the
            // award id directly. The two responses cannot share a reader.
            packer.PackArray(uNormalAward);
            packer.PackArray(uActivityAward);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.Pack_int64(FreePoint);
            packer.Pack_int64(AP);
            packer.Pack_int64(Exp);
            packer.PackArray(Item);
            packer.PackArray(Hero);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // This must mirror PackMembers exactly: two uint32 arrays, five int64 values in the
            // order Reputation, Money, FreePoint, AP, Exp, then the item and hero records.
            uNormalAward = Unpacker.GetArray_uint32();
            uActivityAward = Unpacker.GetArray_uint32();
            Reputation = Unpacker.Get_int64();
            Money = Unpacker.Get_int64();
            FreePoint = Unpacker.Get_int64();
            AP = Unpacker.Get_int64();
            Exp = Unpacker.Get_int64();
            Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            Hero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            // The text form keeps the binary order, so a change to one order needs the same change
            // in both methods.
            _stream_string_ += ArrayToString(uNormalAward) + ",";
            _stream_string_ += ArrayToString(uActivityAward) + ",";
            _stream_string_ += Reputation.ToString("x") + ",";
            _stream_string_ += Money.ToString("x") + ",";
            _stream_string_ += FreePoint.ToString("x") + ",";
            _stream_string_ += AP.ToString("x") + ",";
            _stream_string_ += Exp.ToString("x") + ",";
            _stream_string_ += ArrayToString(Item) + ",";
            _stream_string_ += ArrayToString(Hero) + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            // The fields parse in the same sequence DefaultToString emits them. Any failure
            // returns false immediately, and arrays already parsed stay assigned.
            if (!ParseArray(ref p, out uNormalAward))
                return false;
            if (!ParseArray(ref p, out uActivityAward))
                return false;
            if (!ParseLong(ref p, ref Reputation))
                return false;
            if (!ParseLong(ref p, ref Money))
                return false;
            if (!ParseLong(ref p, ref FreePoint))
                return false;
            if (!ParseLong(ref p, ref AP))
                return false;
            if (!ParseLong(ref p, ref Exp))
                return false;
            if (!ParseArray(ref p, out Item))
                return false;
            if (!ParseArray(ref p, out Hero))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Same layout as M2A_SaveAward, an int64 login id then a uint32 id. Only the ProtocolID set
    /// below differs, and with packID that id prefix is the sole byte-level difference between the
    /// two messages.
    /// </summary>
    public class M2A_DelActivitySoloAward : ProtocolBase
    {
        public Int64 lLoginID;
        public uint uID;

        public M2A_DelActivitySoloAward()
        {
            ID = ProtocolID.M2A_DelActivitySoloAward;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The login id goes first as int64, the activity id second as uint32. UnpackMembers
            // reads them back in this order.
            packer.Pack_int64(lLoginID);
            packer.Pack_uint32(uID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lLoginID = Unpacker.Get_int64();
            uID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += lLoginID.ToString("x") + ",";
            _stream_string_ += uID.ToString("x") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            if (!ParseUInt(ref p, ref uID))
                return false;
            return true;
        }
    }

    // C2M_LockHero
    public class C2M_LockHero : ProtocolBase
    {
        /// <summary>
        /// Lock toggle for a hero. UniqueID identifies the hero, and IsLock carries the requested
        /// state.
        /// </summary>
        public Int64 UniqueID;
        public Boolean IsLock;

        public C2M_LockHero()
        {
            ID = ProtocolID.C2M_LockHero;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(UniqueID);
            // The boolean is packed with its own packer call after the int64. Pack_boolean and
            // Get_boolean must stay paired on the two ends.
            packer.Pack_boolean(IsLock);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqueID = Unpacker.Get_int64();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += UniqueID.ToString("x") + ",";
            // Booleans are written as "1" or "0", not .NET's "True"/"False", so ParseBool reads
            // back this form.
            _stream_string_ += (IsLock ? "1" : "0") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            // UniqueID is parsed before IsLock, the same order in which DefaultToString wrote
            // them.
            if (!ParseLong(ref p, ref UniqueID))
                return false;
            if (!ParseBool(ref p, ref IsLock))
                return false;
            return true;
        }
    }

    // M2C_LockHero
    public class M2C_LockHero : ProtocolBase
    {
        /// <summary>
        /// Same two fields, in the same order, as C2M_LockHero, in binary and text. Only the
        /// ProtocolID differs, so a layout change has to be made in both classes.
        /// </summary>
        public Int64 UniqueID;
        public Boolean IsLock;

        public M2C_LockHero()
        {
            ID = ProtocolID.M2C_LockHero;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(UniqueID);
            // The order UniqueID then IsLock must match UnpackMembers below and the request class
            // above.
            packer.Pack_boolean(IsLock);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqueID = Unpacker.Get_int64();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += UniqueID.ToString("x") + ",";
            _stream_string_ += (IsLock ? "1" : "0") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseLong(ref p, ref UniqueID))
                return false;
            if (!ParseBool(ref p, ref IsLock))
                return false;
            return true;
        }
    }

    // C2M_LockItem
    public class C2M_LockItem : ProtocolBase
    {
        /// <summary>
        /// Item counterpart of C2M_LockHero, with an identical int64 plus boolean layout.
        /// </summary>
        public Int64 UniqueID;
        public Boolean IsLock;

        public C2M_LockItem()
        {
            ID = ProtocolID.C2M_LockItem;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(UniqueID);
            packer.Pack_boolean(IsLock);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqueID = Unpacker.Get_int64();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += UniqueID.ToString("x") + ",";
            // Same "1"/"0" encoding as the hero lock messages.
            _stream_string_ += (IsLock ? "1" : "0") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseLong(ref p, ref UniqueID))
                return false;
            if (!ParseBool(ref p, ref IsLock))
                return false;
            return true;
        }
    }

    // M2C_LockItem
    public class M2C_LockItem : ProtocolBase
    {
        /// <summary>
        /// Reply form of C2M_LockItem, with the same fields, order and encodings.
        /// </summary>
        public Int64 UniqueID;
        public Boolean IsLock;

        public M2C_LockItem()
        {
            ID = ProtocolID.M2C_LockItem;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(UniqueID);
            packer.Pack_boolean(IsLock);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            UniqueID = Unpacker.Get_int64();
            IsLock = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += UniqueID.ToString("x") + ",";
            // IsLock becomes "1" or "0" so ParseBool below can read it back.
            _stream_string_ += (IsLock ? "1" : "0") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseLong(ref p, ref UniqueID))
                return false;
            if (!ParseBool(ref p, ref IsLock))
                return false;
            return true;
        }
    }

    /// <summary>
    /// One damage entry in DB_RAID_BOSS_DATA.damage_records, unpacked there through
    /// GetArray_ProtocolBase. GetHP subtracts its damage from the boss's max_hp.
    /// </summary>
    public class DB_DAMAGE_RECORD : ProtocolBase
    {
        public string invite = string.Empty;    // 邀请码
        public Int64 damage;                    // 对boss造成的伤害

        public DB_DAMAGE_RECORD()
        {
            ID = ProtocolID.DB_DAMAGE_RECORD;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The string is packed before the int64, and UnpackMembers reads them in that order.
            packer.Pack_string(invite);
            packer.Pack_int64(damage);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            invite = Unpacker.Get_string();
            damage = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            // The invite string is appended as-is, with no hex conversion or quoting, unlike the
            // numeric fields.
            _stream_string_ += invite + ",";
            _stream_string_ += damage.ToString("x") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            // ParseString is called before ParseLong, matching the output order of
            // DefaultToString.
            if (!ParseString(ref p, ref invite))
                return false;
            if (!ParseLong(ref p, ref damage))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Raid boss state: owner, point, AP timestamp, damage log, expiry, difficulty and max HP.
    /// Remaining HP, validity and AP are computed from these fields, not stored.
    /// </summary>
    public class DB_RAID_BOSS_DATA : ProtocolBase
    {
        public string owner = string.Empty;    // 拥有者
        public string owner_name = string.Empty;//拥有者昵称
        public uint point;                      // 关卡
        /// <summary>
        /// Despite the name, this holds the DateTime tick count of the AP reference instant, not a
        /// number of AP. GetAP, AddAP and GetAPRemain read it, and AddAP writes it back.
        /// </summary>
        public Int64 ap;                        // AP恢复

        public DB_DAMAGE_RECORD[] damage_records = new DB_DAMAGE_RECORD[0]; // 伤害的记录
        /// <summary>
        /// IsValid compares this with DateTime.Ticks, so it is an absolute tick count
        /// (100-nanosecond units), not seconds.
        /// </summary>
        public Int64 expire;                    // 过期时间
        public byte level;                      // 难度
        public Int64 max_hp;                    // 最大血量

        public DB_RAID_BOSS_DATA()
        {
            ID = ProtocolID.DB_RAID_BOSS_DATA;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(owner);
            packer.Pack_string(owner_name);
            packer.Pack_uint32(point);
            packer.Pack_int64(ap);
            // The damage log sits between ap and expire on the wire, and UnpackMembers reads it at
            // the same position.
            packer.PackArray(damage_records);
            packer.Pack_int64(expire);
            packer.Pack_byte(level);
            packer.Pack_int64(max_hp);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            owner = Unpacker.Get_string();
            owner_name = Unpacker.Get_string();
            point = Unpacker.Get_uint32();
            ap = Unpacker.Get_int64();
            // Each element is read back as a DB_DAMAGE_RECORD, which in turn reads its invite
            // string and damage value.
            damage_records = Unpacker.GetArray_ProtocolBase<DB_DAMAGE_RECORD>();
            expire = Unpacker.Get_int64();
            level = Unpacker.Get_byte();
            max_hp = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += owner + ",";
            _stream_string_ += owner_name + ",";
            _stream_string_ += point.ToString("x") + ",";
            _stream_string_ += ap.ToString("x") + ",";
            // ArrayToString renders the nested records inside this record's own comma-terminated
            // text.
            _stream_string_ += ArrayToString(damage_records) + ",";
            _stream_string_ += expire.ToString("x") + ",";
            _stream_string_ += level.ToString("x") + ",";
            _stream_string_ += max_hp.ToString("x") + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseString(ref p, ref owner))
                return false;
            if (!ParseString(ref p, ref owner_name))
                return false;
            if (!ParseUInt(ref p, ref point))
                return false;
            if (!ParseLong(ref p, ref ap))
                return false;
            // damage_records is replaced through out by the array ParseArray builds.
            if (!ParseArray(ref p, out damage_records))
                return false;
            if (!ParseLong(ref p, ref expire))
                return false;
            if (!ParseByte(ref p, ref level))
                return false;
            if (!ParseLong(ref p, ref max_hp))
                return false;
            return true;
        }

        /// <summary>
        /// Remaining HP is max_hp minus the sum of all recorded damage, with no lower bound. For
        /// example, max_hp 1000 with damages 700 and 500 gives -200, and an empty log gives max_hp.
        /// </summary>
        public Int64 GetHP()
        {
            Int64 hp = max_hp;
            foreach (DB_DAMAGE_RECORD record in damage_records)
                hp -= record.damage;
            return hp;
        }

        /// <summary>
        /// Returns false once now's ticks exceed expire; equal ticks still count as valid.
        /// Otherwise it returns whether remaining HP is above zero, so a boss at exactly 0 HP is
        /// invalid.
        /// </summary>
        public bool IsValid(DateTime now)
        {
            if (now.Ticks > expire) return false;
            return (GetHP() > 0);
        }

        public const byte MAX_LEVEL = 100;

        /// <summary>
        /// Cached reference time derived from ap. It is not serialized; only ap is packed.
        /// DateTime.MinValue marks it as not yet loaded, and because new DateTime(0) equals
        /// MinValue, an ap of 0 is re-read on every call.
        /// </summary>
        protected DateTime m_APTime = DateTime.MinValue;

        /// <summary>
        /// AP caps at MAX_AP, and one point accrues per AP_INTERVAL seconds, so the cap is reached
        /// 3 × 1800 = 5400 seconds after the reference time.
        /// </summary>
        public const int MAX_AP = 3;
        public const int AP_INTERVAL = 1800;

        /// <summary>
        /// AP is the number of whole intervals elapsed since m_APTime, capped at MAX_AP. For
        /// example, 4000.7 s elapsed is truncated to 4000, and 4000 / 1800 gives 2. Any value of
        /// 5400 s or more returns 3.
        /// </summary>
        public int GetAP(DateTime now)
        {
            if (m_APTime == DateTime.MinValue)
                m_APTime = new DateTime(ap);
            double used = (now - m_APTime).TotalSeconds;
            if (used >= MAX_AP * AP_INTERVAL) return MAX_AP;
            // The cast applies to used before the division, so this is integer division on whole
            // seconds.
            return (int)used / AP_INTERVAL;
        }

        /// <summary>
        /// AP changes by moving the reference time. When AP is already capped, the reference is
        /// rebuilt as now minus (5400 + add × 1800) s; add = -1 then leaves 3600 s elapsed, which
        /// is 2 AP. Otherwise it shifts by add × 1800 s; with 4000 s elapsed and add = -1, elapsed
        /// drops to 2200 s, which is 1 AP.
        /// </summary>
        public void AddAP(DateTime now, int add)
        {
            if (m_APTime == DateTime.MinValue)
                m_APTime = new DateTime(ap);
            double used = (now - m_APTime).TotalSeconds;
            if (used >= MAX_AP * AP_INTERVAL)
                m_APTime = now.AddSeconds(-MAX_AP * AP_INTERVAL - 1.0 * add * AP_INTERVAL);
            else
                m_APTime = m_APTime.AddSeconds(-1.0 * add * AP_INTERVAL);

            // Storing the new reference in ap is what lets the change survive packing. m_APTime
            // alone is never serialized.
            ap = m_APTime.Ticks;
        }

        /// <summary>
        /// Seconds until the next AP point, or 0 when AP is capped. With 4000 s elapsed, (5400 -
        /// 4000) % 1800 = 1400. When the remainder is 0 (for example 3600 s elapsed, or none), the
        /// full 1800 is returned instead of 0.
        /// </summary>
        public int GetAPRemain(DateTime now)
        {
            if (m_APTime == DateTime.MinValue)
                m_APTime = new DateTime(ap);
            double elapsed = (now - m_APTime).TotalSeconds;
            if (elapsed >= MAX_AP * AP_INTERVAL) return 0;
            int used = (int)elapsed;
            if ((MAX_AP * AP_INTERVAL - used) % AP_INTERVAL == 0)
                return AP_INTERVAL;
            return (MAX_AP * AP_INTERVAL - used) % AP_INTERVAL;
        }

        /// <summary>
        /// Lazily loaded point definition for the point field. It is fetched on first access and
        /// cached; a null result is looked up again on the next access.
        /// </summary>
        protected _POINTDATA_ m_PointData;

        public _POINTDATA_ PointData
        {
            get
            {
                if (m_PointData == null)
                    m_PointData = _GAMEDATA_<uint, _POINTDATA_>.GetData(point);
                return m_PointData;
            }
        }

        protected _MONSTERDATA_ m_MonsterData;
        /// <summary>
        /// Monster definition of this raid's boss. It comes from the first entry of the point's
        /// Boss list and is cached once found.
        /// </summary>
        public _MONSTERDATA_ MonsterData
        {
            get
            {
                if (m_MonsterData != null)
                    return m_MonsterData;
                // Returns null, without caching, when the point definition is missing or its Boss
                // list is empty, so Boss[0] is only read when at least one entry exists.
                if ((PointData == null) || (PointData.Boss.Length <= 0))
                    return null;
                m_MonsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(PointData.Boss[0]);
                return m_MonsterData;
            }
        }
    }

    /// <summary>
    /// Carries only the owner string of a raid boss. The full boss record is not included.
    /// </summary>
    public class M2M_UpdateRaidBoss : ProtocolBase
    {
        public string owner = string.Empty;    // 拥有者

        public M2M_UpdateRaidBoss()
        {
            ID = ProtocolID.M2M_UpdateRaidBoss;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker _stream_in_ = new BinaryPacker();
            if (packID)
                _stream_in_.PackU32((uint)ID);
            PackMembers(ref _stream_in_);
            Data = _stream_in_.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The single string is the whole payload after the base members. DefaultParse reads it
            // back with ParseString, in the same position.
            packer.Pack_string(owner);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker _stream_out_ = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)_stream_out_.GetU32();
            UnpackMembers(ref _stream_out_);
            UnpackedIndex = _stream_out_.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            owner = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
			string _stream_string_ = base.DefaultToString();
            if (_stream_string_ != String.Empty)
                _stream_string_ = "{" + _stream_string_ + "},";
            _stream_string_ += owner + ",";
            return _stream_string_;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == String.Empty)
                return true;
            if (p[0] == '{')
            {
                String _stream_string_ = p.Substring(1);
                if (base.DefaultParse(ref _stream_string_))
                {
                    int _stream_index_ = _stream_string_.IndexOf("},");
                    if (_stream_index_ >= 0)
                        p = _stream_string_.Substring(_stream_index_ + 2);
                }
            }
            if (!ParseString(ref p, ref owner))
                return false;
            return true;
        }
    }
}
