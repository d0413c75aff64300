/*
 * Loads night-event rows keyed like the other id tables, and also indexes rows by group so
 * RangeGroup can return one group's rows. Load resets the key counter and the group index before
 * the base loader builds records, so a reload starts fresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _NIGHTDATA_ : _GAMEDATA_<_NIGHTDATA_>
    {
        public byte uGroup = GetByte("group");
        public int nFeelingLower = GetInt("feeling_lower", -1);
        public int nFeelingUpper = GetInt("feeling_upper", -1);
        public int nFeelingAdd = GetInt("feeling_add");
        public string pModel = GetString("model");
        public string pClip = GetString("clip");
        public string pName = GetString("name");
        public string pText = GetString("text");

        public _NIGHTDATA_()
        {
            // m_qLastKey equals id * 65536 only while the last row keyed by GetKeyFunc was the
            // first of its run with that id, so only that row is indexed. Group 0 is never
            // indexed.
            if (uGroup > 0 && m_qLastKey == id * 65536)
            {
                // Group 2 with id 5 gives key 131077; a second row with the same pair throws in
                // SortedList.Add.
                g_NightGroup.Add(uGroup * 65536u + id, this);
            }
        }

        private static uint m_qLastKey = 0;
        protected static KeyFunc m_KeyFunc = new KeyFunc(GetKeyFunc);
        protected static SortedList<uint, _NIGHTDATA_> g_NightGroup = new SortedList<uint, _NIGHTDATA_>();

        public static void Load(List<Hashtable> Data_list)
        {
            m_qLastKey = 0;
            g_NightGroup.Clear();
            Load(Data_list, m_KeyFunc);
        }
        public static List<_NIGHTDATA_> Range(uint id)
        {
            return RangeData(id * 65536, id * 65536 + 65535);
        }
        public static List<_NIGHTDATA_> RangeGroup(byte group)
        {
            // Group 2 covers keys 131072 to 196607.
            return BinarySearchList.RangeValue(g_NightGroup, group * 65536u, group * 65536u + 65535u);
        }
        private static bool GetKeyFunc(out uint key)
        {
            key = GetUInt("id") * 65536;
            if (key == 0)
                return false;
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
