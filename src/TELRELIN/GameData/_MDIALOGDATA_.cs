/*
 * Indexes dialog rows as they are constructed and hands them back by group. The constructor files
 * rows with an id above 20000 in the witch tables and all others in the maid tables. Each row goes
 * into its group's list, keyed by cOrder. A head row, whose id equals uGroup, also goes into
 * either a map-to-group table for vestige dialogs or a group-to-level-threshold table for the
 * rest. Load clears all six tables before calling the base Load. GetFeelingDialog, GetVesDialog
 * and GetGroupDialog read these tables: cServant 1 selects the witch tables and any other value
 * the maid tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData
{
    public class _MDIALOGDATA_ : _GAMEDATA_<_MDIALOGDATA_>
    {
        #region 枚举
        /// <summary>
        /// 对话类型
        /// </summary>
        public enum DialogType : byte
        {
            FEELING = 1,
            VESTIGES = 2
        }
        /// <summary>
        /// 发言人
        /// </summary>
        public enum Talker : byte
        {
            FENIEVI = 1,
            FERUMI = 2,
            ETIYA = 3,
            SERISU = 4,
            USER = 5
        }
        /// <summary>
        /// 触发条件
        /// </summary>
        public enum Finterm : byte
        {
            PLAYERLEVEL = 1,
            VESTIGES = 2
        }
        #endregion
        public uint uGroup = GetUInt("group");
        public byte cOrder = GetByte("order");
        public byte cPos = GetByte("pos");
        public Talker cTalker = (Talker)GetByte("talker");
        public DialogType cType = (DialogType)GetByte("type");
        public string pContent = GetString("dialog");
        public Finterm cFinType = (Finterm)GetByte("finterm");
        public uint[] uFinVal = GetUIntArray("finval");
        /// <summary>
        /// Maps a group to that group's rows, keyed by cOrder, so enumerating a group's list yields
        /// its lines in ascending order.
        /// </summary>
        protected static SortedList<uint, SortedList<uint, _MDIALOGDATA_>> MaidDialog = new SortedList<uint, SortedList<uint, _MDIALOGDATA_>>();
        /// <summary>
        /// Maps a vestige map id to the group whose dialog plays there; it is filled only by head
        /// rows of VESTIGES type.
        /// </summary>
        protected static SortedList<uint, uint> MaidVesDialog = new SortedList<uint, uint>();
        /// <summary>
        /// Maps a group to the level threshold GetFeelingDialog compares against; it holds one
        /// entry per head row that is not of VESTIGES type.
        /// </summary>
        protected static SortedList<uint, uint> MaidFeelingDialog = new SortedList<uint, uint>();
        protected static SortedList<uint, SortedList<uint, _MDIALOGDATA_>> WitchDialog = new SortedList<uint, SortedList<uint, _MDIALOGDATA_>>();
        protected static SortedList<uint, uint> WitchVesDialog = new SortedList<uint, uint>();
        protected static SortedList<uint, uint> WitchFeelingDialog = new SortedList<uint, uint>();

        public static new void Load(List<Hashtable> Data_list)
        {
            // The indexes are rebuilt, so that a reload starts fresh.
            MaidDialog.Clear(); MaidVesDialog.Clear(); MaidFeelingDialog.Clear();
            WitchDialog.Clear(); WitchVesDialog.Clear(); WitchFeelingDialog.Clear();
            // The tables are cleared before the base Load runs, so rows constructed during that
            // load land in empty tables; clearing afterwards would wipe them.
            _GAMEDATA_<_MDIALOGDATA_>.Load(Data_list);
        }
        public _MDIALOGDATA_()
            : base()
        {
            // The split is strict: id 20000 itself goes to the maid tables and 20001 to the witch
            // tables.
            if (id > 20000)
            {
                if (WitchDialog.ContainsKey(uGroup))
                {
                    // SortedList.Add throws ArgumentException if two rows of one group share a
                    // cOrder.
                    WitchDialog[uGroup].Add(cOrder, this);
                }
                else
                {
                    SortedList<uint, _MDIALOGDATA_> list = new SortedList<uint, _MDIALOGDATA_>();
                    list.Add(cOrder, this);
                    WitchDialog.Add(uGroup, list);
                }
                if (cType == DialogType.VESTIGES)
                {
                    // Only the group's head row registers maps, so trailing lines of a vestige
                    // group never add map entries themselves.
                    if (uGroup == id && cFinType == Finterm.VESTIGES)
                    {
                        for (int a = 0; a < uFinVal.Length; a++)
                        {
                            // When several groups list the same map id, the first one constructed
                            // keeps it and later ones are skipped rather than throwing.
                            if (!WitchVesDialog.ContainsKey(uFinVal[a]))
                            {
                                WitchVesDialog.Add(uFinVal[a], uGroup);
                            }
                        }
                    }
                }
                else
                {
                    // This branch takes every type other than VESTIGES, including FEELING and any
                    // unlisted value.
                    if (uGroup == id)
                    {
                        if (uFinVal.Length > 0)
                        {
                            WitchFeelingDialog.Add(uGroup, uFinVal[0]);
                        }
                        else
                        {
                            // With no finval the threshold is 0, which makes the group eligible
                            // for any cLevel of 1 or more.
                            WitchFeelingDialog.Add(uGroup, 0);
                        }
                    }
                }
            }
            else
            {
                // This mirrors the witch branch above, using the maid tables.
                if (MaidDialog.ContainsKey(uGroup))
                {
                    MaidDialog[uGroup].Add(cOrder, this);
                }
                else
                {
                    SortedList<uint, _MDIALOGDATA_> list = new SortedList<uint, _MDIALOGDATA_>();
                    list.Add(cOrder, this);
                    MaidDialog.Add(uGroup, list);
                }
                if (cType == DialogType.VESTIGES)
                {
                    if (uGroup == id && cFinType == Finterm.VESTIGES)
                    {
                        for (int a = 0; a < uFinVal.Length; a++)
                        {
                            if (!MaidVesDialog.ContainsKey(uFinVal[a]))
                            {
                                MaidVesDialog.Add(uFinVal[a], uGroup);
                            }
                        }
                    }
                }
                else
                {
                    if (uGroup == id)
                    {
                        if (uFinVal.Length > 0)
                        {
                            MaidFeelingDialog.Add(uGroup, uFinVal[0]);
                        }
                        else
                        {
                            MaidFeelingDialog.Add(uGroup, 0);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 读取魔女一段对话剧情
        /// </summary>
        /// <param name="cLevel">约会显示的等级</param>
        /// <returns></returns>
        public static SortedList<uint, _MDIALOGDATA_> GetFeelingDialog(byte cServant, byte cLevel)
        {
            // Holds the ids of the eligible groups; only one of them is picked.
            List<uint> levelRange = new List<uint>();
            //魔女
            if (cServant == 1)
            {
                SortedList<uint, _MDIALOGDATA_> dialogs = new SortedList<uint, _MDIALOGDATA_>();
                // The comparison is strict: a group with threshold 3 qualifies only when cLevel is
                // 4 or more, and cLevel 0 qualifies nothing.
                for (int i = 0; i < WitchFeelingDialog.Count; i++)
                {
                    // Groups whose threshold is below cLevel are collected into levelRange, and
                    // the random pick below ranges over this list only.
                    if (WitchFeelingDialog.ElementAt(i).Value < cLevel)
                    {
                        levelRange.Add(WitchFeelingDialog.ElementAt(i).Key);
                    }
                }
                //选取一段对话
                int random = Utility.GetRandomInt(levelRange.Count);
                // This guards against a random value at or past the count, which includes the case
                // of an empty list where the count is 0.
                if (random < levelRange.Count)
                {
                    if (WitchDialog.ContainsKey(levelRange[random]))
                    {                        
                        // The group is copied into a new list, so a caller editing the result
                        // leaves the index intact; the row objects themselves are shared.
                        for (int i = 0; i < WitchDialog[levelRange[random]].Count; i++)
                        {
                            dialogs.Add(WitchDialog[levelRange[random]].ElementAt(i).Key, WitchDialog[levelRange[random]].ElementAt(i).Value);
                        }                        
                        return dialogs;
                    }
                }
                // Returns null when no group qualified or when the chosen group has no entry in
                // WitchDialog.
                return null;
            }
                //女仆
            else
            {
                // This mirrors the witch branch, using the maid tables.
                SortedList<uint, _MDIALOGDATA_> dialogs = new SortedList<uint, _MDIALOGDATA_>();
                for (int i = 0; i < MaidFeelingDialog.Count; i++)
                {
                    if (MaidFeelingDialog.ElementAt(i).Value < cLevel)
                    {
                        levelRange.Add(MaidFeelingDialog.ElementAt(i).Key);
                    }
                }
                //选取一段对话
                int random = Utility.GetRandomInt(levelRange.Count);
                if (random < levelRange.Count)
                {
                    if (MaidDialog.ContainsKey(levelRange[random]))
                    {                        
                        for (int i = 0; i < MaidDialog[levelRange[random]].Count; i++)
                        {
                            dialogs.Add(MaidDialog[levelRange[random]].ElementAt(i).Key, MaidDialog[levelRange[random]].ElementAt(i).Value);
                        }                       
                        return dialogs;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 读取魔女一段遗迹剧情
        /// </summary>
        /// <param name="uMap">遗迹id</param>
        public static SortedList<uint, _MDIALOGDATA_> GetVesDialog(byte cServant, uint uMap)
        {
            //魔女
            if (cServant == 1)
            {
                SortedList<uint, _MDIALOGDATA_> dialogs = new SortedList<uint, _MDIALOGDATA_>();
                // Both lookups must hit: the map must resolve to a group, and that group must have
                // rows.
                if (WitchVesDialog.ContainsKey(uMap) && WitchDialog.ContainsKey(WitchVesDialog[uMap]))
                {
                    for (int i = 0; i < WitchDialog[WitchVesDialog[uMap]].Count; i++)
                    {
                        dialogs.Add(WitchDialog[WitchVesDialog[uMap]].ElementAt(i).Key, WitchDialog[WitchVesDialog[uMap]].ElementAt(i).Value);
                    }
                    // Returns a fresh copy of the group's rows ordered by cOrder, as
                    // GetFeelingDialog does.
                    return dialogs;
                }
                return null;
            }
            //女仆
            else
            {
                SortedList<uint, _MDIALOGDATA_> dialogs = new SortedList<uint, _MDIALOGDATA_>();
                if (MaidVesDialog.ContainsKey(uMap) && MaidDialog.ContainsKey(MaidVesDialog[uMap]))
                {
                    for (int i = 0; i < MaidDialog[MaidVesDialog[uMap]].Count; i++)
                    {
                        dialogs.Add(MaidDialog[MaidVesDialog[uMap]].ElementAt(i).Key, MaidDialog[MaidVesDialog[uMap]].ElementAt(i).Value);
                    }
                    return dialogs;
                }
                return null;
            }
        }
        /// <summary>
        /// 读取编号为group的整个对话列表
        /// </summary>
        /// <param name="group">编号</param>
        /// <returns></returns>
        public static SortedList<uint, _MDIALOGDATA_> GetGroupDialog(byte cServant, uint group)
        {
            SortedList<uint, _MDIALOGDATA_> dialog;
            if (cServant == 1)
            {
                // The group number is offset by 20000 here, so group 5 looks up key 20005. Rows
                // reach that key only when their uGroup field holds 20005.
                WitchDialog.TryGetValue(20000 + group, out dialog);
            }
            else
            {
                // Maid groups are offset by 10000, so group 5 looks up key 10005.
                MaidDialog.TryGetValue(10000 + group, out dialog);
            }
            // Returns the stored list itself, not a copy, so changes made by the caller alter the
            // index; returns null when the key is absent.
            return dialog;
        }
    }
}
