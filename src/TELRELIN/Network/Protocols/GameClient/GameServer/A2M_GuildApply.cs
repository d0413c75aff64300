/*
 * Holds a login id, a guild record, a guild-member record, a success flag and a message, and
 * converts them to and from a binary buffer and a comma-separated text form. The packer and
 * unpacker methods write and read the base fields first and then these five in one fixed order.
 * The text methods keep that same order, so a field added to one method must be added to its
 * mirror at the same position.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class A2M_GuildApply : ProtocolBase
{
    public long login_id;
    public M2C_DB_GUILD_DATA Guild = new M2C_DB_GUILD_DATA();
    public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
    public bool    bIsSuccess = false;//true成功
    public string	pMsg = string.Empty;

    public A2M_GuildApply()
    {
        ID = ProtocolID.A2M_GuildApply;
    }

    public override void DefaultPack(bool packID)
    {
        BinaryPacker packer = new BinaryPacker();

        // The optional 32-bit ID goes ahead of every field, so the reading side must pass a
        // matching unpackID.
        if (packID) { packer.PackU32((uint)ID); }

        PackMembers(ref packer);

        Data = packer.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);

        packer.Pack_int64(login_id);
        // Guild and Member are nested with the same false flag that UnpackMembers passes back to
        // GetProtocolBase.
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

        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        login_id = Unpacker.Get_int64();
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
        s = s + "{" + Guild.ToString() + "}"  + ",";
        s = s + "{" + Member.ToString() + "}"  + ",";
        s = s + (bIsSuccess ? "1" : "0") + ",";
        s = s + pMsg + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // Empty input returns true without touching any field.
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

        if (!ProtocolBase.ParseLong(ref p, ref login_id)) { return false; }
        // The out argument means Guild is reassigned even if this call returns false, and Member
        // is then left as it was.
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILD_DATA>(ref p, out Guild)) { return false; }
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
        if (!ProtocolBase.ParseBool(ref p, ref bIsSuccess)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pMsg)) { return false; }
        return true;
    }
}
}
