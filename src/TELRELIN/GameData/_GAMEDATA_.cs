// Game-data container and XML loader.
//
// XML shape: one document per table, named after the table without the underscores and the
// "DATA" suffix, lower case (_STRINGDATA_ -> "string", _CONNECTION_ -> "connection"), e.g.
//   <string>
//     <row id="1022" text="Connecting..." />
//   </string>
// The root element may have any name. Each child element of the root is one row and each of its
// attributes one column; a row holds only the columns it sets (missing columns read as "", 0 or
// the reader's default). A list column (GetUIntArray, GetIntArray, GetStringArray,
// GetByteToArray) is one attribute with the values joined by ','. A numbered column set
// (GetStringToArray, GetintToArray, GetUIntToArray) is named prefix1..prefixN, and
// GetIntToArray2("param{0}_{1}", a, b) reads param1_1..param<a>_<b>.
// Rows are keyed by their "id" column unless the table's Load gives its own key function.
namespace TELRELIN.GameData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    public static class _GAMEDATA_
    {
        /// <summary>
        /// Core and battle tables. Runs alongside LoadDataFromXML2 on another thread in the
        /// patcher, so the two lists share no table.
        /// </summary>
        public static void LoadDataFromXML1(Func<string, XmlTextReader> func)
        {
            LoadTable(func, "string", _STRINGDATA_.Load);
            LoadTable(func, "connection", _CONNECTION_.Load);
            LoadTable(func, "set", _SETDATA_.Load);
            LoadTable(func, "exp", _EXPDATA_.Load);
            LoadTable(func, "guild", _GUILDDATA_.Load);
            LoadTable(func, "price", _PRICEDATA_.Load);
            LoadTable(func, "hero", _HERODATA_.Load);
            LoadTable(func, "adventurer", _ADVENTURERDATA_.Load);
            LoadTable(func, "item", _ITEMDATA_.Load);
            LoadTable(func, "monster", _MONSTERDATA_.Load);
            LoadTable(func, "magic", _MAGICDATA_.Load);
            LoadTable(func, "peculiarity", _PECULIARITYDATA_.Load);
            LoadTable(func, "binding", _BINDINGDATA_.Load);
            LoadTable(func, "point", _POINTDATA_.Load);
            LoadTable(func, "effect", _EFFECTDATA_.Load);
            LoadTable(func, "merge", _MERGEDATA_.Load);
            LoadTable(func, "rankup", _RANKUPDATA_.Load);
            LoadTable(func, "worldboss", _WORLDBOSSDATA_.Load);
            LoadTable(func, "iab", _IABDATA_.Load);
        }

        /// <summary>
        /// Story, dialogue and event tables.
        /// </summary>
        public static void LoadDataFromXML2(Func<string, XmlTextReader> func)
        {
            LoadTable(func, "dialog", _DIALOGDATA_.Load);
            LoadTable(func, "mdialog", _MDIALOGDATA_.Load);
            LoadTable(func, "sdialog", _SDIALOGDATA_.Load);
            LoadTable(func, "fdialog", _FDIALOGDATA_.Load);
            LoadTable(func, "story", _STORYDATA_.Load);
            LoadTable(func, "tutorial", _TUTORIALDATA_.Load);
            LoadTable(func, "night", _NIGHTDATA_.Load);
            LoadTable(func, "book", _BOOKDATA_.Load);
            LoadTable(func, "relationship", _RELATIONSHIPDATA_.Load);
            LoadTable(func, "award", _AWARDDATA_.Load);
            LoadTable(func, "loginsign", _LOGINSIGNDATA_.Load);
            LoadTable(func, "market", _MARKETDATA_.Load);
            LoadTable(func, "explore", _EXPLOREDATA_.Load);
            LoadTable(func, "drawcard", _DRAWCARDDATA_.Load);
        }

        /// <summary>
        /// A table whose name gets no reader keeps what it had.
        /// </summary>
        static void LoadTable(Func<string, XmlTextReader> func, string name, Action<List<Hashtable>> load)
        {
            XmlTextReader reader = func(name);
            if (reader == null)
                return;
            List<Hashtable> rows = new List<Hashtable>();
            using (reader)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Depth != 1)
                        continue;
                    Hashtable row = new Hashtable();
                    while (reader.MoveToNextAttribute())
                        row[reader.Name] = reader.Value;
                    rows.Add(row);
                }
            }
            load(rows);
        }
    }

    public class _GAMEDATA_<T> : _GAMEDATA_<uint, T> where T : _GAMEDATA_<uint, T>, new()
    {
    }

    public class _GAMEDATA_<K, V> where V : _GAMEDATA_<K, V>, new()
    {
        public delegate bool KeyFunc(out K key);

        protected static SortedList<K, V> m_datas = new SortedList<K, V>();
        /// <summary>
        /// The row being read; the column readers below read it.
        /// </summary>
        protected static Hashtable m_Table;
        static K m_LoadingId;

        public K id;
        public bool m_Valid = true;
        public bool Valid { get { return m_Valid; } }

        public _GAMEDATA_()
        {
            // Runs after the row class's field initialisers and before its constructor body.
            id = m_LoadingId;
        }

        public static V GetData(K key)
        {
            V data;
            m_datas.TryGetValue(key, out data);
            return data;
        }

        public static V GetByIndex(int index)
        {
            return (index >= 0 && index < m_datas.Count) ? m_datas.Values[index] : null;
        }

        public static int GetMaxCount()
        {
            return m_datas.Count;
        }

        public static List<V> RangeData(K lower, K upper)
        {
            return BinarySearchList.RangeValue(m_datas, lower, upper);
        }

        public static void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, IdKeyFunc);
        }

        /// <summary>
        /// Builds one row object per row the key function accepts. The old rows are marked
        /// invalid. A row's id is its "id" column when it has one, otherwise its key.
        /// </summary>
        public static void Load(List<Hashtable> Data_list, KeyFunc func)
        {
            if (Data_list == null)
                return;
            foreach (V old in m_datas.Values)
                old.m_Valid = false;
            m_datas = new SortedList<K, V>();
            foreach (Hashtable table in Data_list)
            {
                m_Table = table;
                K key;
                if (!func(out key))
                    continue;
                m_LoadingId = table.Contains("id") ? ToValue<K>(table["id"]) : key;
                m_datas.Add(key, new V());
            }
            m_Table = null;
        }

        static bool IdKeyFunc(out K key)
        {
            key = default(K);
            if (m_Table == null || !m_Table.Contains("id"))
                return false;
            key = ToValue<K>(m_Table["id"]);
            return true;
        }

        static X ToValue<X>(object value)
        {
            return (X)System.Convert.ChangeType(value, typeof(X), CultureInfo.InvariantCulture);
        }

        static X ReadValue<X>(string name, X def)
        {
            string text = GetString(name);
            return text.Length == 0 ? def : ToValue<X>(text);
        }

        static X[] ReadArray<X>(string name)
        {
            return GetString(name).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => ToValue<X>(s.Trim())).ToArray();
        }

        protected static string GetString(string name)
        {
            object value = (m_Table != null) ? m_Table[name] : null;
            return (value == null) ? string.Empty : value.ToString();
        }

        protected static uint GetUInt(string name, uint def = 0) { return ReadValue(name, def); }
        protected static int GetInt(string name, int def = 0) { return ReadValue(name, def); }
        protected static long GetLong(string name, long def = 0) { return ReadValue(name, def); }
        protected static float GetFloat(string name, float def = 0) { return ReadValue(name, def); }
        protected static byte GetByte(string name, byte def = 0) { return ReadValue(name, def); }
        protected static ushort GetUShort(string name, ushort def = 0) { return ReadValue(name, def); }

        protected static uint[] GetUIntArray(string name) { return ReadArray<uint>(name); }
        protected static int[] GetIntArray(string name) { return ReadArray<int>(name); }
        protected static byte[] GetByteToArray(string name) { return ReadArray<byte>(name); }
        protected static string[] GetStringArray(string name) { return ReadArray<string>(name); }

        protected static string[] GetStringToArray(string prefix, int count)
        {
            string[] values = new string[count];
            for (int i = 0; i < count; i++)
                values[i] = GetString(prefix + (i + 1));
            return values;
        }

        protected static int[] GetintToArray(string prefix, int count)
        {
            int[] values = new int[count];
            for (int i = 0; i < count; i++)
                values[i] = GetInt(prefix + (i + 1));
            return values;
        }

        protected static uint[] GetUIntToArray(string prefix, int count)
        {
            uint[] values = new uint[count];
            for (int i = 0; i < count; i++)
                values[i] = GetUInt(prefix + (i + 1));
            return values;
        }

        protected static int[,] GetIntToArray2(string format, int count1, int count2)
        {
            int[,] values = new int[count1, count2];
            for (int i = 0; i < count1; i++)
                for (int j = 0; j < count2; j++)
                    values[i, j] = GetInt(string.Format(format, i + 1, j + 1));
            return values;
        }
    }
}
