/*
 * Carries one guild id on top of the base fields. It packs the id after an optional 32-bit message
 * ID into Data and reads it back with UnpackMembers, and it also writes and parses the id as one
 * comma-ended hex token.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class C2M_GuildApply : ProtocolBase
{
    public long		lGuildID;

    public C2M_GuildApply()
    {
        ID = ProtocolID.C2M_GuildApply;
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

        // UnpackMembers must read exactly this one 64-bit value after the base fields to stay in
        // step.
        packer.Pack_int64(lGuildID);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
        BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

        if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }

        UnpackMembers(ref Unpacker);

        // UnpackedIndex ends up just past the guild id.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        lGuildID = Unpacker.Get_int64();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // The id is written in hex, so lGuildID 26 is written "1a,".
        s = s + lGuildID.ToString("x") + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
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

        // ParseLong takes its token from p, and a false result is passed straight back.
        if (!ProtocolBase.ParseLong(ref p, ref lGuildID)) { return false; }
        return true;
    }
}
}
