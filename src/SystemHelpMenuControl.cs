/*
 * Shows the top-level help menu, with one button per section listed in m_Pages, and opens a
 * SystemHelpInfoControl for the chosen section. Each section runs from its own entry up to the
 * next one. For that reason the last entry only closes the final range and gets no button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SystemHelpMenuControl : BaseWnd
{
	public Transform m_Grid;
	public UIPanel m_Panel;
	uint[] m_Pages = { 730, 751, 762, 777, 784 };	// 마지막은 컨트롤용 번호
	
	SortedList<int, SystemHelpButtonSet> m_Helps = new SortedList<int, SystemHelpButtonSet>();
	
	static string m_Path = "THSGUIEx/SetWnd/SystemHelpMenu";

	public static SystemHelpMenuControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		SystemHelpMenuControl script = obj.GetComponent<SystemHelpMenuControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	
	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<SystemHelpMenuControl>();
		script.m_Instance = m_Instance;
		return script;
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
		base.Init();
	}

	void LoadHelp()
	{
		m_Objs.Clear();
		m_Helps.Clear();
		
		for (int i = 0; i < m_Grid.childCount; ++i)
		{
			Destroy(m_Grid.GetChild(i).gameObject);
		}
		m_Grid.DetachChildren();
		
		List<uint> titles = new List<uint>();
		// Takes every entry except the last, so five entries give four buttons.
		for (uint i = 0; i < m_Pages.Length-1; ++i) {
			titles.Add(m_Pages[i]);
		}
		
		Object andyButtonObj = Resources.Load("THSGUIex/SetWnd/SystemHelpButton");

		for (int i = 0; i < titles.Count; ++i)
		{
			SystemHelpButtonSet clone = null;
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
		// The lock taken here is cleared by the info window's Open.
		if (MainScreenControll.g_Lock)	return;
		
		MainScreenControll.g_Lock = true;
		
		// Finds the clicked number's section, whose range ends at the next entry. For example, the
		// second button gets m_Pages[1] as its start and m_Pages[2] as its end.
		int i = 0;
		for(; i < m_Pages.Length-1; ++i)
		{
			if(number == m_Pages[i])
				break;
		}
		
		SystemHelpInfoControl obj = SystemHelpInfoControl.Create();
		obj.m_HelpStartNumber = m_Pages[i];
		obj.m_HelpEndNumber = m_Pages[i+1];
		// The new window stays inactive until Leave hands it to the screen controller.
		obj.gameObject.SetActive(false);
		Leave(obj);

	}
}
