/*
 * Runs the town map window, a row of pages the player slides between with left and right arrows,
 * whose clickable objects open other windows through m_MainScreenControll. The flag
 * MainScreenControll.g_Lock serializes transitions: page switches, window changes and Back set it
 * and do nothing while it is set. The slide animation clears it when it finishes, and Open clears
 * it once Init is done.
 */
using System;
using System.Collections;
using UnityEngine;

public class TownMapControl : BaseWnd
{
	private const string VESTIGE = "VestigesWnd";

	private const string HERO = "HeroWnd";

	private const string ITEM = "ItemWnd";

	private const string DRAW = "DrawWnd";

	private const string SHOP = "ShopWnd";

	private const string SET = "SetWnd";

	private const string EXPLORE = "ExploreWnd";

	private const string FRIEND = "FriendWnd";

	private const string PVP = "PVPWnd";

	private const string RANK = "RankWnd";

	private static string m_Path = "THSGUIEx/TitleWnd/TownMap";

	public GameObject[] m_PageGO = new GameObject[3];

	public GameObject m_Left;

	public GameObject m_Right;

	private int m_Page;

	public static TownMapControl Create()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject;
		TownMapControl component = gameObject.GetComponent<TownMapControl>();
		component.m_Instance = component.gameObject;
		return component;
	}

	/// <summary>
	/// Re-instantiates the prefab when the stored instance is gone; Unity's null check also treats
	/// a destroyed object as null.
	/// </summary>
	public override BaseWnd Resume()
	{
		if (m_Instance == null)
		{
			m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
		}
		TownMapControl component = m_Instance.GetComponent<TownMapControl>();
		component.m_Instance = m_Instance;
		return component;
	}

	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	/// <summary>
	/// Starts on page 1 with only the right arrow shown. Backgrounds load into the first two pages
	/// only, and the main screen's own background is hidden.
	/// </summary>
	protected override void Init()
	{
		m_Page = 1;
		m_Left.SetActive(false);
		m_Right.SetActive(true);
		LoadBG(0, "Data/bg19/bg19");
		LoadBG(1, "Data/bg20/bg20");
		m_MainScreenControll.m_NowBG.SetActive(false);
	}

	private void LoadBG(int index, string path)
	{
		GameObject gameObject = GData.dataLoadManager.LoadObject(path);
		if (gameObject != null)
		{
			gameObject = (UnityEngine.Object.Instantiate(gameObject) as GameObject);
			gameObject.transform.parent = m_PageGO[index].transform;
			gameObject.transform.localPosition = Vector3.zero;
		}
	}

	private void LeftClick()
	{
		PageSwitch(-1);
	}

	private void RightClick()
	{
		PageSwitch(1);
	}

	/// <summary>
	/// type is -1 or +1, and the page stays within 1..m_PageGO.Length. Example: RightClick from
	/// page 1 makes m_Page 2 and animates old index 2-1-1 = 0 to new index 1; LeftClick from page 3
	/// gives old index 2 and new index 1.
	/// </summary>
	private void PageSwitch(int type)
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			if (type < 0 && m_Page + type >= 1)
			{
				m_Page--;
			}
			if (type > 0 && m_Page + type <= m_PageGO.Length)
			{
				m_Page++;
			}
			m_Left.SetActive(m_Page > 1);
			m_Right.SetActive(m_Page < m_PageGO.Length);
			StartCoroutine(PageSwitchAnimation(m_PageGO[m_Page - type - 1], m_PageGO[m_Page - 1], type));
		}
	}

	private IEnumerator PageSwitchAnimation(GameObject old, GameObject now, int type)
	{
		old.SetActive(true);
		now.SetActive(true);
		// speed holds the duration in seconds. With type 1 the new page enters from x = 720 while
		// the old one leaves toward -720; type -1 mirrors this.
		float speed = m_MoveSpeed * 3.5f;
		Vector3 nextPage = new Vector3(720 * type, 0f, 0f);
		float startTime = Time.time;
		while (Time.time - startTime < speed)
		{
			float factor = (Time.time - startTime) / speed;
			old.transform.localPosition = Vector3.Lerp(Vector3.zero, Vector3.zero - nextPage, factor);
			now.transform.localPosition = Vector3.Lerp(nextPage, Vector3.zero, factor);
			yield return new WaitForEndOfFrame();
		}
		now.transform.localPosition = Vector3.zero;
		old.SetActive(false);
		old.transform.localPosition = Vector3.zero;
		// Leaves only the current page active, then releases the lock taken in PageSwitch.
		for (int i = 0; i < m_PageGO.Length; i++)
		{
			m_PageGO[i].SetActive(i + 1 == m_Page);
		}
		MainScreenControll.g_Lock = false;
		yield break;
	}

	/// <summary>
	/// Matches the clicked object's name against the constants above. Only the last four cases
	/// check the lock here.
	/// </summary>
	private void MapClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "VestigesWnd":
			m_MainScreenControll.VestigesOnClick();
			break;
		case "HeroWnd":
			m_MainScreenControll.HeroOnClick();
			break;
		case "ItemWnd":
			m_MainScreenControll.ItemOnClick();
			break;
		case "DrawWnd":
			m_MainScreenControll.DrawOnClick();
			break;
		case "ShopWnd":
			m_MainScreenControll.ShopOnClick();
			break;
		case "SetWnd":
			m_MainScreenControll.SetOnClick();
			break;
		case "ExploreWnd":
			if (!MainScreenControll.g_Lock)
			{
				GoExploreWnd();
			}
			break;
		case "FriendWnd":
			if (!MainScreenControll.g_Lock)
			{
				GoNextWnd(FriendWndControll.Create());
			}
			break;
		case "PVPWnd":
			if (!MainScreenControll.g_Lock)
			{
				GoNextWnd(PVPWndControl.Create());
			}
			break;
		case "RankWnd":
			if (!MainScreenControll.g_Lock)
			{
				GoNextWnd(RankWndControl.Create());
			}
			break;
		}
	}

	/// <summary>
	/// With a previous window, the newly assigned current window is deactivated, the old one is
	/// stored in m_DelWnd and AddMarkEffect runs; otherwise LoadNextWnd(null) is called.
	/// </summary>
	private void GoNextWnd(BaseWnd next)
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			m_MainScreenControll.StackClear();
			BaseWnd nowWnd = m_MainScreenControll.m_NowWnd;
			m_MainScreenControll.m_NowWnd = next;
			if (nowWnd != null)
			{
				(m_MainScreenControll.m_NowWnd as BaseWnd).gameObject.SetActive(false);
				m_MainScreenControll.m_DelWnd = nowWnd.gameObject;
				m_MainScreenControll.AddMarkEffect(null);
			}
			else
			{
				m_MainScreenControll.LoadNextWnd(null);
			}
		}
	}

	/// <summary>
	/// Any hero exploring with a nonzero ExploreID leads to ExploreWndControl; otherwise
	/// ExploreTypeControl opens.
	/// </summary>
	private void GoExploreWnd()
	{
		uint num = 0u;
		foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA item in GData.PlayerParams.GetHeroList())
		{
			if (item.IsExplore() && item.Explore.ExploreID != 0)
			{
				num = item.Explore.ExploreID;
			}
		}
		if (num != 0)
		{
			GoNextWnd(ExploreWndControl.Create());
		}
		else
		{
			GoNextWnd(ExploreTypeControl.Create());
		}
	}

	public override void Back()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			Leave(null);
		}
	}

	/// <summary>
	/// Hands over to the main screen before destroying this window; the lock taken in Back is not
	/// released here.
	/// </summary>
	public override void Leave(BaseWnd next)
	{
		m_MainScreenControll.LoadNextWnd(next);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
