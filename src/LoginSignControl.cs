/*
 * Shows a sign-in calendar of 30 reward blocks and opens a tip window that describes a chosen
 * day's reward. LoginSignControl reads one half of the login-sign table, chosen by the record's
 * month, and builds an icon per block. It darkens and stamps the days already claimed, and after a
 * fresh sign-in it animates the newest stamp before opening a LoginSignTipControl. Transitions
 * share the static MainScreenControll.g_Lock: it is set before a window change and cleared once
 * the next window opens or there is nothing to show. ServerSet copies one server entry's name and
 * connection data onto the title screen.
 */
using TELRELIN.GameData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginSignControl : BaseWnd
{
	/// <summary>
	/// Resource path shared by Create and Resume.
	/// </summary>
	private static string m_Path;

	/// <summary>
	/// When SetRecord supplies a record before Open, the window treats it as a new sign-in. When
	/// none is supplied, Init loads the stored login-sign record and switches to browse mode. Count
	/// is the number of claimed days.
	/// </summary>
	private TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD m_Record;

	/// <summary>
	/// Built from UpdateTime read as DateTime ticks; only its month parity and yyyyMMdd text are
	/// used.
	/// </summary>
	private DateTime m_RecordDate = default(DateTime);

	/// <summary>
	/// True when no record was supplied; stops SetBlockData from choosing a block to animate.
	/// </summary>
	private bool m_Browse;

	/// <summary>
	/// Icon of the newest claimed day, set only outside browse mode and only for a visible reward
	/// type; later passed to the tip.
	/// </summary>
	private UISprite m_Photo;

	/// <summary>
	/// Stamp of the newest claimed day; when set, Init starts ShowStamp.
	/// </summary>
	private UISprite m_Show;

	/// <summary>
	/// Blocks 0-29 match days 1-30, and BlockClick parses each block's name as its day number.
	/// </summary>
	public GameObject[] m_Block = new GameObject[30];

	public GameObject m_CachedPhoto;

	public GameObject m_CachedStamp;

	/// <summary>
	/// Written by SetAward and BlockClick, then handed to the tip window.
	/// </summary>
	private string m_Description = string.Empty;

	private UIAtlas m_Atlas6;

	private UIAtlas m_Icon1;

	private UIAtlas m_Icon3;

	static LoginSignControl()
	{
		LoginSignControl.m_Path = "THSGUIEx/TitleWnd/LoginSign";
	}

	public LoginSignControl()
	{
	}

	/// <summary>
	/// The g_Lock guard drops repeated presses while a transition is running; the lock stays set
	/// until another window clears it.
	/// </summary>
	public override void Back()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		this.Leave(null);
	}

	public static LoginSignControl Create()
	{
		// m_Instance is stored here so Resume can reuse the same object.
		LoginSignControl component = (UnityEngine.Object.Instantiate(Resources.Load(LoginSignControl.m_Path)) as GameObject).GetComponent<LoginSignControl>();
		component.m_Instance = component.gameObject;
		return component;
	}

	public override void Leave(BaseWnd Next)
	{
		// Stops ShowStamp so it cannot open a tip after the window has been handed off.
		base.StopAllCoroutines();
		this.m_MainScreenControll.m_DelWnd = base.gameObject;
		this.m_MainScreenControll.AddMarkEffect(Next);
	}

	public override void Open()
	{
		this.Init();
	}

	protected override void Init()
	{
		if (this.m_Record != null)
		{
			// Saves a key of "LOGINSIGN" plus the invite id, holding the record date as yyyyMMdd
			// followed by the same invite id.
			this.m_RecordDate = new DateTime(this.m_Record.UpdateTime);
			string str = string.Concat(this.m_RecordDate.ToString("yyyyMMdd"), GData.PlayerParams.m_pInviteId);
			PlayerPrefs.SetString(string.Concat("LOGINSIGN", GData.PlayerParams.m_pInviteId), str);
		}
		else
		{
			this.m_Browse = true;
			if (!GData.PlayerParams.m_AwardRecords.TryGetValue((byte)TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN, out this.m_Record))
			{
				// With no stored record there is nothing to show, so the window leaves at once.
				this.Leave(null);
				return;
			}
			this.m_RecordDate = new DateTime(this.m_Record.UpdateTime);
		}
		// The atlases must load before SetBlock, since SetBlockData skips sprite setup for any
		// atlas that is null.
		this.m_Atlas6 = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
		this.m_Icon1 = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
		this.m_Icon3 = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
		this.SetBlock();
		// m_Show stays null in browse mode, so only a fresh sign-in plays the stamp animation;
		// otherwise the lock is released here.
		if (this.m_Show != null)
		{
			base.StartCoroutine(this.ShowStamp());
			return;
		}
		MainScreenControll.g_Lock = false;
	}

	public override BaseWnd Resume()
	{
		if (this.m_Instance == null)
		{
			// Recreates the prefab if the earlier instance was destroyed.
			this.m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(LoginSignControl.m_Path)) as GameObject);
		}
		BaseWnd component = this.m_Instance.GetComponent<LoginSignControl>();
		component.m_Instance = this.m_Instance;
		return component;
	}

	private void SetBlock()
	{
		int row;
		// Odd months read table rows 1-30 and even months rows 31-60. For a March record the loop
		// covers rows 1-30, and for an April record rows 31-60. Either way "row % 30" maps the
		// row back onto blocks 0-29.
		int firstRow = ((this.m_RecordDate.Month % 2 == 1 ? 0 : 1) == 0 ? 0 : 30);
		int endRow = firstRow + 30;
		row = firstRow;
		while (row < endRow)
		{
			// Table keys are 1-based, so row 0 reads key 1.
			_LOGINSIGNDATA_ data = _GAMEDATA_<uint, _LOGINSIGNDATA_>.GetData((uint)(row + 1));
			// Only the first nonzero reward field picks the icon, checked in this priority order.
			// A row with no reward gets type 7, which makes a hidden block.
			if (data.uReputation != 0)
			{
				this.SetBlockData(row % 30, data, 0);
			}
			else if (data.uMoney != 0)
			{
				this.SetBlockData(row % 30, data, 1);
			}
			else if (data.uPoint != 0)
			{
				this.SetBlockData(row % 30, data, 2);
			}
			else if (data.uAP != 0)
			{
				this.SetBlockData(row % 30, data, 3);
			}
			else if (data.uExp != 0)
			{
				this.SetBlockData(row % 30, data, 4);
			}
			else if (data.uItem != 0)
			{
				this.SetBlockData(row % 30, data, 5);
			}
			else if (data.uHero == 0)
			{
				this.SetBlockData(row % 30, data, 7);
			}
			else
			{
				this.SetBlockData(row % 30, data, 6);
			}
			row++;
		}
	}

	private void SetBlockData(int i, _LOGINSIGNDATA_ data, int type)
	{
		// Dark grey tint that marks claimed days.
		Color32 color32 = new Color32(64, 64, 64, 255);
		UISprite uISprite = (UnityEngine.Object.Instantiate(this.m_CachedPhoto) as GameObject).GetComponent<UISprite>();
		uISprite.transform.parent = this.m_Block[i].transform;
		// Each reward type sets its own depth: -4 by default, -8 for items and -6 for heroes.
		// Stamps are placed at -9.
		uISprite.transform.localPosition = new Vector3(0f, 0f, -4f);
		NGUITools.SetLayer(uISprite.gameObject, this.m_Block[i].layer);
		switch (type)
		{
			case 0:
			{
				if (this.m_Atlas6 != null)
				{
					uISprite.atlas = this.m_Atlas6;
					uISprite.spriteName = "1235";
					break;
				}
				else
				{
					break;
				}
			}
			case 1:
			{
				if (this.m_Atlas6 != null)
				{
					uISprite.atlas = this.m_Atlas6;
					uISprite.spriteName = "1237";
					break;
				}
				else
				{
					break;
				}
			}
			case 2:
			{
				if (this.m_Atlas6 != null)
				{
					uISprite.atlas = this.m_Atlas6;
					uISprite.spriteName = "1236";
					break;
				}
				else
				{
					break;
				}
			}
			case 3:
			{
				if (this.m_Atlas6 != null)
				{
					uISprite.atlas = this.m_Atlas6;
					uISprite.spriteName = "1239";
					break;
				}
				else
				{
					break;
				}
			}
			case 4:
			{
				if (this.m_Atlas6 != null)
				{
					uISprite.atlas = this.m_Atlas6;
					uISprite.spriteName = "1238";
					break;
				}
				else
				{
					break;
				}
			}
			case 5:
			{
				if (this.m_Icon3 != null)
				{
					uISprite.transform.localPosition = new Vector3(0f, 0f, -8f);
					uISprite.atlas = this.m_Icon3;
					uISprite.spriteName = _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.uItem).pSprite;
					break;
				}
				else
				{
					break;
				}
			}
			case 6:
			{
				if (this.m_Icon1 != null)
				{
					uISprite.transform.localPosition = new Vector3(0f, 0f, -6f);
					uISprite.atlas = this.m_Icon1;
					uISprite.spriteName = _GAMEDATA_<uint, _HERODATA_>.GetData(data.uHero).pSprite;
					uISprite.type = UISprite.Type.Inner;
					UIAtlas.Sprite sprite = uISprite.atlas.GetSprite(uISprite.spriteName);
					if (sprite != null)
					{
						// Crops the hero portrait to a 100-wide inner rect that starts 30 units
						// into the sprite. The edit is made on the atlas's sprite entry, so every
						// widget using that sprite sees it.
						sprite.inner.xMin = Mathf.Max(sprite.outer.xMin, sprite.outer.xMin - Mathf.RoundToInt(sprite.paddingLeft * sprite.outer.width) + 30f);
						sprite.inner.xMax = sprite.inner.xMin + 100f;
					}
					break;
				}
				else
				{
					break;
				}
			}
		}
		uISprite.UpdateUVs(true);
		uISprite.MakePixelPerfect();
		// Type 7 blocks stay inactive, but they are still tinted and stamped below.
		uISprite.gameObject.SetActive(type < 7);
		// Blocks 0 to Count-1 are claimed. With Count 5, blocks 0-4 are stamped and block 4 is the
		// newest; with Count over 30, every block is stamped.
		if (i <= this.m_Record.Count - 1)
		{
			uISprite.color = color32;
			UISprite component = (UnityEngine.Object.Instantiate(this.m_CachedStamp) as GameObject).GetComponent<UISprite>();
			if (this.m_Icon3 != null)
			{
				component.atlas = this.m_Atlas6;
			}
			component.transform.parent = this.m_Block[i].transform;
			component.transform.localPosition = new Vector3(0f, 0f, -9f);
			NGUITools.SetLayer(component.gameObject, this.m_Block[i].layer);
			// Marks the newest claimed day for the ShowStamp animation.
			if (!this.m_Browse && i == this.m_Record.Count - 1)
			{
				if (type < 7)
				{
					this.m_Photo = uISprite;
				}
				this.m_Show = component;
			}
		}
	}

	/// <summary>
	/// Shrinks the stamp from 10x to its own scale over 0.5 s, then waits 0.5 s. At 0.25 s the lerp
	/// factor is 0.5, so the scale is 5.5x.
	/// </summary>
	private IEnumerator ShowStamp()
	{
		Vector3 originalScale = this.m_Show.transform.localScale;
		Vector3 terminalScale = new Vector3(originalScale.x * 10f, originalScale.y * 10f, originalScale.z);
		float startTime = Time.time;
		while (Time.time - startTime < 0.5f)
		{
			this.m_Show.transform.localScale = Vector3.Lerp(terminalScale, originalScale, (Time.time - startTime) / 0.5f);
			yield return null;
		}
		this.m_Show.transform.localScale = originalScale;
		yield return new WaitForSeconds(0.5f);
		// Opens a tip only when the newest day is within the 30 blocks and has a visible icon;
		// otherwise it releases the lock.
		if (this.m_Record.Count <= 30 && this.m_Photo != null)
		{
			LoginSignTipControl loginSignTip = this.SetAward(this.m_Record.Count);
			loginSignTip.SetData(this.m_Photo, this.m_Description);
			loginSignTip.gameObject.SetActive(false);
			this.m_MainScreenControll.LoadNextWnd(loginSignTip);
		}
		else
		{
			MainScreenControll.g_Lock = false;
		}
	}

	private LoginSignTipControl SetAward(int day)
	{
		LoginSignTipControl component = LoginSignTipControl.Create();
		// day is 1-based. Day 3 reads row 3 in an odd month and row 33 in an even month, the same
		// halves SetBlock uses.
		_LOGINSIGNDATA_ data = _GAMEDATA_<uint, _LOGINSIGNDATA_>.GetData((uint)((this.m_RecordDate.Month % 2 == 1 ? day : day + 30)));
		if (data.uReputation != 0)
		{
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(714).pString, data.uReputation);
		}
		else if (data.uMoney != 0)
		{
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(715).pString, data.uMoney);
		}
		else if (data.uPoint != 0)
		{
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(716).pString, data.uPoint);
		}
		else if (data.uAP != 0)
		{
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(717).pString, data.uAP);
		}
		else if (data.uExp != 0)
		{
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(718).pString, data.uExp);
		}
		else if (data.uItem != 0)
		{
			// Items and heroes share format string 708 and differ only in the name passed in.
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(708).pString, _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.uItem).Name);
		}
		else if (data.uHero != 0)
		{
			// Must be set before SetData so the tip applies the hero crop.
			component.m_IsHero = true;
			this.m_Description = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(708).pString, _GAMEDATA_<uint, _HERODATA_>.GetData(data.uHero).pName);
		}
		return component;
	}

	public void SetRecord(TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD record)
	{
		this.m_Record = record;
	}

	private void BlockClick(GameObject go)
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		int day = 0;
		// The block's name gives the day. If the name does not parse, or the row has no reward,
		// the lock is released and nothing opens.
		if (int.TryParse(go.name, out day) && this.CheckLoginSign((uint)(this.m_RecordDate.Month % 2 == 1 ? day : day + 30)))
		{
			LoginSignTipControl tip = this.SetAward(day);
			// Puts a line for the day, from string 1024, in front of the reward text that SetAward
			// produced.
			this.m_Description = string.Concat(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1024).pString, day), "\n", this.m_Description);
			// Reuses the block's own icon, found through its ItemSet child, as the tip's picture.
			UISprite photo = go.GetComponentInChildren<ItemSet>().GetComponent<UISprite>();
			tip.SetData(photo, this.m_Description);
			tip.gameObject.SetActive(false);
			this.m_MainScreenControll.LoadNextWnd(tip);
			return;
		}
		MainScreenControll.g_Lock = false;
	}

	private bool CheckLoginSign(uint i)
	{
		_LOGINSIGNDATA_ data = _GAMEDATA_<uint, _LOGINSIGNDATA_>.GetData(i);
		// A missing row, or one with every reward field at zero, counts as no reward.
		return data != null && (data.uReputation != 0 || data.uMoney != 0 || data.uPoint != 0 || data.uAP != 0 || data.uExp != 0 || data.uItem != 0 || data.uHero != 0);
	}
}

public class LoginSignTipControl : BaseWnd
{
	private static string m_Path;

	public UISprite m_Photo;

	public UILabel m_Description;

	public bool m_IsHero;

	static LoginSignTipControl()
	{
		LoginSignTipControl.m_Path = "THSGUIEx/TitleWnd/LoginSignTip";
	}

	public LoginSignTipControl()
	{
	}

	public override void Back()
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		this.Leave(null);
	}

	public static LoginSignTipControl Create()
	{
		LoginSignTipControl component = (UnityEngine.Object.Instantiate(Resources.Load(LoginSignTipControl.m_Path)) as GameObject).GetComponent<LoginSignTipControl>();
		component.m_Instance = component.gameObject;
		return component;
	}

	public override void Leave(BaseWnd Next)
	{
		// Loads the next window before destroying itself.
		this.m_MainScreenControll.LoadNextWnd(Next);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void Open()
	{
		// The lock taken by the caller is released once the tip is open.
		MainScreenControll.g_Lock = false;
	}

	public override BaseWnd Resume()
	{
		if (this.m_Instance == null)
		{
			this.m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(LoginSignTipControl.m_Path)) as GameObject);
		}
		BaseWnd component = this.m_Instance.GetComponent<LoginSignTipControl>();
		component.m_Instance = this.m_Instance;
		return component;
	}

	/// <summary>
	/// Copies only the atlas and sprite name from the given sprite; m_IsHero must already be set to
	/// get the hero crop.
	/// </summary>
	public void SetData(UISprite photo, string description)
	{
		this.m_Photo.atlas = photo.atlas;
		this.m_Photo.spriteName = photo.spriteName;
		if (this.m_IsHero)
		{
			this.m_Photo.type = UISprite.Type.Inner;
			UIAtlas.Sprite sprite = this.m_Photo.atlas.GetSprite(this.m_Photo.spriteName);
			if (sprite != null)
			{
				sprite.inner.xMin = Mathf.Max(sprite.outer.xMin, sprite.outer.xMin - Mathf.RoundToInt(sprite.paddingLeft * sprite.outer.width) + 30f);
				sprite.inner.xMax = sprite.inner.xMin + 100f;
			}
		}
		this.m_Photo.MakePixelPerfect();
		this.m_Description.text = description;
	}
}

public class ServerSet : MonoBehaviour
{
	public UILabel m_ServerName;

	public TitleControll m_TitleControll;

	public _CONNECTION_ m_ConnectionData;

	public ServerSet()
	{
	}

	/// <summary>
	/// Does nothing without a TitleControll. Otherwise it shows the server name and stores the
	/// connection in TitleControll's static field, which is shared by all instances.
	/// </summary>
	private void ServerSelect()
	{
		if (this.m_TitleControll != null)
		{
			this.m_TitleControll.m_ServerNow.text = this.m_ServerName.text;
			TitleControll.m_ConnectionData = this.m_ConnectionData;
			this.m_TitleControll.OpenServerMenu();
		}
	}
}
