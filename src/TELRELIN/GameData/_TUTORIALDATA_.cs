/*
 * Loads tutorial steps so that all steps sharing an id fall in one block of 65536 keys. The static
 * constructor installs a key function that maps id to id*65536 and numbers consecutive rows with
 * the same id upward from there. Range(id) then returns that whole block.
 */
using System.Collections.Generic;
using System.Collections;
using System;

namespace TELRELIN.GameData
{
    public class _TUTORIALDATA_ : _GAMEDATA_<_TUTORIALDATA_>
    {
        public enum Type
        {
            SUMMARY = 1,        //	出現所有的 Tutorial 資訊
            DIALOG = 2,         //	出現 Dialog 新手教學
            DELAY = 3,       //	Delay 等待時間
            RANDOM_CLICK = 4,   //	任意點選某選項
            ASSIGN_CLICK = 5,   //	指定點選某選項
            ASSIGN_DRAG = 6     //	指定拖曳動作
        };
        
        public string                   pName               = GetString("name");
        public string[]                 pPreMsg             = GetStringArray("pre_msg");
        public string                   pPostMsg            = GetString("post_msg");
        public Type                     cType               = (Type)GetByte("type");
        public string[]                 pParams             = GetStringToArray("param", 3);

        static uint m_qLastKey = 0;
        static public HashSet<string> g_Names = new HashSet<string>();

        protected static new KeyFunc m_KeyFunc;
        public static new void Load(List<Hashtable> Data_list)
        {
            g_Names.Clear();
            Load(Data_list, m_KeyFunc);
        }
        /// <summary>
        /// Example: rows with ids 2, 2, 2, 3 get keys 131072, 131073, 131074 and 196608, and
        /// Range(2) spans 131072 to 196607.
        /// </summary>
        public static List<_TUTORIALDATA_> Range(uint id)
        {
            return RangeData(id * 65536, id * 65536 + 65535);
        }
        static _TUTORIALDATA_()
        {
            m_KeyFunc = (out uint key) =>
            {
                // The product is uint, so ids of 65536 or more wrap; id 65536 gives 0 and the row
                // is rejected.
                key = GetUInt("id") * 65536;
                if (key == 0) return false;

                // Only an unbroken run of equal ids counts up. An id that comes back after a
                // different id restarts at id*65536, and m_qLastKey keeps its value across Load
                // calls.
                if (m_qLastKey / 65536 == key / 65536)
                {
                    key = m_qLastKey = m_qLastKey + 1;
                }
                else
                {
                    m_qLastKey = key;
                }
                return true;
            };
        }
    }
}
