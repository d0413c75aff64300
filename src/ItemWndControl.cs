/*
 * Runs the item-management menu screen: a prefab is instantiated, slid into place, and swapped out
 * for a sub-window when a menu entry is chosen. Open calls Init, which records each element's
 * resting transform and then moves it off-screen. OpenEffect then animates everything back and
 * starts a typing effect for a random line. Each menu handler sets the shared
 * MainScreenControll.g_Lock so clicks cannot overlap, and creates the next window inactive. It may
 * show a one-time tutorial, then calls Leave. LeaveEffect reverses the animation and hands the
 * next window to the main screen.
 */
using System.Collections;

public class ItemWndControl : BaseWnd {
	//物件管理視窗 物件
	public UnityEngine.GameObject m_Title, m_Menu, m_TalkName, m_Talk;
	public UILabel m_TalkContent;
	public UnityEngine.GameObject m_MenuLabel;
	public UnityEngine.GameObject[] m_Buttons;
	public UnityEngine.GameObject m_TalkBtn;

	//位置設置
	UnityEngine.Vector3 m_TitleStartPos, m_MenuStartPos, m_TalkNameStartPos;
	UnityEngine.Vector3 m_MenuLabelStartPos, m_TalkStartScale;

	/// <summary>
	/// Resources path of the prefab that Create and Resume instantiate.
	/// </summary>
	static string m_Path = "THSGUIEx/ItemWnd/ItemWnd";
	//創建視窗
	public static ItemWndControl Create() {
		// Builds a fresh prefab copy and stores its root GameObject in m_Instance, so a later
		// Resume can reuse it.
		ItemWndControl itemwnd = (UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load(m_Path)) as UnityEngine.GameObject).GetComponent<ItemWndControl>();
		itemwnd.m_Instance = itemwnd.gameObject;
		return itemwnd;
	}
	/// <summary>
	/// Reuses the stored instance while it exists. Under Unity's null comparison, a destroyed
	/// GameObject also counts as null, so a new copy is loaded.
	/// </summary>
	public override BaseWnd Resume() {
		if (m_Instance == null)
			m_Instance = UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load(m_Path)) as UnityEngine.GameObject;
		BaseWnd itemwnd = m_Instance.GetComponent<ItemWndControl>();
		itemwnd.m_Instance = m_Instance;
		return itemwnd;
	}
	//初始化
	protected override void Init() {
		m_TitleStartPos = m_Title.transform.localPosition;
		m_MenuStartPos = m_Menu.transform.localPosition;
		m_TalkNameStartPos = m_TalkName.transform.localPosition;
		m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
		m_TalkStartScale = m_Talk.transform.localScale;
		//位置設置
		m_Title.transform.localPosition = m_Title.transform.localPosition + new UnityEngine.Vector3(220, 0, 0);
		m_TalkName.transform.localPosition = m_TalkName.transform.localPosition + new UnityEngine.Vector3(-235, 0, 0);
		m_Menu.transform.localPosition = m_Menu.transform.localPosition + new UnityEngine.Vector3(0, -460, 0);
		// A y scale of 0.01 and the 0.01 button scale are the collapsed state that OpenEffect
		// grows from.
		m_Talk.transform.localScale = new UnityEngine.Vector3(1, 0.01f, 1);
		foreach (UnityEngine.GameObject Item in m_Buttons) {
			Item.transform.localScale = new UnityEngine.Vector3(0.01f, 0.01f, 1);
		}
		// The talk button stays hidden until OpenEffect finishes, which then shows it only at
		// night.
		m_TalkBtn.SetActive(false);
		m_Talk.SetActive(false);
		m_TalkContent.text = string.Empty;
	}
	public override void Open() {
		Init();
		StartCoroutine(OpenEffect());
	}
	/// <summary>
	/// Stopping all coroutines first halts a running OpenEffect or WordShow, so they do not write
	/// the same transforms or label as LeaveEffect.
	/// </summary>
	public override void Leave(BaseWnd Next) {
		StopAllCoroutines();
		StartCoroutine(LeaveEffect(Next));
	}
	//道具列表//
	void ItemList() {
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemListControl itemList = ItemListControl.Create();
		// The next window starts inactive; the main screen receives it through AddMarkEffect once
		// LeaveEffect ends.
		itemList.gameObject.SetActive(false);
		//------------------------------------------------------------------------------教學過場
		bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0);
		// The tutorial is shown only once: the check for bit 16384 is followed by setting that bit
		// both on the server (MessageHandle_SendPacketBackground) and locally, so a second visit does not show it again
		// before the server answers.
		if (GData.PlayerParams.GetItemList().Count > 1 && GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 16384) == 0) {
			TutorialWnd.CreateTutorialWnd(15);
			TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag pak = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
			pak.add = 16384;
			GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask,
				TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground,
				pak);
			GData.PlayerParams.m_uFlag = GData.PlayerParams.m_uFlag | 16384;

		}
		Leave(itemList);
	}
	void ItemCombine() {
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemCombineControl itemCombine = ItemCombineControl.Create();
		itemCombine.gameObject.SetActive(false);
		// CanCombine becomes true if any owned item has positive max HP, attack, defence and
		// resume values; an empty list leaves it false.
		bool CanCombine = false;
		foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA item in GData.PlayerParams.GetItemList()) {
			TELRELIN.GameData._ATTRIBDATA_ attrib = item.ItemData.Rule;
			if (attrib.nMaxHP > 0 && attrib.nATK > 0 &&
				attrib.nDEF > 0 && attrib.nResume > 0) {
				CanCombine = true;
			}
		}
		bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0);
		if (CanCombine && GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 131072) == 0) {
			TutorialWnd.CreateTutorialWnd(17);
			TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag pak = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
			pak.add = 131072;
			GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask,
				TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground,
				pak);
			GData.PlayerParams.m_uFlag = GData.PlayerParams.m_uFlag | 131072;

		}

		Leave(itemCombine);
	}
	void ItemUpgrade() {
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemUpgradeControl itemUpgrade = ItemUpgradeControl.Create();
		itemUpgrade.gameObject.SetActive(false);
		// CanUp is true when some item's ID plus one names a catalogue entry with the next id in
		// the same Group. For example, item 500 in Group 3 and entry 501 in Group 3 sets it.
		bool CanUp = false;
		TELRELIN.GameData._ITEMDATA_ NextData = null;
		foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA item in GData.PlayerParams.GetItemList()) {
			if (TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(item.ItemID + 1) != null) {
				NextData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(item.ItemID + 1);
				if (item.ItemData.id + 1 == NextData.id && item.ItemData.Group == NextData.Group) {
					CanUp = true;
				}
			}
		}
		bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0);
		if (CanUp && GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 262144) == 0) {
			TutorialWnd.CreateTutorialWnd(18);
			TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag pak = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
			pak.add = 262144;
			GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask,
				TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground,
				pak);
			GData.PlayerParams.m_uFlag = GData.PlayerParams.m_uFlag | 262144;

		}
		Leave(itemUpgrade);
	}
	void ItemSell() {
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		ItemSellControl itemSell = ItemSellControl.Create();
		itemSell.gameObject.SetActive(false);
		//------------------------------------------------------------------------------教學過場
		bool tutorialDone = ((GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0);
		// Same once-only tutorial pattern as ItemList, using flag bit 128 and tutorial 16.
		if (GData.PlayerParams.GetItemList().Count > 1 && GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 128) == 0) {
			TutorialWnd.CreateTutorialWnd(16);
			TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag pak = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
			pak.add = 128;
			GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask,
				TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground,
				pak);
			GData.PlayerParams.m_uFlag = GData.PlayerParams.m_uFlag | 128;

		}
		Leave(itemSell);
	}
	/// <summary>
	/// At night a yes/no prompt appears. "No" releases the lock. "Yes" starts a switching
	/// transition that calls OpenNightWnd.
	/// </summary>
	void NightTalk() {
		if (MainScreenControll.g_Lock) {
			return;
		}
		MainScreenControll.g_Lock = true;
		if (GData.g_bNight) {
			CommonAskWnd.CreateCommonYesNoWnd(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(1023).pString, delegate() {
				MarkSwitching.CreateSwitching(new MarkSwitching.Switch(OpenNightWnd), true);
				return true;
			},
					delegate() {
						MainScreenControll.g_Lock = false;
						return true;
					});
		}
	}
	void OpenNightWnd() {
		NightWnd.CreateNightWnd(3);
	}
	/// <summary>
	/// Releases the shared menu lock.
	/// </summary>
	void OnTimeout() {
		MainScreenControll.g_Lock = false;
	}
	/// <summary>
	/// Runs in two phases, each lasting m_MoveSpeed seconds. With m_MoveSpeed 0.5, at 0.25 s Factor
	/// is 0.5 and the title sits 110 units right of its resting x.
	/// </summary>
	IEnumerator OpenEffect() {
		float StartTime = UnityEngine.Time.time;
		m_Title.transform.localPosition = m_TitleStartPos;//位置復原
		m_TalkName.transform.localPosition = m_TalkNameStartPos;
		m_Menu.transform.localPosition = m_MenuStartPos;
		m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
		// If m_MoveSpeed is zero or less, both loops are skipped and only the snaps after them
		// apply.
		while (UnityEngine.Time.time - StartTime < m_MoveSpeed) {
			float Factor = (UnityEngine.Time.time - StartTime) / m_MoveSpeed;
			m_Title.transform.localPosition = UnityEngine.Vector3.Lerp(m_TitleStartPos + new UnityEngine.Vector3(220, 0, 0), m_TitleStartPos, Factor);
			m_TalkName.transform.localPosition = UnityEngine.Vector3.Lerp(m_TalkNameStartPos + new UnityEngine.Vector3(-235, 0, 0), m_TalkNameStartPos, Factor);
			m_Menu.transform.localPosition = UnityEngine.Vector3.Lerp(m_MenuStartPos + new UnityEngine.Vector3(0, -460, 0), m_MenuStartPos, Factor);
			yield return null;
		}
		// The last frame usually ends with Factor below 1, so positions are snapped to their exact
		// resting values.
		m_Title.transform.localPosition = m_TitleStartPos;//位置復原
		m_TalkName.transform.localPosition = m_TalkNameStartPos;
		m_Menu.transform.localPosition = m_MenuStartPos;
		m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
		m_Talk.SetActive(true);
		StartTime = UnityEngine.Time.time;
		while (UnityEngine.Time.time - StartTime < m_MoveSpeed) {
			float Factor = (UnityEngine.Time.time - StartTime) / m_MoveSpeed;
			// The talk box grows vertically from zero to its recorded scale while the buttons grow
			// from 0.01 to full size.
			m_Talk.transform.localScale = UnityEngine.Vector3.Scale(m_TalkStartScale, new UnityEngine.Vector3(1, Factor, 1));
			foreach (UnityEngine.GameObject obj in m_Buttons) {
				obj.transform.localScale = UnityEngine.Vector3.Lerp(
					new UnityEngine.Vector3(0.01f, 0.01f, 1), new UnityEngine.Vector3(1, 1, 1),
					Factor);
			}
			yield return null;
		}
		// The shown line is a string-table entry picked by GetRandomInt from the 910 to 919 range.
		uint textID = (uint)TELRELIN.Utility.GetRandomInt(910, 919);
		StartCoroutine(WordShow(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(textID).pString));
		m_Talk.transform.localScale = m_TalkStartScale;
		foreach (UnityEngine.GameObject obj in m_Buttons) {
			obj.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
		}
		m_TalkBtn.SetActive(GData.g_bNight);
		//------------------------------------------------------------------------------教學過場
		if (GData.PlayerParams.CheckSign()) {
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_LoginSign(), this);
		} else {
			MainScreenControll.g_Lock = false;
		}
		yield break;
	}
	/// <summary>
	/// Mirrors OpenEffect in one phase. The talk box shrinks by 1 - Factor, and the buttons keep
	/// their scale.
	/// </summary>
	IEnumerator LeaveEffect(BaseWnd Next) {
		m_TalkBtn.SetActive(false);
		float StartTime = UnityEngine.Time.time;
		m_TalkContent.text = string.Empty;
		while (UnityEngine.Time.time - StartTime < m_MoveSpeed) {
			float Factor = (UnityEngine.Time.time - StartTime) / m_MoveSpeed;
			m_Title.transform.localPosition = UnityEngine.Vector3.Lerp(
				m_TitleStartPos, m_TitleStartPos + new UnityEngine.Vector3(220, 0, 0), Factor);
			m_TalkName.transform.localPosition = UnityEngine.Vector3.Lerp(
				m_TalkNameStartPos, m_TalkNameStartPos + new UnityEngine.Vector3(-235, 0, 0), Factor);
			m_Menu.transform.localPosition = UnityEngine.Vector3.Lerp(
				m_MenuStartPos, m_MenuStartPos + new UnityEngine.Vector3(0, -460, 0), Factor);


			m_Talk.transform.localScale = UnityEngine.Vector3.Scale(
				m_TalkStartScale, new UnityEngine.Vector3(1, 1 - Factor, 1));

			yield return null;
		}
		// Snaps to the exact off-screen layout that Init would produce, since the loop stops short
		// of Factor 1.
		m_Title.transform.localPosition = m_TitleStartPos + new UnityEngine.Vector3(220, 0, 0);
		m_TalkName.transform.localPosition = m_TalkNameStartPos + new UnityEngine.Vector3(-235, 0, 0);
		m_Menu.transform.localPosition = m_MenuStartPos + new UnityEngine.Vector3(0, -460, 0);
		m_Talk.transform.localScale = new UnityEngine.Vector3(1, 0.01f, 1);
		m_Talk.SetActive(false);
		// Marks this window's GameObject for removal before passing the next window to the main
		// screen's transition.
		m_MainScreenControll.m_DelWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
	/// <summary>
	/// Typing effect that shows one more character every 0.1 s; "Hi!" takes three steps, about 0.3
	/// s. An empty string leaves the label unchanged.
	/// </summary>
	IEnumerator WordShow(string Content) {
		int Count = 1;
		while (Count <= Content.Length) {
			m_TalkContent.text = Content.Substring(0, Count);
			Count++;
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		yield break;
	}
}
