/*
 * Holds one connection entry read by key: a display name, an IP and port, one byte per environment
 * column, and a URL string.
 */
namespace TELRELIN.GameData
{
    public class _CONNECTION_ : _GAMEDATA_<_CONNECTION_>
    {
        public string           pName           = GetString         ("name");
        public string           pIP             = GetString         ("ip");
        public ushort           wPort           = GetUShort         ("port");
        /// <summary>
        /// The environment columns stay raw bytes as read, so callers decide how to test them.
        /// </summary>
        public byte             cLocal          = GetByte           ("local");          //使用本機
        public byte             cFY             = GetByte           ("fy");             //遠端開發機
        public byte             cTW_TEST        = GetByte           ("tw_test");        //台灣測試機
        public byte             cTW             = GetByte           ("tw");             //台灣正式機
        public byte             cJP_TEST        = GetByte           ("jp_test");        //日本測試機
        public byte             cJP             = GetByte           ("jp");             //日本正式機
        public string           pMyCard         = GetString         ("mycard");          //mycard網址
    }
}
