/*
 * Carries one guild id on top of the base fields and converts it to and from a binary buffer and a
 * text form. The binary layout is an optional 32-bit ID, then the base fields, then the id as a
 * 64-bit value.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class C2M_GuildLeavel : ProtocolBase
{
    public long		lGuildID;

    public C2M_GuildLeavel()
    {
        ID = ProtocolID.C2M_GuildLeavel;
    }

    public override void DefaultPack(bool packID)
    {
        BinaryPacker packer = new BinaryPacker();

        // Without packID the buffer starts directly with the base fields, so the reader must skip
        // the ID too.
        if (packID) { packer.PackU32((uint)ID); }

        PackMembers(ref packer);

        Data = packer.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);

        packer.Pack_int64(lGuildID);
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

        lGuildID = Unpacker.Get_int64();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // The id is written in lowercase hex, so 255 becomes "ff,".
        s = s + lGuildID.ToString("x") + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // An empty string parses as success with lGuildID unchanged.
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

        if (!ProtocolBase.ParseLong(ref p, ref lGuildID)) { return false; }
        return true;
    }
}
}
