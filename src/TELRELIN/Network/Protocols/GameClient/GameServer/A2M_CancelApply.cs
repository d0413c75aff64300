/*
 * Holds a login id, one guild-member record, a success flag and a message, and converts them to
 * and from a binary buffer and a comma-separated text form. PackMembers and UnpackMembers handle
 * the base fields first and then these four in one fixed order, so both lists must change
 * together. DefaultToString and DefaultParse keep that same order in text.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
public class A2M_CancelApply : ProtocolBase
{
    public long login_id;
    public M2C_DB_GUILDMEMBER_DATA Member = new M2C_DB_GUILDMEMBER_DATA();
    public bool    bIsSuccess = false;//true成功
    public string	pMsg = string.Empty;

    public A2M_CancelApply()
    {
        ID = ProtocolID.A2M_CancelApply;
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
        packer.PackProtocolBase(Member, false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        packer.Pack_boolean(bIsSuccess);
        packer.Pack_string(pMsg);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
        BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

        if (unpackID) { ID = (ProtocolID)Unpacker.GetU32(); }

        UnpackMembers(ref Unpacker);

        // UnpackedIndex records how far the reader got after the last field.
        UnpackedIndex = Unpacker.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
        base.UnpackMembers(ref Unpacker);

        login_id = Unpacker.Get_int64();
        Member = Unpacker.GetProtocolBase<M2C_DB_GUILDMEMBER_DATA>(false); //typecode = TypeCode.Object, type = M2C_DB_GUILDMEMBER_DATA
        bIsSuccess = Unpacker.Get_boolean();
        pMsg = Unpacker.Get_string();
    }

    public override string DefaultToString()
    {
        string s = base.DefaultToString();

        if (s != string.Empty) { s = "{" + s + "}" + ","; }

        // Numbers are written as lowercase hex, so login_id 255 becomes "ff,".
        s = s + login_id.ToString("x") + ",";
        s = s + "{" + Member.ToString() + "}"  + ",";
        s = s + (bIsSuccess ? "1" : "0") + ",";
        s = s + pMsg + ",";

        return s;
    }

    public override bool DefaultParse(ref string p)
    {
        // Empty input counts as success and leaves every field unchanged.
        if (p == string.Empty) { return true; }
        if (p[0] == '{')
        {
            string s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                // The base block ends at the first "},". If s reads "abc},ff," here, k is 3 and p
                // becomes "ff,".
                int k = s.IndexOf("}" + ",");
                if (k >= 0) { p = s.Substring(k + 2); }
            }
        }

        if (!ProtocolBase.ParseLong(ref p, ref login_id)) { return false; }
        // Because Member is an out argument, it is reassigned even when this call returns false.
        if (!ProtocolBase.ParseProtocol<M2C_DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
        if (!ProtocolBase.ParseBool(ref p, ref bIsSuccess)) { return false; }
        if (!ProtocolBase.ParseString(ref p, ref pMsg)) { return false; }
        return true;
    }
}
}
