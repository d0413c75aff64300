/*
 * Reads dialog rows into _DIALOGDATA_ records whose fields come from the named columns of the row
 * being loaded. Load hands GetKeyFunc to the base loader. That gives each row a key equal to its
 * id times 65536 plus its position among the adjacent rows that share that id. Range later pulls
 * back all rows of one id by that key band.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _DIALOGDATA_ : _GAMEDATA_<_DIALOGDATA_>
    {
        /// <summary>
        /// Num is 4, one past Gift_Favorite.
        /// </summary>
        public enum DialogType : byte
        {
            None = 0,
            Talk,
            Gift_Normal,
            Gift_Favorite,
            Num,
        }

        public uint uGroup = GetUInt("id");
        // standar data
        public string pTitle = GetString("title");
        public string pBackground = GetString("background");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public string pName = GetString("name");
        public string pText = GetString("text");
        public string pSound = GetString("sound");
        public string pMusic = GetString("music");
        /// <summary>
        /// Any nonzero byte reads as true, not only 1.
        /// </summary>
        public bool bQuake = (GetByte("quake") == 0) ? false : true;
        public uint uSplash = GetUInt("splash");
        public bool bNoise = (GetByte("noise") == 0) ? false : true;
        public bool bLeave = (GetByte("leave") == 0) ? false : true;

        public const int POS_LEFT = 1;
        public const int POS_RIGHT = 2;
        public const int POS_CENTER = 3;

        private static uint m_qLastKey = 0;
        protected static KeyFunc m_KeyFunc = new KeyFunc(GetKeyFunc);
        public static void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, m_KeyFunc);
        }
        public static List<_DIALOGDATA_> Range(uint id)
        {
            // Id 2 covers keys 131072 to 196607.
            return RangeData(id * 65536, id * 65536 + 65535);
        }

        /// <summary>
        /// 实际上地点物品编号已经足够作为KEY， 此时时间则无足轻重
        /// </summary>
        private static bool GetKeyFunc(out uint key)
        {
            key = GetUInt("id") * 65536;
            if (key == 0)
                return false;

            // Three adjacent rows with id 3 get 196608, 196609 and 196610. Such rows must be
            // adjacent: a different id in between moves m_qLastKey, and a later id-3 row gets
            // 196608 again.
            if ((m_qLastKey / 65536) == (key / 65536))
            {
                key = (++m_qLastKey);
            }
            else
            {
                m_qLastKey = key;
            }

            return true;
        }

    }
}
