/*
 * Describes one in-app purchase product, keyed by its sku string rather than a number, with icon,
 * store type, name, price and the paid and free points it grants.
 */
using System.Collections.Generic;
using System.Collections;

namespace TELRELIN.GameData
{
    public class _IABDATA_ : _GAMEDATA_<string, _IABDATA_>
    {
        public enum Type
        {
            GooglePlay = 1,
            MyCard = 2,
            AppStore = 3,
        }

        public string pSku  = GetString("sku");
        public int    nIcon = GetInt("icon");
        /// <summary>
        /// Casting the byte accepts any value, so a type outside 1 to 3 becomes an unnamed Type
        /// value.
        /// </summary>
        public Type   type  = (Type)GetByte("type");
        public string pName = GetString("name");
        public int    nPrice= GetInt("price");
        public int    nPoint= GetInt("point");
        public int    nFreePoint = GetInt("free_point");

        public static void Load(List<Hashtable> Data_list) { Load(Data_list, _KeyFunc); }
        static bool _KeyFunc(out string key)
        {
            // An empty sku makes this return false, marking the row as having no key.
            return ((key = GetString("sku")) != string.Empty);
        }
    }
}
