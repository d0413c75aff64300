/*
 * Holds one dialog row: a name, the gift line with its voice, a gp uint array, and 36-element
 * dialog and voice string arrays.
 */
namespace TELRELIN.GameData
{
	public class _FDIALOGDATA_ : _GAMEDATA_<_FDIALOGDATA_>
	{
		public string			pName		=	GetString("name");				// 名稱
		public string			pGift		= 	GetString("gift_dialog");
		public string 			pVoice_Gift	= 	GetString("gift_voice");
		public uint[]			uGP			=	GetUIntArray("gp");
		public string[]			pDialog 	= 	GetStringToArray("text", 36);
		public string[] 		pVoice 		= 	GetStringToArray("voice", 36);
	}
}
