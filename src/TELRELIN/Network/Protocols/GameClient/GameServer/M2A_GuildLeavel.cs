/*
 * Carries a login id, a guild id and an invite code, and converts them to and from a binary buffer
 * and a comma-separated text form. Both forms put the base fields first and then these three in
 * one fixed order. DefaultPack and DefaultUnpack add only the optional 32-bit ID ahead of the
 * fields and store Data or UnpackedIndex.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class M2A_GuildLeavel : ProtocolBase
{
   public long	    login_id        = 0;
    public long		lGuildID        = 0;
    public string   pInviteCode;//邀请码

    public M2A_GuildLeavel()
    {
        ID = ProtocolID.M2A_GuildLeavel;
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

        // UnpackMembers reads login_id, lGuildID and pInviteCode in exactly this order.
        packer.Pack_int64(login_id);
        packer.Pack_int64(lGuildID);
        packer.Pack_string(pInviteCode);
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
        lGuildID = Unpacker.Get_int64();
        pInviteCode = Unpacker.Get_string();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // With an empty base string, login_id 16 and lGuildID 1 give "10,1," so far.
        s = s + login_id.ToString("x") + ",";
        s = s + lGuildID.ToString("x") + ",";
        s = s + pInviteCode + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // Empty text returns true and leaves the fields as they are.
        if (p == string.Empty) { return true; }
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                int k = s.IndexOf("}" + ",");
                // When "}," is found, p moves past it, so the field reads start after the base
                // block.
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }

        if (!ProtocolBase.ParseLong(ref p, ref login_id)) { return false; }
        if (!ProtocolBase.ParseLong(ref p, ref lGuildID)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pInviteCode)) { return false; }
        return true;
    }
}
}
