/*
 * Carries two 64-bit counts, a guild record, a guild-member record, a success flag and a message,
 * and converts them to and from a binary buffer and a comma-separated text form. Every direction
 * handles the base fields first and then these six in one fixed order, so PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse must change together. DefaultPack only adds the
 * optional 32-bit ID and stores the buffer in Data.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class M2C_GuildContribution : ProtocolBase
{
    public long     lDecCrystal;
    public long     lDecPoint;
    public M2C_DB_GUILD_DATA Guild = new M2C_DB_GUILD_DATA();
    public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
    public bool    bIsSuccess = false;//true成功
    public string	pMsg = string.Empty;

    public M2C_GuildContribution()
    {
        ID = ProtocolID.M2C_GuildContribution;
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

        // Both counts are signed 64-bit values and are written without any range check.
        packer.Pack_int64(lDecCrystal);
        packer.Pack_int64(lDecPoint);
        packer.PackProtocolBase(Guild, false); //typecode = TypeCode.Object, type = M2C_DB_GUILD_DATA
        packer.PackProtocolBase(Member, false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        packer.Pack_boolean(bIsSuccess);
        packer.Pack_string(pMsg);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
        BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

        if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }

        UnpackMembers(ref Unpacker);

        // UnpackedIndex records how far the reader got after pMsg.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        lDecCrystal = Unpacker.Get_int64();
        lDecPoint = Unpacker.Get_int64();
        Guild = Unpacker.GetProtocolBase<M2C_DB_GUILD_DATA>(false); //typecode = TypeCode.Object, type = M2C_DB_GUILD_DATA
        Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>(false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        bIsSuccess = Unpacker.Get_boolean();
        pMsg = Unpacker.Get_string();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // Hex of a negative long shows its two's-complement digits, so -1 is written
        // "ffffffffffffffff,".
        s = s + lDecCrystal.ToString("x") + ",";
        s = s + lDecPoint.ToString("x") + ",";
        s = s + "{" + Guild.ToString() + "}"  + ",";
        s = s + "{" + Member.ToString() + "}"  + ",";
        s = s + (bIsSuccess ? "1" : "0") + ",";
        s = s + pMsg + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // Empty input returns true and keeps every field.
        if (p == string.Empty) { return true; }
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                int k = s.IndexOf("}" + ",");
                // If s reads "b},0,a," after the base parse, k is 1 and p becomes "0,a,".
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }

        if (!ProtocolBase.ParseLong(ref p, ref lDecCrystal)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lDecPoint)) { return false; }
        // A failed step returns false with the earlier fields already set, and an out argument
        // such as Guild is reassigned even then.
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out Guild)) { return false; }
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
        if (!ProtocolBase.ParseBool(ref p, ref bIsSuccess)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pMsg)) { return false; }
        return true;
    }
}
}
