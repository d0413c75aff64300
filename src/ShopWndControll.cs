/*
 * Shop menu window. It slides its title, name tag and menu in from offset positions, grows the
 * talk panel and buttons, then types out a random line. When leaving, it reverses the motion
 * before passing the next window to the main screen. Init records the resting layout and moves the
 * widgets off, so Open must call it before OpenEffect. Menu actions share
 * MainScreenControll.g_Lock: screen changes set it, and most purchase prompts only check it. The
 * lock is cleared when OpenEffect ends without a sign-in request, by OnTimeout, or when the night
 * prompt is declined. Each purchase confirmation checks a limit, then the combined point balance,
 * and only then posts a packet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ShopWndControll : BaseWnd {

    public GameObject m_Title;
    public GameObject m_Menu;
    public GameObject m_TalkName;
    public GameObject m_Talk;
    public UILabel    m_TalkContent;
    public GameObject m_MenuLabel;
    public GameObject[] m_Buttons;
    public GameObject m_TalkBtn;

    /// <summary>
    /// Resting layout captured in Init. Every tween runs between these values and the fixed
    /// offsets.
    /// </summary>
    Vector3           m_TitleStartPos;
    Vector3           m_MenuStartPos;
    Vector3           m_TalkNameStartPos;
    Vector3           m_MenuLabelStartPos;
    Vector3           m_TalkStartScale;

    private static string m_Path = "THSGUIEx/ShopWnd/ShopWnd";

    public static ShopWndControll Create() {
        ShopWndControll Wnd = ((GameObject)Instantiate(Resources.Load(m_Path)))
            . GetComponent<ShopWndControll>();
        Wnd.m_Instance = Wnd.gameObject;

        return Wnd;
    }

    public override BaseWnd Resume() {

        // Recreates the prefab if the instance was destroyed; otherwise it reuses the existing
        // one.
        if (m_Instance == null)
            m_Instance = ((GameObject)Instantiate(Resources.Load(m_Path)));

        BaseWnd Wnd = m_Instance.GetComponent<ShopWndControll>();
        Wnd.m_Instance = m_Instance;

        return Wnd;
    }

    protected override void Init() {

        // Capture happens before the offsets below move anything, so these hold the prefab's
        // resting layout.
        m_TitleStartPos      = m_Title.transform.localPosition;
        m_MenuStartPos       = m_Menu.transform.localPosition;
        m_TalkNameStartPos   = m_TalkName.transform.localPosition;
        m_MenuLabelStartPos  = m_MenuLabel.transform.localPosition;
        m_TalkStartScale     = m_Talk.transform.localScale;

        // These offsets must match the ones in OpenEffect and LeaveEffect: the title moves 220
        // right, the name 235 left and the menu 460 down. The talk panel and buttons drop to
        // near-zero scale.
        m_Title.transform.localPosition    += new Vector3(220, 0, 0);
        m_TalkName.transform.localPosition += new Vector3(-235, 0, 0);
        m_Menu.transform.localPosition     += new Vector3(0, -460, 0);
        m_Talk.transform.localScale        = new Vector3(1, 0.01f, 1);
        foreach (GameObject obj in m_Buttons)
            obj.transform.localScale       = new Vector3(0.01f, 0.01f, 1);

        // The talk button is hidden here and restored only at the end of OpenEffect, and only at
        // night.
        m_TalkBtn.SetActive(false);
        m_Talk.SetActive(false);
        m_TalkContent.text = string.Empty;
    }

    public override void Open() {
        // The order matters. Init captures the positions that OpenEffect reads, and button
        // visibility is decided before the buttons start to grow.
        Init();
        ResetButtonPosition();
        StartCoroutine(OpenEffect());
    }

    public override void Leave(BaseWnd Next) {
        // Stops any running open animation or typing, so two tweens do not fight over the same
        // transforms.
        StopAllCoroutines();
        StartCoroutine(LeaveEffect(Next));
    }

    protected void OpenBuyPoint() {
        // Function Gardien
        if (MainScreenControll.g_Lock)
            return;
        // The lock stays set through the leave animation. The new window is created inactive and
        // handed to LeaveEffect, which passes it to the main screen.
        MainScreenControll.g_Lock = true;

        // Create Obj
        BuyPointControll Wnd = ((GameObject)Instantiate(
            Resources.Load("THSGUIEx/ShopWnd/BuyPointWnd"))).GetComponent<BuyPointControll>();
        Wnd.m_Instance = Wnd.gameObject;

        // Defalt Start
        Wnd.gameObject.SetActive(false);

        Leave(Wnd);
    }

    protected void OpenEnergyResume() {
        if (MainScreenControll.g_Lock)
            return;

        // Only checks the lock and does not set it. The dialog shows the energy price.
        CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(508).pString,
            _PRICEDATA_.GetEnergyResume()), EnergyResumeOk);
    }

    protected bool EnergyResumeOk() {
        // The full-energy check comes before the cost check. Cost is compared against paid plus
        // free points, so 30 paid and 20 free points cover a price of 50.
        if (GData.PlayerParams.GetEnergy() >= GData.PlayerParams.GetEnergyLimit()) { // Full
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(509).pString);
        } else if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < _PRICEDATA_.GetEnergyResume()) { // Need More
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(510).pString);
        } else {
            // Send Packet
            NetworkTask.PostPacket(new C2M_EnergyResume());
        }

        // Every branch returns true, whether or not a packet was sent.
        return true;
    }

    protected void OpenFenceExpand() {
        if (MainScreenControll.g_Lock)
            return;

        CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(512).pString,
            _PRICEDATA_.GetFenceExpand(), GData.PlayerParams.m_nHeroLimit), FenceExpandOk);
    }

    protected bool FenceExpandOk() {
        // The current hero limit is compared with GetHeroLimit as the maximum. The prompt above
        // shows the price and the current limit.
        if (GData.PlayerParams.m_nHeroLimit >= GData.PlayerParams.GetHeroLimit()) {// Full
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(513).pString);
        } else if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < _PRICEDATA_.GetFenceExpand()) { // Need More
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(510).pString);
        } else {
            // Send Packet
            NetworkTask.PostPacket(new C2M_FenceExpand());
        }

        return true;
    }

    protected void OpenItemExpand() {
        if (MainScreenControll.g_Lock)
            return;

        CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(515).pString,
            _PRICEDATA_.GetItemExpand(), GData.PlayerParams.m_nItemLimit), ItemExpandOk);
    }

    protected bool ItemExpandOk() {
        // Same order as the energy case: first the item limit against its maximum, then the points
        // against the price.
        if (GData.PlayerParams.m_nItemLimit >= GData.PlayerParams.GetMaxItemLimit()) {// Full
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(516).pString);
        } else if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < _PRICEDATA_.GetItemExpand()) { // Need More
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(510).pString);
        } else {
            // Send Packet
            NetworkTask.PostPacket(new C2M_ItemExpand());
        }

        return true;
    }

    protected void OpenFriendExpand() {
        if (MainScreenControll.g_Lock)
            return;

        // The prompt shows GetFriendLimit, while the full check below compares m_nFriendLimitEx
        // with its own maximum.
        CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(518).pString,
            _PRICEDATA_.GetFriendExpand(), GData.PlayerParams.GetFriendLimit()), FriendExpandOk);
    }

    protected bool FriendExpandOk() {
        if (GData.PlayerParams.m_nFriendLimitEx >= GData.PlayerParams.GetMaxFriendLimitEx()) {// Full
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(519).pString);
        } else if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < _PRICEDATA_.GetFriendExpand()) { // Need More
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(510).pString);
        } else {
            // Send Packet
            NetworkTask.PostPacket(new C2M_FriendExpand());
        }

        return true;
    }

    void NightTalk() {
        if (MainScreenControll.g_Lock)
            return;
        // The lock is set before the prompt. Yes switches to the night window through
        // MarkSwitching, and No releases the lock.
        MainScreenControll.g_Lock = true;

        if (GData.g_bNight) {
            CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1023).pString, delegate() {
                    MarkSwitching.CreateSwitching(OpenNightWnd, true);
                    return true;
            }, delegate() {
                MainScreenControll.g_Lock = false;
                return true;
            });
        }
    }

    void OpenNightWnd() {
        NightWnd.CreateNightWnd(5);
    }

    void OnMarket() {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        
        // Created inactive and passed through Leave, so the main screen receives it only after
        // this window's leave animation.
        BaseWnd wnd = MarketControll.Create();
        wnd.gameObject.SetActive(false);
        Leave(wnd);
    }

    void OnMyCardAppBilling() {
        // Runs only for accounts with this prefix when g_bMyCard is set. The prefix's five
        // characters are removed before the account string goes to the native billing call.
        if (GData.g_pAccount.StartsWith("1758_") && GData.g_bMyCard) {
            String secret = GData.g_pAccount.Remove(0, 5);
            TELRELIN.Native.MyCardInAppBilling(secret, TitleControll.m_ConnectionData.pMyCard,
                GData.PlayerParams.m_pInviteId, TitleControll.m_1758FacId, TitleControll.m_1758Key);
        }
    }

    /// <summary>
    /// Displays the given message in a plain dialog with no title.
    /// </summary>
    void OnMyCardAppBillingResponse(string msg) {
        CommonAskWnd.CreateCommonAskWnd(string.Empty, msg);
    }

	/// <summary>
	/// Does not check or set the lock. Declining does nothing.
	/// </summary>
	void OpenBuyVIP() {
		CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(539).pString,
			_PRICEDATA_.GetVIPPrice()), delegate() {
			NetworkTask.PostPacket(new C2M_BuyVIP());
			return true;
		}, delegate() {
			return true;
		});
	}

    #region Time Out
    /// <summary>
    /// Clears the shared lock. OpenEffect leaves the lock set when it posts the sign-in packet with
    /// this window passed along.
    /// </summary>
    void OnTimeout() {
        MainScreenControll.g_Lock = false;
    }
    #endregion

    #region Button Position
    /// <summary>
    /// Needs at least seven entries in m_Buttons. Buttons 0, 1, 2 and 4 always take part. Button 3
    /// takes part only with g_bGooglePlay. Button 5 takes part only for the prefixed account with
    /// g_bMyCard, and under g_bGooglePlay only from level 5. Excluded buttons are hidden, and the
    /// kept list is laid out by PlayerParams.
    /// </summary>
    void ResetButtonPosition() {
        List<GameObject> btns = new List<GameObject>();

        btns.Add(m_Buttons[0]);
        btns.Add(m_Buttons[1]);
        btns.Add(m_Buttons[2]);

        if (GData.g_bGooglePlay)
            btns.Add(m_Buttons[3]);
        else
            m_Buttons[3].SetActive(false);

        btns.Add(m_Buttons[4]);

        if (GData.g_pAccount.StartsWith("1758_") && GData.g_bMyCard) {
            // GooglePlay Version above 5
            if (!GData.g_bGooglePlay || (GData.g_bGooglePlay && GData.PlayerParams.m_cLevel >= 5))
                btns.Add(m_Buttons[5]);
            else
                m_Buttons[5].SetActive(false);

        } else
            m_Buttons[5].SetActive(false);

        GData.PlayerParams.ResetButtonPosition(btns);

        // Suggestion Button
        m_Buttons[6].SetActive(true);

        DB_AWARD_RECORD record;
        // UpdateTime is read as ticks. Button 6 stays visible when there is no record. With a
        // record, it shows only when more than 30 days separate the two dates: 31 days shows it,
        // and exactly 30 hides it.
        if (GData.PlayerParams.m_AwardRecords.TryGetValue((byte)TELRELIN._AwardType.AWARD_SUGGESTION, out record)) {
            DateTime time = new DateTime(record.UpdateTime);
            m_Buttons[6].SetActive(DateTime.Now.Date - time.Date > new TimeSpan(30, 0, 0, 0));
        }
    }
    #endregion

    /// <summary>
    /// Starts by snapping to the resting positions, then tweens from offset to rest over
    /// m_MoveSpeed seconds. Factor runs from 0 to just under 1, so the snap after the loop sets the
    /// exact values.
    /// </summary>
    IEnumerator OpenEffect() {

        float StartTime = Time.time;
        m_Title.transform.localPosition    = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition     = m_MenuStartPos;
        m_MenuLabel.transform.localPosition= m_MenuLabelStartPos;
        while (Time.time - StartTime < m_MoveSpeed) {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Title.transform.localPosition    = Vector3.Lerp(m_TitleStartPos + new Vector3(220, 0, 0), m_TitleStartPos, Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235, 0, 0), m_TalkNameStartPos, Factor);
            m_Menu.transform.localPosition     = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -460, 0), m_MenuStartPos, Factor);

            yield return null;
        }

        m_Title.transform.localPosition    = m_TitleStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition     = m_MenuStartPos;
        m_Talk.SetActive(true);
        // The second phase starts only after the slide. The talk panel grows vertically from zero,
        // and the buttons scale from 0.01 to 1.
        StartTime                          = Time.time;

        while (Time.time - StartTime < m_MoveSpeed) {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Talk.transform.localScale      = Vector3.Scale(m_TalkStartScale, new Vector3(1, Factor, 1));
            foreach (GameObject obj in m_Buttons)
                obj.transform.localScale     = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1), new Vector3(1, 1, 1), Factor);

            yield return null;
        }

        // Picks a random string-table entry from the range given by 930 and 939, and starts typing
        // it out.
        uint uRandom = (uint)Utility.GetRandomInt(930, 939);
        StartCoroutine(WordShow(_GAMEDATA_<uint, _STRINGDATA_>.GetData(uRandom).pString));

        m_Talk.transform.localScale          = m_TalkStartScale;
        foreach (GameObject obj in m_Buttons)
            obj.transform.localScale         = new Vector3(1, 1, 1);
        // The talk button appears only at night, which matches NightTalk acting only when g_bNight
        // is set.
        m_TalkBtn.SetActive(GData.g_bNight);

        // If a sign-in is due, the packet is posted and the lock stays set. Otherwise the lock is
        // released here, ending the open sequence.
        if(GData.PlayerParams.CheckSign())
            NetworkTask.PostPacket(new C2M_LoginSign(), this);
        else
            MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Mirrors OpenEffect in a single phase. It slides the widgets back to their offsets and
    /// shrinks the talk panel, but the buttons keep their scale.
    /// </summary>
    IEnumerator LeaveEffect(BaseWnd Next) {
        m_TalkBtn.SetActive(false);
        float StartTime = Time.time;

        m_TalkContent.text = string.Empty;
        while (Time.time - StartTime < m_MoveSpeed) {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Title.transform.localPosition    = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220, 0, 0), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos,  m_TalkNameStartPos + new Vector3(-235, 0, 0), Factor);
            m_Menu.transform.localPosition     = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -460, 0), Factor);
            m_Talk.transform.localScale        = Vector3.Scale(m_TalkStartScale, new Vector3(1, 1 - Factor, 1));

            yield return null;
        }

        // Snaps to the hidden layout, since the last frame can stop short of Factor 1.
        m_Title.transform.localPosition    = m_TitleStartPos + new Vector3(220, 0, 0);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235, 0, 0);
        m_Menu.transform.localPosition     = m_MenuStartPos + new Vector3(0, -460, 0);
        m_Talk.transform.localScale        = new Vector3(1, 0.01f, 1);
        m_Talk.SetActive(false);

        // This window is handed to the main screen for deletion, together with Next, only after
        // the animation finishes.
        m_MainScreenControll.m_DelWnd      = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    IEnumerator WordShow(string Content) {
        // Reveals one more character every 0.1 seconds, so a 20-character line finishes in about 2
        // seconds. An empty string writes nothing, and Leave stops the typing through
        // StopAllCoroutines.
        int Count = 1;

        while (Count <= Content.Length) {
            m_TalkContent.text = Content.Substring(0, Count);
            ++Count;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
