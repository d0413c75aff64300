/*
 * Provides a list button that shows a string-table title chosen by number and reports clicks to
 * its owner through a callback. The owner calls SetData and assigns m_ClickFunc, and OnClick
 * passes the stored number back. LateUpdate hides the lower sprite whenever the panel reports the
 * upper one as not visible.
 */
using UnityEngine;
using TELRELIN;

public class SystemHelpButtonSet : MonoBehaviour
{
	public delegate void Click(uint number);
	public delegate void Release();
	public UISprite m_Background;	// 상단 스프라이트
	public UISprite m_Background2;	// 하단 스프라이트
	public UILabel m_Title;			// 타이틀
	private uint m_Number;			// 설명 글귀의 번호
	public UIDragPanelContents m_DragContent;
	public Vector3 m_LocalCenter;
	private UIPanel m_Panel;
	public Click m_ClickFunc;
	public Release m_ReleaseFunc;
	public Vector3 Center
	{
		get { return m_LocalCenter; }
		set { m_LocalCenter = value; }
	}
	
	/// <summary>
	/// Adds a second component on the same GameObject that shares the three widget references; the
	/// number, callbacks and panel are not copied.
	/// </summary>
	public SystemHelpButtonSet Clone()
	{
		SystemHelpButtonSet clone = gameObject.AddComponent<SystemHelpButtonSet>();
		clone.m_Background = m_Background;
		clone.m_Background2 = m_Background2;
		clone.m_Title = m_Title;
		return clone;
	}
	void LateUpdate()
	{
		if (m_Background != null && m_Panel != null && m_Panel.CheckVisibility)
		{
			m_Background.alpha = 1.0f;
			float alpha = m_Panel.IsVisible(m_Background) ? 1.0f : 0.0f;
			
			if(m_Background2 != null)
			{
				m_Background2.alpha = alpha;
			}
		}
	}

	public void SetData(uint number)
	{
		m_Number = number;
		m_Title.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(m_Number).pString;
	}

	public void Refresh()
	{
		SetData(m_Number);
	}

	void OnDrag(Vector2 Delta)
	{
	}

	void OnClick()
	{
		if (m_ClickFunc!=null && enabled)
		{
			m_ClickFunc(m_Number);
		}
	}

	/// <summary>
	/// Does nothing while disabled. Otherwise it runs the release callback, stops coroutines and
	/// turns drag scrolling back on.
	/// </summary>
	void OnRelease()
	{
		if(!enabled)
			return;
		if (m_ReleaseFunc != null)
		{
			m_ReleaseFunc();
		}
		
		StopAllCoroutines();
		
		if (m_DragContent != null)
		{
			m_DragContent.enabled = true;
		}
	}
}
