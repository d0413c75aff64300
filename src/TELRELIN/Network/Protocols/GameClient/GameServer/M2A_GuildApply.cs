/*
 * Carries a login id, a guild id, an invite code, a name, a picture value, a login time and a
 * level, and converts them to and from a binary buffer and a comma-separated text form. Binary
 * packing writes the base fields and then these seven in one fixed order with mixed widths:
 * 64-bit, string, 32-bit unsigned and byte. UnpackMembers reads them back in the same order, and
 * the text methods keep that order too.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class M2A_GuildApply : ProtocolBase
{
    public long login_id    = 0;
    public long lGuildID    = 0;
    public string pInviteCode = string.Empty;//邀请码
    public string pName = string.Empty;//发送者名字
    public uint uPic    = 0;//发送者头像
    public long lLoginTime = 0L;//发送者登陆时间
    public byte cLevel   = 0; //发送者等级

    public M2A_GuildApply()
    {
        ID = ProtocolID.M2A_GuildApply;
    }

    public override void DefaultPack(bool packID)
    {
        BinaryPacker packer = new BinaryPacker();

        if (packID) { packer.PackU32((uint)ID); }

        PackMembers(ref packer);

        Data = packer.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);

        packer.Pack_int64(login_id);
        packer.Pack_int64(lGuildID);
        packer.Pack_string(pInviteCode);
        packer.Pack_string(pName);
        // uPic is unsigned 32-bit and cLevel is a single byte, so the reader must use Get_uint32
        // and Get_byte at the same positions.
        packer.Pack_uint32(uPic);
        packer.Pack_int64(lLoginTime);
        packer.Pack_byte(cLevel);
        
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
        BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

        if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }

        UnpackMembers(ref Unpacker);

        // UnpackedIndex marks the byte after cLevel.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        login_id = Unpacker.Get_int64();
        lGuildID = Unpacker.Get_int64();
        pInviteCode = Unpacker.Get_string();
        pName = Unpacker.Get_string();
        uPic = Unpacker.Get_uint32();
        lLoginTime = Unpacker.Get_int64();
        cLevel = Unpacker.Get_byte();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        s = s + login_id.ToString("x") + ",";
        s = s + lGuildID.ToString("x") + ",";
        s = s + pInviteCode + ",";
        s = s + pName + ",";
        s = s + uPic.ToString("x") + ",";
        s = s + lLoginTime.ToString("x") + ",";
        // A byte in hex takes one or two digits, so level 10 is written "a,".
        s = s + cLevel.ToString("x") + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // An empty string returns true before any field is touched.
        if (p == string.Empty) { return true; }
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                int k = s.IndexOf("}" + ",");
                // k + 2 skips the "}," pair itself.
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }
        if (!ProtocolBase.ParseLong(ref p, ref login_id)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lGuildID)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pInviteCode)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pName)) { return false; }
        if (!ProtocolBase.ParseUInt(ref p, ref uPic)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lLoginTime)) { return false; }
        // A false from any step stops parsing with the earlier fields already assigned.
        if (!ProtocolBase.ParseByte(ref p, ref cLevel)) { return false; }

        return true;
    }
}
}
