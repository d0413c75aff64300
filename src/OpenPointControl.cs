/*
 * Fills the label from a string-table format entry and then refreshes the background; SetString
 * adds a trailing newline to the text before formatting.
 */
using UnityEngine;

public class OpenPointControl : MonoBehaviour
{
    public GameObject m_OpenPointBG;

    public ChangeBackground m_ChangeBackground;

    public UILabel m_OpenPointLabel;


    /// <summary>
    /// 开启特殊功能集合
    /// </summary>
    /// <param name="Vestiges">特殊功能ID集合</param>
    public void SetData(uint[] Vestiges)
	{
		string Show = string.Empty;

		m_OpenPointLabel.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(182).pString, Show);

        m_ChangeBackground.SetBackground();
	}

    public void SetString(string Show)
    {
        Show += "\n";
        m_OpenPointLabel.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(199).pString, Show);
        m_ChangeBackground.SetBackground();
    }
}
