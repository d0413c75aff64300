/*
 * Loads story rows and, as each record is built, files it into one of four static lists by story
 * type, splitting main stories into two lists by id. Load clears those lists and then runs the
 * base loader. The getters hand out the lists themselves, so callers see the live collections and
 * any change they make is shared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _STORYDATA_ : _GAMEDATA_<_STORYDATA_>
    {
        public string pName = GetString("name");
        public string pTitle = GetString("title");
        public StoryType cType = (StoryType)GetByte("type");
        public uint uDialog = GetUInt("dialog");

        /// <summary>
        /// The four finishing slots, 1 to 4, each pair a type, a uint array of terms and a value
        /// read from matching numbered columns.
        /// </summary>
        public Fintype cFintype1 = (Fintype)GetByte("fintype1");
        public uint[] uFinterm1 = GetUIntArray("finterm1");
        public int nFinval1 = GetInt("finval1");

        public Fintype cFintype2 = (Fintype)GetByte("fintype2");
        public uint[] uFinterm2 = GetUIntArray("finterm2");
        public int nFinval2 = GetInt("finval2");
        
        public Fintype cFintype3 = (Fintype)GetByte("fintype3");
        public uint[] uFinterm3 = GetUIntArray("finterm3");
        public int nFinval3 = GetInt("finval3");
        
        public Fintype cFintype4 = (Fintype)GetByte("fintype4");
        public uint[] uFinterm4 = GetUIntArray("finterm4");
        public int nFinval4 = GetInt("finval4");
        
        public uint uCrystal = GetUInt("crystal");
        public uint uReputation = GetUInt("reputation");
        public uint uPoint = GetUInt("point");


        public _STORYDATA_()
        {
            switch (cType)
            {
                case StoryType.MAIN_STORY:
                    // Ids above 5000 go to the witch list; id 5000 itself counts as maid.
                    if (id > 5000)
                        WitchMainStory.Add(id, this);
                    else
                        MaidMainStory.Add(id, this);
                    break;
                case StoryType.ADVENTURER_STORY:
                    AdventurerStory.Add(id, this);
                    break;
                case StoryType.CONNECT_STORY:
                    ConnectStory.Add(id, this);
                    break;
                // Other types are still loaded but land in no list, so none of the getters return
                // them.
                default:
                    break;
            }
        }
        /// <summary>
        /// Load clears these lists first, so loading the table a second time does not add the same
        /// ids again.
        /// </summary>
        protected static SortedList<uint, _STORYDATA_> MaidMainStory = new SortedList<uint, _STORYDATA_>();
        protected static SortedList<uint, _STORYDATA_> WitchMainStory = new SortedList<uint, _STORYDATA_>();
        protected static SortedList<uint, _STORYDATA_> AdventurerStory = new SortedList<uint, _STORYDATA_>();
        protected static SortedList<uint, _STORYDATA_> ConnectStory = new SortedList<uint, _STORYDATA_>();

        /// <summary>
        /// Calling the base Load directly skips these clears, and a repeated id then throws in
        /// SortedList.Add.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            // The story lists are rebuilt, so that a reload starts fresh.
            MaidMainStory.Clear(); WitchMainStory.Clear(); AdventurerStory.Clear(); ConnectStory.Clear();
            _GAMEDATA_<_STORYDATA_>.Load(Data_list);
        }
        public static SortedList<uint, _STORYDATA_> GetMainStory(byte cServant)
        {
            // Only 1 selects the witch list; every other value, including 0, gives the maid list.
            return cServant == 1 ? WitchMainStory : MaidMainStory;
        }
        public static SortedList<uint, _STORYDATA_> GetAdventurerStory()
        {
            return AdventurerStory;
        }
        public static SortedList<uint, _STORYDATA_> GetConnectStory()
        {
            return ConnectStory;
        }
    }
}
