/*
 * Lists help topics from a range of string-table numbers and opens a tip window for the topic
 * clicked. The creator sets m_HelpStartNumber and m_HelpEndNumber before Open. Init shows the
 * start number's string as the title, and LoadHelp rebuilds one button per topic, adding each to
 * m_Objs for the base window's movement effects. A click takes the shared lock and leaves toward a
 * new SystemHelpTipControl. LeaveEffect slides each object out and, on the final one, hides or
 * destroys this window before loading the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;

public class SystemHelpInfoControl : BaseWnd
{
	public UILabel m_Title;
	public Transform m_Grid;
	public UIPanel m_Panel;
	public uint m_HelpStartNumber;
	public uint m_HelpEndNumber;
	
	SortedList<int, SystemHelpButtonSet> m_Helps = new SortedList<int, SystemHelpButtonSet>();
	
	static string m_Path = "THSGUIEx/SetWnd/SystemHelpInfo";

	public static SystemHelpInfoControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		SystemHelpInfoControl script = obj.GetComponent<SystemHelpInfoControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<SystemHelpInfoControl>();
		script.m_Instance = m_Instance;
		return script;
	}
	
	/// <summary>
	/// Only reruns the base open step; the button list is not rebuilt.
	/// </summary>
	public override void Refresh()
	{
		base.Open();
	}

	public override void Open()
	{
		Init();
		LoadHelp();
		base.Open();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		m_Title.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(m_HelpStartNumber).pString;
		base.Init();
	}

	void LoadHelp()
	{
		// Both lists are cleared first, so reopening does not keep buttons from an earlier range.
		m_Objs.Clear();
		m_Helps.Clear();
		
		for (int i = 0; i < m_Grid.childCount; ++i)
		{
			Destroy(m_Grid.GetChild(i).gameObject);
		}
		m_Grid.DetachChildren();
		
		List<uint> titles = new List<uint>();
		// Steps by two from start+1 to below end, because a tip uses its number for the title and
		// the next number for the text. For example, start 10 and end 17 give 11, 13 and 15.
		for (uint i = m_HelpStartNumber + 1; i < m_HelpEndNumber; i += 2)
		{
			titles.Add(i);
		}

		Object andyButtonObj = Resources.Load("THSGUIex/SetWnd/SystemHelpButton");

		for (int i = 0; i < titles.Count; ++i)
		{
			SystemHelpButtonSet clone = null;
			// Buttons stack downward 135 units apart from y 350, so the fourth button sits at y
			// -55.
			Vector3 pos = new Vector3(-20.0f, i * -135.0f + 350f, 0);

			clone = (Instantiate(andyButtonObj) as GameObject).GetComponent<SystemHelpButtonSet>();
			clone.transform.parent = m_Grid;
			clone.transform.localPosition = pos;
			clone.Center = pos;
			
			clone.SetData(titles[i]);
			clone.m_ClickFunc = Click;
			m_Helps.Add(i, clone);

			m_Objs.Add(clone.transform);
		}
	}

	void Click(uint number)
	{
		if (MainScreenControll.g_Lock)	return;
		MainScreenControll.g_Lock = true;
		
		SystemHelpTipControl obj = SystemHelpTipControl.Create();
		obj.SetData(number);
		// The tip stays inactive until LeaveEffect passes it to LoadNextWnd.
		obj.gameObject.SetActive(false);
		Leave(obj);
	}

	protected override IEnumerator LeaveEffect(Transform Obj, BaseWnd Next, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
	{
		yield return new WaitForSeconds(DelayTime);
		
		Vector3 StartLocalPos = Obj.localPosition;
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
			yield return null;
		}
		Obj.localPosition = DesLocalPos;
		
		if (IsFinal)
		{
			// With no next window this one is destroyed; otherwise it is kept but hidden.
			if(Next == null){
				Destroy(gameObject);
			}else{
				gameObject.SetActive(false);
			}
			m_MainScreenControll.LoadNextWnd(Next);
		}
	}
}
