/*
 * Looks up m_uStringID in the string table and writes it into m_Label, leaving the label unchanged
 * when no entry exists.
 */
using UnityEngine;

public class SetLabel : MonoBehaviour {
    public uint m_uStringID = 9999;
    public UILabel m_Label;


	void aWake () 
    {
        TELRELIN.GameData._STRINGDATA_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(m_uStringID);

		if(data == null)
		{
			return;
		}
	
        m_Label.text = data.pString;
	}

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
