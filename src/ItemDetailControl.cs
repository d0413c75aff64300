/*
 * Shows one item's name, stats, element, experience progress and equipped hero, and offers lock,
 * combine, upgrade and hero-equip actions. Create picks a full or simple prefab, and Init fills
 * only the widgets that prefab actually has. Each action sets MainScreenControll.g_Lock, then
 * hides this window and loads the next one, or posts a lock packet whose reply closes the window.
 * Leave calls m_UpdateFunc before handing over, so the window that opened this one can refresh.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class ItemDetailControl : BaseWnd
{
	public delegate void UpdateItem();

	private int m_DetailType;

	private static string m_Path = "THSGUIEx/ItemWnd/ItemDetail";

	private static string m_Path2 = "THSGUIEx/ItemWnd/ItemDetailSimple";

	public UILabel m_ItemName;

	public UILabel m_Lv;

	public UILabel m_Atk;

	public UILabel m_Resume;

	public UILabel m_Hp;

	public UILabel m_Def;

	public UISprite m_Element;

	public UILabel m_Exp;

	public UISprite m_NowEXP;

	public UILabel m_Describe;

	public ItemSet m_Item;

	public HeroSet m_Hero;

	public UILabel m_Lock;

	public UISprite m_LockButtonSprite;

	public UILabel m_LockButtonLabel;

	public BoxCollider m_LockButtonBoxCollider;

	public UISprite m_CombineButtonSprite;

	public UILabel m_CombineButtonLabel;

	public BoxCollider m_CombineButtonBoxCollider;

	public UISprite m_UpgradeButtonSprite;

	public UILabel m_UpgradeButtonLabel;

	public BoxCollider m_UpgradeButtonBoxCollider;

	public UpdateItem m_UpdateFunc;

	/// <summary>
	/// Type 0 loads the full detail prefab; any other value loads the simple one.
	/// </summary>
	public static ItemDetailControl Create(int type)
	{
		string path = (type == 0) ? m_Path : m_Path2;
		ItemDetailControl component = (UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject).GetComponent<ItemDetailControl>();
		component.m_Instance = component.gameObject;
		return component;
	}

	public override BaseWnd Resume()
	{
		if (m_Instance == null)
		{
			m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
		}
		BaseWnd component = m_Instance.GetComponent<ItemDetailControl>();
		component.m_Instance = m_Instance;
		return component;
	}

	public override void Refresh()
	{
		SetHero();
	}

	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	/// <summary>
	/// Returns early, leaving every widget unset, if the item's table entry or its attributes are
	/// missing. Each widget is tested with Unity's bool conversion because the simple prefab leaves
	/// some of them unassigned.
	/// </summary>
	protected override void Init()
	{
		_ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Item.m_ItemData.ItemID);
		if (data == null)
		{
			return;
		}
		_ATTRIBDATA_ attr = m_Item.m_ItemData.Attr;
		if (attr == null)
		{
			return;
		}
		if ((bool)m_ItemName)
		{
			m_ItemName.text = data.Name;
		}
		if ((bool)m_Element)
		{
			m_Element.spriteName = _ITEMDATA_.GetElement(m_Item.m_ItemData.ItemData.Element);
			m_Element.MakePixelPerfect();
		}
		if ((bool)m_Lv)
		{
			m_Lv.text = m_Item.m_ItemData.Level.ToString();
		}
		if ((bool)m_Hp)
		{
			m_Hp.text = attr.nMaxHP.ToString();
		}
		if ((bool)m_Atk)
		{
			m_Atk.text = attr.nATK.ToString();
		}
		if ((bool)m_Def)
		{
			m_Def.text = attr.nDEF.ToString();
		}
		if ((bool)m_Resume)
		{
			m_Resume.text = attr.nResume.ToString();
		}
		if ((bool)m_Describe)
		{
			m_Describe.text = m_Item.m_ItemData.ItemData.Comment;
		}
		if ((bool)m_Exp)
		{
			int level = m_Item.m_ItemData.Level;
			int rank = m_Item.m_ItemData.ItemData.Rank;
			// Experience thresholds are the table values scaled by rank; for example with table
			// values 100 for this level and 200 for the next, rank 2 and exp 300, progress is
			// (300-200)/(400-200)=0.5, shown as "50.0%", with the bar at half its width.
			long levelExp = _EXPDATA_.g_ItemExp.GetExp((byte)level) * rank;
			long nextLevelExp = _EXPDATA_.g_ItemExp.GetExp((byte)(level + 1)) * rank;
			long exp = m_Item.m_ItemData.Exp;
			if (level < m_Item.m_ItemData.GetLevelLimit())
			{
				float progress = (float)(exp - levelExp) / (float)(nextLevelExp - levelExp);
				// Progress is clamped at 0 when exp is below this level's threshold.
				if (progress < 0f)
				{
					progress = 0f;
				}
				m_Exp.text = $"{progress * 100f:F1}%";
				if ((bool)m_NowEXP)
				{
					Vector3 localScale = m_NowEXP.transform.localScale;
					m_NowEXP.transform.localScale = new Vector3(Mathf.Lerp(0f, localScale.x, progress), localScale.y, localScale.z);
				}
			}
			else
			{
				m_Exp.text = "MAX";
			}
		}
		Color32 color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		Color32 color2 = new Color32(56, 56, 56, 245);
		bool enable = false;
		if ((bool)m_LockButtonSprite && (bool)m_LockButtonLabel && (bool)m_LockButtonBoxCollider)
		{
			if ((bool)m_Lock)
			{
				m_Lock.gameObject.SetActive(m_Item.m_ItemData.IsLock());
			}
			m_LockButtonSprite.color = color;
			m_LockButtonLabel.color = color;
			m_LockButtonBoxCollider.enabled = true;
		}
		if ((bool)m_CombineButtonSprite && (bool)m_CombineButtonLabel && (bool)m_CombineButtonBoxCollider)
		{
			_ATTRIBDATA_ rule = m_Item.m_ItemData.ItemData.Rule;
			// Combine is enabled only when all four rule values are nonzero; disabled buttons are
			// tinted dark grey and their colliders are turned off.
			enable = !(rule.nMaxHP == 0 || rule.nATK == 0 || rule.nResume == 0 || rule.nDEF == 0);
			m_CombineButtonSprite.color = ((!enable) ? color2 : color);
			m_CombineButtonLabel.color = ((!enable) ? color2 : color);
			m_CombineButtonBoxCollider.enabled = enable;
		}
		if ((bool)m_UpgradeButtonSprite && (bool)m_UpgradeButtonLabel && (bool)m_UpgradeButtonBoxCollider)
		{
			_ITEMDATA_ itemData = m_Item.m_ItemData.ItemData;
			_ITEMDATA_ data2 = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Item.m_ItemData.ItemID + 1);
			// Upgrade needs the next item ID to exist in the same group, and the current item must
			// list at least one food.
			enable = (data2 != null && data2.Group == itemData.Group && itemData.Foods.Length > 0);
			m_UpgradeButtonSprite.color = (enable ? color : color2);
			m_UpgradeButtonLabel.color = (enable ? color : color2);
			m_UpgradeButtonBoxCollider.enabled = enable;
		}
		if ((bool)m_Hero)
		{
			SetHero();
		}
	}

	/// <summary>
	/// Looks up the hero ID that holds this item by its unique ID, then the hero's data. The hero
	/// widget is hidden if either lookup fails.
	/// </summary>
	private void SetHero()
	{
		long value = 0L;
		if (GData.PlayerParams.m_HeroItems.TryGetValue(m_Item.m_ItemData.UniqID, out value))
		{
			DB_HERO_DATA value2 = null;
			if (GData.PlayerParams.m_Heros.TryGetValue(value, out value2))
			{
				m_Hero.SetData(value2);
				m_Hero.gameObject.SetActive(value: true);
			}
			else
			{
				m_Hero.gameObject.SetActive(value: false);
			}
		}
		else
		{
			m_Hero.gameObject.SetActive(value: false);
		}
	}

	private void HeroClick()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			HeroEquipControl heroEquipControl = HeroEquipControl.Create();
			heroEquipControl.SetItem(m_Item.m_ItemData);
			base.gameObject.SetActive(value: false);
			heroEquipControl.gameObject.SetActive(value: false);
			m_MainScreenControll.LoadNextWnd(heroEquipControl);
		}
	}

	/// <summary>
	/// Posts a request to flip the lock state, with this window as handler; input stays locked
	/// until LockResponse or OnTimeout runs.
	/// </summary>
	private void SetLock()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			NetworkTask.PostPacket(new C2M_LockItem
			{
				UniqueID = m_Item.m_ItemData.UniqID,
				IsLock = (!m_Item.m_ItemData.IsLock())
			}, this);
		}
	}

	private void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}

	public void LockResponse()
	{
		m_Item.m_ItemData.SetLock(m_Item.m_ItemData.IsLock());
		Leave(null);
	}

	private void ItemCombine()
	{
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			ItemEatControl itemEatControl = ItemEatControl.Create();
			itemEatControl.m_ItemEater.SetData(m_Item.m_ItemData);
			base.gameObject.SetActive(value: false);
			itemEatControl.gameObject.SetActive(value: false);
			m_MainScreenControll.LoadNextWnd(itemEatControl);
		}
	}

	/// <summary>
	/// Builds a preview of the next item ID for the transform window, which shows the current and
	/// next item side by side.
	/// </summary>
	private void ItemUpgrade()
	{
		_ITEMDATA_ itemData = m_Item.m_ItemData.ItemData;
		_ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Item.m_ItemData.ItemID + 1);
		DB_ITEM_DATA dB_ITEM_DATA = DB_ITEM_DATA.CreateItem(data.id, GData.PlayerParams.m_pInviteId);
		if (!MainScreenControll.g_Lock)
		{
			MainScreenControll.g_Lock = true;
			ItemTransControl itemTransControl = ItemTransControl.Create();
			itemTransControl.m_Item.SetData(m_Item.m_ItemData);
			itemTransControl.m_Next.SetData(dB_ITEM_DATA);
			base.gameObject.SetActive(value: false);
			itemTransControl.gameObject.SetActive(value: false);
			m_MainScreenControll.LoadNextWnd(itemTransControl);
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
	/// Runs the opener's callback first, then loads the next window (possibly null) and destroys
	/// this one.
	/// </summary>
	public override void Leave(BaseWnd Next)
	{
		if (m_UpdateFunc != null)
		{
			m_UpdateFunc();
		}
		m_MainScreenControll.LoadNextWnd(Next);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
