/*
 * Carries a guild record, a guild-member record, a success flag and a message, and converts them
 * to and from a binary buffer and a comma-separated text form. Both records are nested through
 * PackProtocolBase on the way out and GetProtocolBase on the way in, with the same false flag.
 * Every method handles the base fields first and then these four in one fixed order.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class M2C_GuildApply : ProtocolBase
{
    public M2C_DB_GUILD_DATA Guild = new M2C_DB_GUILD_DATA();
    public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
    public bool    bIsSuccess = false;//true成功
    public string	pMsg = string.Empty;

    public M2C_GuildApply()
    {
        ID = ProtocolID.M2C_GuildApply;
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

        packer.PackProtocolBase(Guild, false); //typecode = TypeCode.Object, type = M2C_DB_GUILD_DATA
        // Guild is packed before Member, and UnpackMembers reads them in that order.
        packer.PackProtocolBase(Member, false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        packer.Pack_boolean(bIsSuccess);
        packer.Pack_string(pMsg);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
        BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

        if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }

        UnpackMembers(ref Unpacker);

        // UnpackedIndex is left at the reader position after pMsg.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        Guild = Unpacker.GetProtocolBase<M2C_DB_GUILD_DATA>(false); //typecode = TypeCode.Object, type = M2C_DB_GUILD_DATA
        Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>(false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        bIsSuccess = Unpacker.Get_boolean();
        pMsg = Unpacker.Get_string();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // Each record's text is placed between braces so it forms one block ahead of the next
        // comma.
        s = s + "{" + Guild.ToString() + "}"  + ",";
        s = s + "{" + Member.ToString() + "}"  + ",";
        s = s + (bIsSuccess ? "1" : "0") + ",";
        s = s + pMsg + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // Empty input returns true with no field changed.
        if (p == string.Empty) { return true; }
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                int k = s.IndexOf("}" + ",");
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }

        // Guild and Member are out arguments, so each is reassigned by its call even when that
        // call fails.
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out Guild)) { return false; }
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
        if (!ProtocolBase.ParseBool(ref p, ref bIsSuccess)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pMsg)) { return false; }
        return true;
    }
}
}
