/*
 * Holds a login id, two further 64-bit counts, a guild record, a guild-member record, a success
 * flag and a message, and converts them to and from a binary buffer and a comma-separated text
 * form. PackMembers and UnpackMembers write and read the base fields and then these seven in one
 * fixed order. DefaultToString and DefaultParse keep the same order as comma-ended text tokens.
 * DefaultPack and DefaultUnpack only add the optional ID before the fields and keep the result in
 * Data or UnpackedIndex.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class A2M_GuildContribution : ProtocolBase
{
    public long		login_id;
    public long     lDecCrystal;
    public long     lDecPoint;
    public M2C_DB_GUILD_DATA Guild = new M2C_DB_GUILD_DATA();
    public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
    public bool    bIsSuccess = false;//true成功
    public string	pMsg = string.Empty;

    public A2M_GuildContribution()
    {
        ID = ProtocolID.A2M_GuildContribution;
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
        // lDecCrystal and lDecPoint are signed, and any value in the long range is packed as-is
        // with no check here.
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

        // UnpackedIndex holds the reader position after pMsg.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        login_id = Unpacker.Get_int64();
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

        s = s + login_id.ToString("x") + ",";
        // Hex formatting of a negative long gives its two's-complement digits, so -1 becomes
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
        if (p == string.Empty) { return true; }
        // A leading brace marks the base block written by DefaultToString; without it, parsing
        // starts at login_id.
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                // If s reads "ab},5," after the base parse, k is 2 and p becomes "5,".
                int k = s.IndexOf("}" + ",");
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }

        // Fields are read in written order, and the first failure returns false with the earlier
        // fields already overwritten.
        if (!ProtocolBase.ParseLong(ref p, ref login_id)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lDecCrystal)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lDecPoint)) { return false; }
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out Guild)) { return false; }
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
        if (!ProtocolBase.ParseBool(ref p, ref bIsSuccess)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pMsg)) { return false; }
        return true;
    }
}
}
