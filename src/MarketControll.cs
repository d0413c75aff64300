/*
 * Market window: builds one button per market table entry, hides entries whose market activity has
 * expired, and attaches the live activity to the rest. It then handles buying and leaving. Init
 * clones the template button into the grid. OnBuyMarket records the clicked entry in m_BuyMarket,
 * so that the confirmation callback OnBuyMarketOK can post the purchase packet for that same
 * entry. Leaving passes this object to the main screen for deletion, along with the next window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MarketControll : BaseWnd {

    public MarketBtn   m_CachedMarketBtn;
    public Transform   m_Grid;

    // Records
    private _MARKETDATA_ m_BuyMarket;

    public static BaseWnd Create() {
        MarketControll wnd = ((GameObject)Instantiate
            (Resources.Load("THSGUIEx/ShopWnd/MarketWnd")))
            .GetComponent<MarketControll>();
        wnd.m_Instance = wnd.gameObject;
        return wnd;
    }

    protected override void Init() {
        // Delete Cached Items
        foreach (Transform obj in m_Objs)
            Destroy(obj.gameObject);
        m_Objs.Clear();

        // Get valid activity
        SortedList<uint, DB_ACTIVITY_DATA> m_MarketActivity = new SortedList<uint, DB_ACTIVITY_DATA>();
        HashSet<uint>                      m_InvalidType    = new HashSet<uint>();
        // Only the first market activity seen for each target counts. An active one goes into
        // m_MarketActivity, and an inactive one marks the target invalid. A target marked invalid
        // stays hidden even if a later activity for it is active, because the invalid check below
        // runs first.
        foreach (DB_ACTIVITY_DATA activity in GData.PlayerParams.m_Activities) {
            // Invalid type
            if (activity.type != (ushort)TELRELIN._ActivityType._MARKET)
                continue;

            // Repated invalid target id
            if (m_MarketActivity.ContainsKey(activity.target))
                continue;

            // Record Vaild Activity
            if (activity.IsActive(GData.ServerTime))
                m_MarketActivity.Add(activity.target, activity);
            else
                m_InvalidType.Add(activity.target);
        }

        // Print datas
        for (int i = 0; ; ++i) {
            // Walks the market table by index until a null entry ends the loop.
            _MARKETDATA_ m_MarketData = _GAMEDATA_<uint, _MARKETDATA_> .GetByIndex(i);
            if (m_MarketData == null)
                break;

            if (m_InvalidType.Contains(m_MarketData.id))
                continue;

            DB_ACTIVITY_DATA m_Activity;
            // Entries with no activity get null, which hides the time label in MarketBtn.SetData.
            if (!m_MarketActivity.TryGetValue(m_MarketData.id, out m_Activity))
                m_Activity = null;

            MarketBtn newBtn    = (MarketBtn)Instantiate(m_CachedMarketBtn);
            newBtn.transform.parent        = m_Grid;
            // Each button sits 250 units below the previous one. For example, the third button
            // (count 2) goes to y = -500.
            newBtn.transform.localPosition = Vector3.down * m_Objs.Count * 250;
            newBtn.gameObject.SetActive(true);
            newBtn.gameObject.layer        = gameObject.layer;
            newBtn.SetData(m_MarketData, m_Activity);

            m_Objs.Add(newBtn.transform);
        }

        // Not Use Anymore
        m_CachedMarketBtn.gameObject.SetActive(false);

        base.Init();
    }

    void OnBuyMarket(GameObject go) {
        // The clicked object is expected to be a direct child of a MarketBtn; anything else is
        // ignored.
        MarketBtn btn = go.transform.parent.GetComponent<MarketBtn>();
        if (btn == null || btn.m_MarketData == null)
            return;

        // Recorded before the checks, so the confirmation callback knows which entry to buy.
        m_BuyMarket = btn.m_MarketData;

        // Check Ticket
        if (GData.PlayerParams.m_lTicket < btn.m_MarketData.nPrice) {
            CommonAskWnd.CreateCommonAskWnd(string.Empty,
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(532).pString); // Need More Ticket
        }

        // Check Activity
        else if (btn.m_Activity != null && !btn.m_Activity.IsActive(GData.ServerTime)) {
            // The activity is checked again at click time because it may have expired since Init
            // built the button.
            CommonAskWnd.CreateCommonAskWnd(string.Empty,
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(533).pString); // Too Late
        }

        // Ok
        else {
            CommonAskWnd.CreateCommonYesNoWnd(string.Format(
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(534).pString, btn.m_MarketData.nPrice), OnBuyMarketOK);
        }
    }

    /// <summary>
    /// Always returns true. It sends the purchase only when an entry was recorded.
    /// </summary>
    bool OnBuyMarketOK() {
        if (m_BuyMarket == null)
            return true;

        NetworkTask.PostPacket(new C2M_BuyMarket() {
            market = m_BuyMarket.id
        });
        return true;
    }

    public override void Back() {
        if (MainScreenControll.g_Lock)
            return;

        // Sets the shared lock before leaving, so other actions that check the lock are ignored
        // until something clears it.
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next) {
        StopAllCoroutines();

        // Stops coroutines, then gives this object to the main screen for deletion before the
        // transition to Next is added.
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }
}
