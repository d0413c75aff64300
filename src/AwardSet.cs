/*
 * Fills one award row: a name, a condition text and up to five reward slots, each a sprite with an
 * optional count label. Both SetData overloads hide every slot, then call SetBlock once per reward
 * in a fixed order: reputation, money, point, AP, experience, items, heroes. Each reward takes the
 * next free slot. The m_hasAward flags are the state that SetData resets and SetBlock reads.
 * ClickEvent passes the stored award ID to m_ClickFunc.
 */
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class AwardSet : MonoBehaviour
{
	public delegate void Click(uint AwardID);

	private const int MAX_AWARD = 5;

	public GameObject m_Mark;

	public UILabel m_AwardName;

	public UILabel m_AwardCondition;

	public UILabel[] m_AwardCounts = new UILabel[5];

	public UISprite[] m_AwardPhotos = new UISprite[5];

	public BoxCollider m_BoxCollider;

	/// <summary>
	/// Static, so one list is shared by every AwardSet, and OnDestroy on any instance destroys and
	/// clears all of it.
	/// </summary>
	private static SortedList<string, Material> m_Mats = new SortedList<string, Material>();

	private uint m_AwardID;

	private bool[] m_hasAward = new bool[5];

	public Click m_ClickFunc;

	public void SetData(uint AwardID)
	{
		_AWARDDATA_ data = _GAMEDATA_<uint, _AWARDDATA_>.GetData(AwardID);
		// An unknown ID returns early and leaves the previous award's labels and slots on screen.
		if (data == null)
		{
			return;
		}
		m_AwardID = AwardID;
		m_AwardName.text = data.Name;
		m_AwardCondition.text = data.Condition;
		// Resetting first keeps rewards from an earlier call from lingering when the row is
		// reused.
		for (int i = 0; i < 5; i++)
		{
			m_hasAward[i] = false;
			m_AwardPhotos[i].gameObject.SetActive(false);
			m_AwardCounts[i].gameObject.SetActive(false);
		}
		// Example: Reputation 10, Money 0, Exp 50 and one item fill slots 0, 1 and 2 in that
		// order; rewards past the fifth slot are dropped.
		if (data.Reputation > 0)
		{
			SetBlock(data.Reputation, 1);
		}
		if (data.Money > 0)
		{
			SetBlock(data.Money, 2);
		}
		if (data.Point > 0)
		{
			SetBlock(data.Point, 3);
		}
		if (data.AP > 0)
		{
			SetBlock(data.AP, 4);
		}
		if (data.Exp > 0)
		{
			SetBlock(data.Exp, 5);
		}
		for (int j = 0; j < data.Item.Length; j++)
		{
			SetBlock(data.Item[j], 6);
		}
		for (int k = 0; k < data.Hero.Length; k++)
		{
			SetBlock(data.Hero[k], 7);
		}
		// When IsGetAward returns false, the collider is turned off so the row takes no clicks,
		// and the mark is shown.
		if (!GData.PlayerParams.IsGetAward(AwardID, false))
		{
			if ((bool)m_BoxCollider)
			{
				m_BoxCollider.enabled = false;
			}
			if ((bool)m_Mark)
			{
				m_Mark.SetActive(true);
			}
		}
		else
		{
			m_Mark.SetActive(false);
		}
	}

	/// <summary>
	/// Activity awards carry a single item ID and a single hero ID, each added only when nonzero;
	/// the mark is always hidden and the collider is left unchanged.
	/// </summary>
	public void SetData(DB_ACTIVITYAWARD_DATA ActivityAward)
	{
		m_AwardID = ActivityAward.UniqID;
		m_AwardName.text = ActivityAward.Name;
		m_AwardCondition.text = ActivityAward.Condition;
		for (int i = 0; i < 5; i++)
		{
			m_hasAward[i] = false;
			m_AwardPhotos[i].gameObject.SetActive(false);
			m_AwardCounts[i].gameObject.SetActive(false);
		}
		if (ActivityAward.Reputation > 0)
		{
			SetBlock(ActivityAward.Reputation, 1);
		}
		if (ActivityAward.Money > 0)
		{
			SetBlock(ActivityAward.Money, 2);
		}
		if (ActivityAward.Point > 0)
		{
			SetBlock(ActivityAward.Point, 3);
		}
		if (ActivityAward.AP > 0)
		{
			SetBlock(ActivityAward.AP, 4);
		}
		if (ActivityAward.Exp > 0)
		{
			SetBlock(ActivityAward.Exp, 5);
		}
		if (ActivityAward.Item > 0)
		{
			SetBlock(ActivityAward.Item, 6);
		}
		if (ActivityAward.Hero > 0)
		{
			SetBlock(ActivityAward.Hero, 7);
		}
		m_Mark.SetActive(false);
	}

	/// <summary>
	/// Uses the first slot not yet marked and then stops, so each call fills at most one slot.
	/// Types 1 to 5 always claim the slot and show data as a count; types 6 and 7 claim it only
	/// when the item or hero record for data exists.
	/// </summary>
	private void SetBlock(uint data, int type)
	{
		for (int i = 0; i < 5; i++)
		{
			if (m_hasAward[i])
			{
				continue;
			}
			switch (type)
			{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				m_hasAward[i] = true;
				m_AwardCounts[i].text = data.ToString();
				m_AwardCounts[i].gameObject.SetActive(true);
				break;
			}
			switch (type)
			{
			case 1:
				m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
				m_AwardPhotos[i].spriteName = "1235";
				break;
			case 2:
				m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
				m_AwardPhotos[i].spriteName = "1237";
				break;
			case 3:
				m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
				m_AwardPhotos[i].spriteName = "1236";
				break;
			case 4:
				m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
				m_AwardPhotos[i].spriteName = "1239";
				break;
			case 5:
				m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Atlas/atlas6").GetComponent<UIAtlas>();
				m_AwardPhotos[i].spriteName = "1238";
				break;
			case 6:
			{
				_ITEMDATA_ data2 = _GAMEDATA_<uint, _ITEMDATA_>.GetData(data);
				if (data2 != null)
				{
					m_hasAward[i] = true;
					m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject(data2.pAtlas).GetComponent<UIAtlas>();
					m_AwardPhotos[i].spriteName = data2.pSprite;
					m_AwardPhotos[i].transform.localPosition = new Vector3(0f, 0f, -6f);
				}
				break;
			}
			case 7:
			{
				_HERODATA_ dataBase = _GAMEDATA_<uint, _HERODATA_>.GetData(data);
				if (dataBase != null)
				{
					m_hasAward[i] = true;
					m_AwardPhotos[i].atlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
					m_AwardPhotos[i].spriteName = dataBase.pSprite;
					m_AwardPhotos[i].transform.localPosition = new Vector3(0f, 0f, -8f);
					m_AwardPhotos[i].type = UISprite.Type.Inner;
					UIAtlas.Sprite sprite = m_AwardPhotos[i].atlas.GetSprite(m_AwardPhotos[i].spriteName);
					if (sprite != null)
					{
						// Narrows the inner rectangle to 100 units, starting 30 past the padded
						// edge but never left of outer.xMin. Example: outer.xMin 0 and width 200
						// with paddingLeft 0 give 30 to 130; with paddingLeft 0.25 they give
						// max(0, -20) = 0 to 100.
						sprite.inner.xMin = Mathf.Max(sprite.outer.xMin, sprite.outer.xMin - Mathf.RoundToInt(sprite.paddingLeft * sprite.outer.width) + 30f);
						sprite.inner.xMax = sprite.inner.xMin + 100f;
					}
					m_AwardPhotos[i].UpdateUVs(true);
				}
				break;
			}
			}
			m_AwardPhotos[i].MakePixelPerfect();
			m_AwardPhotos[i].gameObject.SetActive(true);
			break;
		}
	}

	private void ClickEvent()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc(m_AwardID);
		}
		// The lock release starts whether or not a callback is set.
		StartCoroutine(GData.PlayerParams.ReleaseLock());
	}

	private void OnDestroy()
	{
		foreach (Material value in m_Mats.Values)
		{
			UnityEngine.Object.Destroy(value);
		}
		m_Mats.Clear();
	}
}
