/*
 * Holds text entries by id and keeps one of them as the character set checked by IsFilterWord.
 */
namespace TELRELIN.GameData
{
	using System.Collections;
	using System.Collections.Generic;

    public	class		_STRINGDATA_		:	_GAMEDATA_<_STRINGDATA_>
    {
		public	string			pString			=	GetString		("text");

        protected static string FilterWord = string.Empty;

        public static void Load(List<Hashtable> Data_list)
        {
            // The base load must run first so that entry 3001 exists; its text becomes the filter
            // set.
            _GAMEDATA_<_STRINGDATA_>.Load(Data_list);
            FilterWord = GetData(3001).pString;
        }

        public static bool IsFilterWord(string pInput)
        {
            char[] FilterWordArray = new char[pInput.Length];
            char[] FilterInput = new char[FilterWord.Length];
            FilterWordArray = pInput.ToCharArray();
            FilterInput = FilterWord.ToCharArray();

            // Matching is per character, not per word: true if any input character appears
            // anywhere in the filter text or lies from U+A000 up to but not including U+F000;
            // empty input returns false.
            foreach (char pCharInput in FilterWordArray)
            {
                foreach (char pCharFilter in FilterInput)
                {
                    if (pCharInput == pCharFilter)
                        return true;
                }

                if (0xA000 <= pCharInput && pCharInput < 0xF000)
                    return true;
            }
            return false;
        }
	}
}
