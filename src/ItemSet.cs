/*
 * Displays one inventory item as a set of optional sprite and label widgets, and routes UI input
 * on it to delegates supplied by the caller. SetData stores the item, assigns sprites from one
 * atlas that all instances share, and fills the value text. It then runs SetSelect and SetMark,
 * which decide the tint that SetColor applies. LateUpdate hides child sprites that the panel culls
 * and, when effects are on, flickers the value and selection labels. A long press waits
 * m_PressWaitTime, then disables the collider and the drag content; OnClick, OnDrag and OnRelease
 * turn them back on.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class ItemSet : MonoBehaviour {
	//--------------------------------------------------------------------------------------------
	// 常數定義
	private const string BG_SPRITE_NAME = "1092";
	private const string BG_RANK_SPRITE_NAME = "1117";
	private const string ITEM_LOCK_SPRITE_NAME = "0033";
	private const string HERO_EQUIP_SPRITE_NAME = "1218";

	//--------------------------------------------------------------------------------------------
	// 快取用物件(因為特效或資料會需要常動態反應, 所以就不設為常數)
	private static UIAtlas m_ItemAtlas = null;

	//--------------------------------------------------------------------------------------------
	// 物件註冊
	public UISprite m_Background = null;
	public UISprite m_RankBG = null;
	public UISprite m_Photo = null;
	public UISprite m_Rank = null;			// 等級圖
	public UISprite m_Element = null;		// 屬性
	public UISprite m_Lock = null;			// 鎖定
	public UISprite m_Equip = null;			// 隊伍中的裝備
	public UILabel m_Value = null;
	public UILabel m_MarkMsg = null;

	public bool m_OpenEffect = false;
	public float m_FlickerSpeed = 5f;
	public float m_MarkMsgFlickerSpacing = 3f;
	
	public UnityEngine.BoxCollider m_BoxCollider = null;
	public UIDragPanelContents m_DragContent = null;

	//--------------------------------------------------------------------------------------------
	// 相關屬性宣告
	public DB_ITEM_DATA m_ItemData = null;
	/// <summary>
	/// True when m_FilterFunc accepts this item; it blocks clicks and wins over selection in
	/// SetColor.
	/// </summary>
	private bool m_Mark = false;
	private bool m_SelectMark = false;			// 取得被選狀態
	public Vector3 m_LocalCenter = Vector3.zero;
	private UIPanel m_Panel = null;
	private bool m_IsEffect = false;
	public long m_ItemUID = -1;					// 裝備道具UID
	public int m_SelectNumber = 0;				// 被選次數
	private string m_ValueStr1 = string.Empty;
	private string m_ValueStr2 = string.Empty;
	public float m_PressWaitTime = 1.5f;
	/// <summary>
	/// Static, so the pause between selection-label pulses is timed once and shared by every
	/// instance.
	/// </summary>
	private static float m_MarkStartTime = 0f;

	// 屬性取出設定
	public Vector3 Center {
		set {m_LocalCenter = value;}
		get {return m_LocalCenter;}
	}

	// 事件用Delegate
	public delegate void Click(ItemSet nowItem);
	public delegate void Release();
	public delegate void Press(ItemSet nowItem);
	public delegate void Drag(Vector2 Delta);
	public delegate bool Filter(ItemSet nowItem);

	public Click m_ClickFunc = null;
	public Release m_ReleaseFunc = null;
	public Press m_PressFunc = null;
	public Drag m_DragFunc = null;
	public Filter m_FilterFunc = null;

	// 複製新的物件
	public ItemSet Clone() {
		// The clone sits on the same GameObject and shares the same widget references; item data
		// and delegates are not copied.
		ItemSet newItem = gameObject.AddComponent<ItemSet>();

		// 指定註冊用物件
		newItem.m_Background = m_Background;
		newItem.m_RankBG = m_RankBG;
		newItem.m_Photo = m_Photo;
		newItem.m_Rank = m_Rank;
		newItem.m_Element = m_Element;
		newItem.m_Lock = m_Lock;
		newItem.m_Equip = m_Equip;
		newItem.m_Value = m_Value;
		newItem.m_MarkMsg = m_MarkMsg;
		newItem.m_BoxCollider = m_BoxCollider;
		newItem.m_DragContent = m_DragContent;

		// 指定參數值
		newItem.m_PressWaitTime = m_PressWaitTime;
		newItem.m_OpenEffect = m_OpenEffect;
		newItem.m_FlickerSpeed = m_FlickerSpeed;
		newItem.m_MarkMsgFlickerSpacing = m_MarkMsgFlickerSpacing;

		// 關閉Script (預設為關閉, 相關事件會自行判斷是否開啟)
		newItem.enabled = false;

		// 回傳
		return(newItem);
	}

	//==============================================================================================================
	void LateUpdate() {
		if( m_Background != null && m_Panel != null ) {
			if( m_Panel.CheckVisibility ) {
				// Child sprites follow the background: if the panel culls the background they all
				// get alpha 0, otherwise 1.
				m_Background.alpha = 1;
				float visibility = m_Panel.IsVisible( m_Background ) ? 1.0f : 0.0f;

				if ( m_RankBG != null ) {
					m_RankBG.alpha = visibility;
				}

				if ( m_Photo != null ) {
					m_Photo.alpha = visibility;
				}

				if ( m_Rank != null ) {
					m_Rank.alpha = visibility;
				}

				if ( m_Element != null ) {
					m_Element.alpha = visibility;
				}

				if ( m_Lock != null ) {
					m_Lock.alpha = visibility;
				}

				if ( m_Equip != null ) {
					m_Equip.alpha = visibility;
				}
			}
		}

		if( m_OpenEffect ) {
			// 效果光增值特效
			if( m_IsEffect ) {
				// Time is taken modulo m_FlickerSpeed and scaled to a full sine period. With speed
				// 5 and 1.25s elapsed the phase is 0.5π, so sin is 1 and the label shows
				// m_ValueStr1 in opaque white. Between 2.5s and 5s sin is negative, so m_ValueStr2
				// shows in green. Subtracting the global base time keeps instances that read the
				// same base in step.
				float sinValue = Mathf.Sin( ( Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime ) % m_FlickerSpeed / ( m_FlickerSpeed * 0.5f ) * Mathf.PI );
				if( sinValue > 0 ) {
					m_Value.color = new Color( 1, 1, 1, Mathf.Abs(sinValue) );
					m_Value.text = m_ValueStr1;
				}
				else {
					m_Value.color = new Color( 0, 1, 0, Mathf.Abs(sinValue) );
					m_Value.text = m_ValueStr2;
				}
			}
			// 被選一次的次數累計說明閃光效果
			if( !m_SelectMark && m_MarkMsg != null && m_MarkMsg.text != string.Empty ) {
				float sinValue = Mathf.Sin( ( Time.realtimeSinceStartup + m_MarkMsgFlickerSpacing ) % m_FlickerSpeed / ( m_FlickerSpeed * 0.5f ) * Mathf.PI );

				// After m_MarkMsgFlickerSpacing seconds since the last shared reset, the label
				// pulses during the positive half-wave. The first negative sample hides it and
				// restarts the pause.
				if( Time.realtimeSinceStartup - m_MarkStartTime >= m_MarkMsgFlickerSpacing ) {
					if( sinValue > 0 ) {
						m_MarkMsg.color = new Color( 1, 1, 1, Mathf.Abs(sinValue) );
					}
					else {
						m_MarkMsg.color = new Color( 1, 1, 1, 0.01f );
						m_MarkStartTime = Time.realtimeSinceStartup;
					}
				}
				else {
					m_MarkMsg.color = new Color( 1, 1, 1, 0.01f );
				}
			}
		}
	}

	//==============================================================================================================
	// 設定道具資料並更新顯示
	public void SetData( DB_ITEM_DATA itemData ) {
		// A null item leaves the earlier data and display as they are.
		if( itemData == null ) {
			return;
		}
		
		// 指定道具資料
		m_ItemData = itemData;
		// Kept apart from m_ItemData so callers can read the UID directly.
		m_ItemUID = m_ItemData.UniqID;

		// 掛入道具共用圖集
		if( m_ItemAtlas == null ) {
			m_ItemAtlas = GData.dataLoadManager.LoadObject( "Data/"  + "icon3" + "/" + "icon3" ).GetComponent<UIAtlas>();
		}

		if( m_Background ) {
			m_Background.atlas = m_ItemAtlas;
			m_Background.spriteName = BG_SPRITE_NAME;
			m_Background.MakePixelPerfect();
		}

		if( m_RankBG ) {
			m_RankBG.atlas = m_ItemAtlas;
			byte itemRank = ((DB_ITEM_DATA) m_ItemData).ItemData.Rank;
			m_RankBG.spriteName = BG_RANK_SPRITE_NAME;

			m_RankBG.MakePixelPerfect();
		}
		
		if( m_Photo ) {
			m_Photo.atlas = m_ItemAtlas;
			// An empty sprite name in the item data falls back to the "1108" sprite.
			m_Photo.spriteName = ( ( DB_ITEM_DATA ) m_ItemData ).ItemData.pSprite != string.Empty ? ( ( DB_ITEM_DATA ) m_ItemData ).ItemData.pSprite : "1108";
			
			m_Photo.MakePixelPerfect();
		}
		
		if( m_Rank ) {
			m_Rank.atlas = m_ItemAtlas;
			byte itemRank = ((DB_ITEM_DATA) m_ItemData).ItemData.Rank;

			// 依等級取得相對應的 icon sprite name
			switch( itemRank ) {
			case 1:
				m_Rank.spriteName = "1203";
				break;
			case 2:
				m_Rank.spriteName = "1204";
				break;
			case 3:
				m_Rank.spriteName = "1205";
				break;
			case 4:
				m_Rank.spriteName = "1206";
			    break;
			case 5:
			    m_Rank.spriteName = "1207";
			    break;
			case 6:
			    m_Rank.spriteName = "1208";
			    break;
			case 7:
			    m_Rank.spriteName = "1209";
			    break;
			case 8:
			    m_Rank.spriteName = "1210";
			    break;
			case 9:
			    m_Rank.spriteName = "1211";
			    break;
			case 10:
			    m_Rank.spriteName = "1215";
			    break;
			case 11:
			    m_Rank.spriteName = "1216";
			    break;
			case 12:
				m_Rank.spriteName = "1217";
				break;
			default:
				m_Rank.spriteName = "1203";
				break;
			}
			
			m_Rank.MakePixelPerfect();
		}
		
		if( m_Element ) {
			m_Element.atlas = m_ItemAtlas;
			m_Element.spriteName = TELRELIN.GameData._ITEMDATA_.GetElement( ( ( DB_ITEM_DATA ) m_ItemData ).ItemData.Element );

			m_Element.MakePixelPerfect();
		}

		if( m_Lock ) {
			m_Lock.atlas = m_ItemAtlas;
			m_Lock.spriteName = ITEM_LOCK_SPRITE_NAME;

			m_Lock.MakePixelPerfect();

			// 依照目前資料判斷是否鎖定
			m_Lock.gameObject.SetActive( m_ItemData.IsLock() );
		}
		
		if( m_Equip ) {
			m_Equip.atlas = m_ItemAtlas;
			m_Equip.spriteName = HERO_EQUIP_SPRITE_NAME;

			m_Equip.MakePixelPerfect();

			// 依照目前資料判斷是否裝備於隊伍中
			m_Equip.gameObject.SetActive( GData.PlayerParams.m_HeroItems.ContainsKey( m_ItemData.UniqID ) );
		}

		if( m_Value != null ) {
			SetValue();
		}

		// SetSelect must run before SetMark, because SetMark ends in SetColor, which reads
		// m_SelectMark.
		SetSelect();
		SetMark();
	}

	private void SetValue() {
		// At the level limit the first text joins string 109 and string 418 with a space.
		// Otherwise it is string 109, a dot and the level, e.g. "<109>.7" for level 7.
		if( m_ItemData.Level == m_ItemData.GetLevelLimit() ) {
			m_ValueStr1 = TELRELIN.GameData._GAMEDATA_<uint,TELRELIN.GameData._STRINGDATA_>.GetData( 109 ).pString + " " + TELRELIN.GameData._GAMEDATA_<uint,TELRELIN.GameData._STRINGDATA_>.GetData( 418 ).pString;
		}
		else {
			m_ValueStr1 = TELRELIN.GameData._GAMEDATA_<uint,TELRELIN.GameData._STRINGDATA_>.GetData( 109 ).pString + "." + m_ItemData.Level.ToString();
		}

		m_Value.text = m_ValueStr1;
		m_Value.color = Color.white;

		// The saved sort order decides whether a second text is made. Orders 1 to 4 and unknown
		// values show only the level text. Orders 5 to 8 turn on the flicker so the matching stat
		// alternates with it.
		switch( PlayerPrefs.GetInt( "ItemOrder" ) ) {
			// 依等級排序
			case 1: {
				m_IsEffect = false;
				m_Value.text = m_ValueStr1;
				break;
			}

			// 依稀有度排序
			case 2: {
				m_IsEffect = false;
				m_Value.text = m_ValueStr1;
				break;
			}
			
			// 依屬性排序
			case 3: {
				m_IsEffect = false;
				m_Value.text = m_ValueStr1;
				break;
			}
			
			// 依到手時間遠近排序
			case 4: {
				m_IsEffect = false;
				m_Value.text = m_ValueStr1;
				break;
			}
			
			// HP
			case 5: {
				m_IsEffect = true;
				// m_Value.text stays as m_ValueStr1 here; LateUpdate switches to this string only
				// while m_OpenEffect is set.
				m_ValueStr2 = m_ItemData.Attr.nMaxHP.ToString();

				break;
			}
				
			// 攻擊力
			case 6: {
				m_IsEffect = true;
				m_ValueStr2 = m_ItemData.Attr.nATK.ToString();

				break;
			}
				
			// 恢復力
			case 7: {
				m_IsEffect = true;
				m_ValueStr2 = m_ItemData.Attr.nResume.ToString();

				break;
			}
				
			// 防禦力
			case 8: {
				m_IsEffect = true;
				m_ValueStr2 = m_ItemData.Attr.nDEF.ToString();

				break;
			}

			default: {
				m_IsEffect = false;
				m_Value.text = m_ValueStr1;
				break;
			}
		}

	}

	/// <summary>
	/// Re-runs SetData with the stored item, so sprites, lock and equip state, value text and tint
	/// are all rebuilt.
	/// </summary>
	public void Refresh() {
		// 作道具資料刷新
		SetData( m_ItemData );
	}
	
	//==============================================================================================================
	// 設置被選中效果
	public void SetSelect() {
		// 設置被選中的訊息
		m_SelectMark = ( m_SelectNumber > 0 ) ? true : false;
		if( m_MarkMsg ) {
			// A count of 2 shows "2"; a count of 0 leaves the text empty.
			m_MarkMsg.text = ( m_SelectNumber > 0 ) ? m_SelectNumber.ToString() : string.Empty;
			m_MarkMsg.color = new Color32( 0xff, 0xb9, 0x00, 0xff );
		}
	}

	//==============================================================================================================
	// 設置標記效果
	public void SetMark() {
		// 依照FilterFunc的条件方式判断是否有被染上modify效果
		m_Mark = ( m_FilterFunc != null ) && m_FilterFunc( this ) ? true : false;
		
		SetColor();
	}
	
	//==============================================================================================================
	// 設置顏色
	private void SetColor() {
		Color modifyColor;
		
		// 當標上mark時, 底色設定為 "不許選中" 的顏色
		if( m_Mark ) {
			// Marked takes precedence: a marked item is tinted this grey even when it is also
			// selected.
			modifyColor = new Color32( 0x4c,0x4c,0x4c,0xff );
		}
		// 當被選中時, 底色設定為 "暗色" 的顏色
		else if( m_SelectMark ) {
			modifyColor = new Color32( 0x38,0x38,0x38,0xff );
		}
		// 其他情況, 底色設定為預設底色: 白色
		else {
			modifyColor = Color.white;
		}
		
		// 指定顏色
		if( m_Background != null ) {m_Background.color = modifyColor;}
		if( m_RankBG != null ) {m_RankBG.color = modifyColor;}
		if( m_Photo != null ) {m_Photo.color = modifyColor;}
		if( m_Rank != null ) {m_Rank.color = modifyColor;}
		if( m_Element != null ) {m_Element.color = modifyColor;}
		if( m_Lock != null ) {m_Lock.color = modifyColor;}
		if( m_Equip != null ) {m_Equip.color = modifyColor;}
	}

	//==============================================================================================================
	// 滑動拖曳事件處理
	private void OnDrag( Vector2 Delta ) {
		if( !enabled ) {
			return;
		}

		if( m_DragFunc != null ) {
			// 此項事件設置為on才會有正常反應
			if( m_DragContent == null || ( m_DragContent != null && m_DragContent.enabled ) ) {
				m_DragFunc( Delta );
			}
		}
		
		// Stops a pending long-press wait so that dragging never ends in m_PressFunc.
		StopAllCoroutines();

		if( m_BoxCollider != null ) {
			m_BoxCollider.enabled = true;
		}
	}

	//==============================================================================================================
	// 當滑鼠點擊事件處理
	private void OnClick() {
		if( !enabled ) {
			return;
		}

		// Marked items and slots without data ignore clicks.
		if( !m_Mark && m_ClickFunc != null && m_ItemData != null ) {
			// 此項事件設置為on才會有正常反應
			if( m_BoxCollider == null || ( m_BoxCollider != null && m_BoxCollider.enabled ) ) {
				m_ClickFunc( this );
			}
		}

		if( m_BoxCollider != null ) {
			m_BoxCollider.enabled = true;
		}
	}
	
	//==============================================================================================================
	// 當滑鼠放開事件處理
	private void OnRelease() {
		if( !enabled ) {
			return;
		}
		
		if( m_ReleaseFunc != null ) {
			// 此項事件設置為on才會有正常反應
			if( m_BoxCollider == null || ( m_BoxCollider != null && m_BoxCollider.enabled ) ) {
				m_ReleaseFunc();
			}
		}

		// 停止按壓時的倒數計時
		StopAllCoroutines();

		// 開啟回復可以使用的狀態
		if( m_DragContent != null) {
			m_DragContent.enabled = true;
		}
	}

	//==============================================================================================================
	// 當滑鼠按壓事件處理
	private IEnumerator OnPress( bool IsPress ) {
		if( !enabled ) {
			yield break;
		}

		// Only a press-down with a handler and data starts the wait; the release call (IsPress
		// false) does nothing here.
		if( m_PressFunc != null && m_ItemData != null && IsPress ) {
			// 等待按壓時間
			float start = Time.realtimeSinceStartup;
			// Polls real time each frame, so the wait is not affected by Time.timeScale. OnDrag
			// and OnRelease call StopAllCoroutines, which ends this wait if it runs as a coroutine
			// of this component.
			while( Time.realtimeSinceStartup - start < m_PressWaitTime ) { yield return null; }
			
			// 暫時關閉抬起事件及滑動拖曳
			if( m_BoxCollider != null ) {
				m_BoxCollider.enabled = false;
			}
			
			// 關閉可以使用的狀態
			if( m_DragContent != null) {
				m_DragContent.enabled = false;
			}				
			
			// Called only after the full wait and after input is locked; OnClick, OnDrag or
			// OnRelease unlock it.
			m_PressFunc( this );
		}
	}
}
