/*
 * Shows a single help tip, with its title from string number m_Number and its body from m_Number +
 * 1. SetData must run before Open, because Init reads the strings. Open slides the panel in from
 * 700 units to the right over 0.1 seconds and releases the shared lock only when the slide ends.
 * Back slides it out the same way, loads the next window and destroys this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using GameData = TELRELIN.GameData;

public class SystemHelpTipControl : BaseWnd
{
	public GameObject m_GO;
	public UILabel m_Title;
	public UILabel m_Info;
	
	private uint m_Number;
	
	static string m_Path = "THSGUIEx/SetWnd/SystemHelpTip";

	public static SystemHelpTipControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		SystemHelpTipControl script = obj.GetComponent<SystemHelpTipControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<SystemHelpTipControl>();
		script.m_Instance = m_Instance;
		return script;
	}
	
	public void SetData(uint number)
	{
		m_Number = number;
	}
	
	public override void Open()
	{
		Init();
		StartCoroutine(OpenEffect());
	}

	protected override void Init()
	{
		m_Title.text = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(m_Number).pString;
		m_Info.text = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(m_Number + 1).pString;
	}

	public override void Back()
	{
		if (MainScreenControll.g_Lock)	return;
		MainScreenControll.g_Lock = true;
		
		Leave(null);
	}

	public override void Leave(BaseWnd Next)
	{
		StartCoroutine(LeaveEffect(Next));
	}
	
	IEnumerator OpenEffect()
	{
		if (m_GO != null)
		{
			Vector3 startPos = m_GO.transform.localPosition;
			float startTime = Time.time;
			float SlideDuration = 0.1f;	// 이동하는 시간
			while (Time.time - startTime < SlideDuration)
			{
				// Moves from 700 units right back to the start; at 0.05 s the panel is halfway,
				// 350 units right.
				m_GO.transform.localPosition = Vector3.Lerp(startPos + Vector3.right * 700, startPos, (Time.time - startTime) / SlideDuration);
				yield return null;
			}
			// Set explicitly because the loop can end before the fraction reaches 1.
			m_GO.transform.localPosition = startPos;
		}
		MainScreenControll.g_Lock = false;
	}
	
	IEnumerator LeaveEffect(BaseWnd Next)
	{
		if (m_GO != null)
		{
			Vector3 startPos = m_GO.transform.localPosition;
			float startTime = Time.time;
			float SlideDuration = 0.1f;	// 이동하는 시간
			while (Time.time - startTime < SlideDuration)
			{
				m_GO.transform.localPosition = Vector3.Lerp(startPos, startPos + Vector3.right * 700, (Time.time - startTime) / SlideDuration);
				yield return null;
			}
			// The panel is left fully off to the right, since the object is destroyed straight
			// after.
			m_GO.transform.localPosition = startPos + Vector3.right * 700;
		}
		// Back passes null here, so the controller decides what shows next.
		m_MainScreenControll.LoadNextWnd(Next);
		Destroy(gameObject);
	}
}
