/*
 * Loads dialog lines and files each one under a 64-bit key, with its group in the upper 32 bits
 * and its id in the lower. This lets GetDialog return every line of one group with a single range
 * search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _SDIALOGDATA_ : _GAMEDATA_<_SDIALOGDATA_>
    {
        public uint uGroup = GetUInt("group");
        public uint uOrder = GetUInt("order");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public byte cShy = GetByte("shy");
        public byte cTpos = GetByte("tpos");
        public byte cHorizontal = GetByte("horizontal");
        public string pCaller = GetString("caller");
        public string pContent = GetString("content");

        public _SDIALOGDATA_()
        {
            // A repeated group and id pair throws; Load clears the collection first.
            DialogCollection.Add((((ulong)uGroup) << 32) + id, this);
        }
        protected static SortedList<ulong, _SDIALOGDATA_> DialogCollection = new SortedList<ulong, _SDIALOGDATA_>();

        /// <summary>
        /// new hides the base Load, so the clear runs only when Load is called through this type.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            // The collection is rebuilt, so that a reload starts fresh.
            DialogCollection.Clear();
            _GAMEDATA_<_SDIALOGDATA_>.Load(Data_list);
        }
        public static List<_SDIALOGDATA_> GetDialog(uint uDialogID)
        {
            // Group 3 covers keys 12884901888 to 17179869183, ordered by id; uOrder plays no part
            // in the key.
            return BinarySearchList.RangeValue(DialogCollection, ((ulong)uDialogID << 32), (((ulong)uDialogID + 1) << 32) - 1);
        }
    }
}
