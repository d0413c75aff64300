/*
 * Fills one market entry: shows its price, an optional remaining-time label taken from a linked
 * activity, and creates hero and item previews inside fixed slot transforms. The market window
 * calls SetData once per entry, and later reads the two recorded fields back when the entry is
 * clicked.
 */
using UnityEngine;
using System;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MarketBtn : MonoBehaviour {
    public UILabel      m_Price;
    public UILabel      m_Limit;
    /// <summary>
    /// Slot parents for previews. They are filled in order, with heroes first and then items.
    /// </summary>
    public Transform[]  m_Trans;

    // Record
    public _MARKETDATA_     m_MarketData;
    /// <summary>
    /// Kept so the click handler can read the entry and its activity without querying the tables
    /// again; null means the entry has no time limit.
    /// </summary>
    public DB_ACTIVITY_DATA m_Activity;

    public void SetData(_MARKETDATA_ marketData, DB_ACTIVITY_DATA activity) {
        m_MarketData = marketData;
        m_Activity   = activity;

        // Set Price
        m_Price.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(530).pString, marketData.nPrice);

        // Set Activity
        m_Limit.gameObject.SetActive(activity != null);
        if (activity != null) {

            TimeSpan ts = activity.Remains(GData.ServerTime);
            // Only the largest non-zero unit is shown. For example, 1 day 5 hours gives the day
            // string with 1, and 0 days 3 hours 20 minutes gives the hour string with 3. A zero or
            // negative span falls through to the final string, which takes no argument.
            if (ts.Days > 0)
                m_Limit.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(218).pString, ts.Days);
            else if (ts.Hours > 0)
                m_Limit.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(219).pString, ts.Hours);
            else if (ts.Minutes > 0)
                m_Limit.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(220).pString, ts.Minutes);
            else if (ts.Seconds > 0)
                m_Limit.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(221).pString, ts.Seconds);
            else
                m_Limit.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(222).pString;
        }

        // Set Content
        int nIndex = 0;
        // Heroes and items share one slot counter. With 3 slots, 2 heroes and 4 items, both heroes
        // and only the first item are shown; the rest are dropped.
        for (int i = 0; (i < marketData.uHeros.Length) && (nIndex < m_Trans.Length); ++i) {
            HeroSet heroSet = ((GameObject)Instantiate(Resources.Load("THSGUIEx/HeroWnd/Hero")))
                .GetComponent<HeroSet>();
            // Setting the parent and then zeroing localPosition centres each preview on its slot.
            heroSet.transform.parent        = m_Trans[nIndex++];
            heroSet.transform.localPosition = Vector3.zero;
            heroSet.SetData(DB_HERO_DATA.CreateHero(marketData.uHeros[i], string.Empty));
        }

        for (int i = 0; (i < marketData.uItems.Length) && (nIndex < m_Trans.Length); ++i) {
            ItemSet itemSet = ((GameObject)Instantiate(Resources.Load("THSGUIex/ItemWnd/Item")))
                .GetComponent<ItemSet>();
            itemSet.transform.parent        = m_Trans[nIndex++];
            itemSet.transform.localPosition = Vector3.zero;
            itemSet.SetData(DB_ITEM_DATA.CreateItem(marketData.uItems[i], string.Empty));
        }
    }
}
