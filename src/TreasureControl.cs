/*
 * Reveals one reward. Open waits for Start's initial shrink, then picks an icon for a hero, item,
 * reputation or money, in that priority. It grows the award's parent to full size over
 * m_LightSpeed seconds, waits m_NextWaitForSecond and calls the end callback. Jump stops that and
 * shows the same final icon at once.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class TreasureControl : MonoBehaviour {
	public enum Type : byte
	{
		hero = 0,
		item
	}
	public UISprite m_Background;
	public UISprite m_Award;
	public UISprite m_AwardBG;
	
	public delegate void EndEvent();
	public EndEvent m_EndEventFunc;
	public delegate void HeroDetail(DB_HERO_DATA Hero);
	public HeroDetail m_HeroDetailFunc;
	public delegate void ItemDetail(DB_ITEM_DATA Item);
	public ItemDetail m_ItemDetailFunc;
	
	[HideInInspector]public DB_HERO_DATA m_Hero;
	[HideInInspector]public DB_ITEM_DATA m_Item;
	[HideInInspector]public int m_Reputation;
	[HideInInspector]public int m_Money;
	
	public float m_LightSpeed = 1.0f;
	public float m_NextWaitForSecond;
	
	private float m_StartTime;
	private bool  m_WaitStart;
	public Type m_Type;
	
	void Start()
	{
		m_Award.gameObject.SetActive(false);
		m_Award.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		m_AwardBG.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		// Open polls this flag, so it never sets icons or scales before these initial scales are
		// applied.
		m_WaitStart = true;
			
	}
	
	IEnumerator Open()
	{
		while(m_WaitStart == false)
		{
			yield return null;
		}
		m_Award.gameObject.SetActive(true);
		if(m_Hero != null && m_Hero.HeroData != null)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
			m_Award.spriteName = m_Hero.HeroData.pSprite;
			m_Award.type = UISprite.Type.Inner;
			UIAtlas.Sprite sp = m_Award.atlas.GetSprite(m_Award.spriteName);
			if(sp != null)
			{
				// Narrows the inner rect to a 100-pixel band starting 30 pixels past the left
				// padding, clamped to the outer edge. With outer xMin 0, paddingLeft 0.1 and width
				// 200, xMin is max(0, -20 + 30) = 10 and xMax is 110.
				sp.inner.xMin = Mathf.Max(sp.outer.xMin, sp.outer.xMin - Mathf.RoundToInt(sp.paddingLeft * sp.outer.width) + 30);
				sp.inner.xMax = sp.inner.xMin + 100;
			}
			m_Award.UpdateUVs(true);
			m_Award.MakePixelPerfect();
			
		}
		else if(m_Item != null)
		{
			GameObject flag = GData.dataLoadManager.LoadObject(m_Item.ItemData.pAtlas);
			if(flag != null)
			{
				m_Award.atlas = flag.GetComponent<UIAtlas>();
				m_Award.spriteName = m_Item.ItemData.pSprite;
				m_Award.MakePixelPerfect();
				// The bool cast uses Unity's object test, so a missing or destroyed background is
				// skipped.
				if((bool)m_AwardBG)
				{
					m_AwardBG.atlas = flag.GetComponent<UIAtlas>();
					byte Quality = m_Item.ItemData.Rank;
					m_AwardBG.spriteName = "1117";
					m_AwardBG.MakePixelPerfect();
				}
			}
		}
		else if(m_Reputation > 0)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
			m_Award.spriteName = "reputation";
			m_Award.MakePixelPerfect();
		}
		else if(m_Money > 0)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
			m_Award.spriteName = "money";
			m_Award.MakePixelPerfect();
		}
		else
		{
			m_Award.gameObject.SetActive(false);
		}
		
		m_StartTime = Time.time;
		float fFactor;
		// With m_LightSpeed at zero the loop never runs, and the scale lands straight on 1 below.
		while(Time.time - m_StartTime < m_LightSpeed)
		{
			fFactor = (Time.time - m_StartTime) / m_LightSpeed;
			m_Award.transform.parent.gameObject.transform.localScale = Vector3.Lerp(new Vector3(0.1f, 0.1f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), fFactor);
			yield return new WaitForEndOfFrame();
		}
		m_Award.transform.parent.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		yield return new WaitForSeconds(m_NextWaitForSecond);
		
		End();
	}
	
	void End()
	{
		if(m_EndEventFunc != null)
			m_EndEventFunc();
	}
	
	public void Jump()
	{
		// Stopping Open first keeps it from overwriting the final scale or calling End later; Jump
		// itself never calls End.
		StopAllCoroutines();
		m_Award.gameObject.SetActive(true);
		if(m_Hero != null && m_Hero.HeroData != null)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
			m_Award.spriteName = m_Hero.HeroData.pSprite;
			m_Award.type = UISprite.Type.Inner;
			UIAtlas.Sprite sp = m_Award.atlas.GetSprite(m_Award.spriteName);
			if(sp != null)
			{
				sp.inner.xMin = Mathf.Max(sp.outer.xMin, sp.outer.xMin - Mathf.RoundToInt(sp.paddingLeft * sp.outer.width) + 30);
				sp.inner.xMax = sp.inner.xMin + 100;
			}
			m_Award.UpdateUVs(true);
			m_Award.MakePixelPerfect();
			
		}
		else if(m_Item != null)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject(m_Item.ItemData.pAtlas).GetComponent<UIAtlas>();
			m_Award.spriteName = m_Item.ItemData.pSprite;
			m_Award.MakePixelPerfect();
		}
		else if(m_Reputation > 0)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
			m_Award.spriteName = "reputation";
			m_Award.MakePixelPerfect();
		}
		else if(m_Money > 0)
		{
			m_Award.atlas = GData.dataLoadManager.LoadObject("Data/icon3/icon3").GetComponent<UIAtlas>();
			m_Award.spriteName = "money";
			m_Award.MakePixelPerfect();
		}
		else
		{
			m_Award.gameObject.SetActive(false);
		}
		
		m_Award.transform.parent.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Falls back to ending the reveal when there is no hero or no detail callback.
	/// </summary>
	void ShowDetail()
	{
		if(m_HeroDetailFunc != null && m_Hero != null)
		{
			m_HeroDetailFunc(m_Hero);
		}
		else
		{
			 End();
		}
	}
}
