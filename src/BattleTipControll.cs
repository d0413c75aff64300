/*
 * Writes a map name and a point name into two labels; SetName is the only member with a body.
 */
using UnityEngine;

public class BattleTipControll : MonoBehaviour
{
	public UILabel m_MapName;

	public UILabel m_PointName;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetName(string MapName, string PointName)
	{
		m_MapName.text = MapName;
		m_PointName.text = PointName;
	}
}
