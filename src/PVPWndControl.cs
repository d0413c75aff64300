/*
 * Drives the PVP menu window. Open runs Init, which records each widget's rest position and then
 * pushes it off by a fixed offset. OpenEffect then slides the widgets back and grows the talk
 * panel and buttons, while LeaveEffect reverses this and hands the next window to the main screen
 * controller. The offsets (+220 x title, -150 x count, -235 x talk name, -460 y menu) appear in
 * Init and in both coroutines, so they must be changed together. Every menu action takes the
 * static MainScreenControll.g_Lock to block re-entry. The paths here release it in IsOK, a
 * declined prompt, OnTimeout, the capped-battle branch or at the end of OpenEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPWndControl : BaseWnd
{
	#region Open
	private static string m_Path = "THSGUIEx/PVPWnd/PVPWnd";

	/// <summary>
	/// Instantiates the prefab and stores the new GameObject as m_Instance, which Resume checks
	/// later.
	/// </summary>
	public static PVPWndControl Create()
	{
		PVPWndControl control = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PVPWndControl>();
		control.m_Instance = control.gameObject;
		return control;
	}

	/// <summary>
	/// Rebuilds the window from the prefab only if the stored instance has been destroyed, then
	/// returns its PVPWndControl.
	/// </summary>
	public override BaseWnd Resume()
	{
		if (m_Instance == null)
			m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
		BaseWnd Parent = m_Instance.GetComponent<PVPWndControl>();
		Parent.m_Instance = m_Instance;
		return Parent;
	}
	#endregion

	#region OtherProperties
	public GameObject m_Title;
	public GameObject m_Menu;
	public GameObject m_TalkName;
	public GameObject m_Talk;
	public UILabel m_TalkContent;
	public GameObject m_MenuLabel;
	public GameObject[] m_Buttons;
	public GameObject m_TalkBtn;
	private Vector3 m_TitleStartPos;
	private Vector3 m_MenuStartPos;
	private Vector3 m_TalkNameStartPos;
	private Vector3 m_MenuLabelStartPos;
	private Vector3 m_TalkStartScale;
    #endregion

    public GameObject m_Count;
    private Vector3 m_CountStartPos;
    public UILabel m_BattleCount;

    /// <summary>
    /// Rest values must be captured before the offsets are applied, because both coroutines
    /// interpolate relative to these captured values.
    /// </summary>
    protected override void Init()
    {
        m_TitleStartPos = m_Title.transform.localPosition;
        m_CountStartPos = m_Count.transform.localPosition;
        m_MenuStartPos = m_Menu.transform.localPosition;
        m_TalkNameStartPos = m_TalkName.transform.localPosition;
        m_MenuLabelStartPos = m_MenuLabel.transform.localPosition;
        m_TalkStartScale = m_Talk.transform.localScale;
        m_Title.transform.localPosition += new Vector3(220, 0, 0);
        m_Count.transform.localPosition += new Vector3(-150, 0, 0);
        m_TalkName.transform.localPosition += new Vector3(-235, 0, 0);
        m_Menu.transform.localPosition += new Vector3(0, -460, 0);
        // The talk panel starts with almost no height; OpenEffect grows its y scale back to the
        // recorded scale.
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);
        foreach (GameObject TempButton in m_Buttons)
        {
            TempButton.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        m_TalkBtn.SetActive(false);
        m_Talk.SetActive(false);

        m_TalkContent.text = string.Empty;
        // With battle = 3 the label reads "3/10". The same cap of 10 gates RefreshBattle. With no
        // PVP data the label shows "0/10".
        m_BattleCount.text = string.Format("{0}/{1}", m_BattleCount && GData.PlayerParams.m_PVP != null ? GData.PlayerParams.m_PVP.battle.ToString() : "0", 10u);
    }

    public override void Open()
    {
        Init();
        StartCoroutine(OpenEffect());
    }

    public override void Leave(BaseWnd Next)
    {
        // Stops a running OpenEffect so two coroutines don't write the same transforms.
        // LeaveEffect starts from the rest positions, so half-opened widgets snap there.
        StopAllCoroutines();
        StartCoroutine(LeaveEffect(Next));
    }

    /// <summary>
    /// Checks two team slots in turn. If either is 0, a message box appears with IsOK as both
    /// callbacks, so either choice releases the lock.
    /// </summary>
    private void Fight()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;

        if (GData.PlayerParams.m_Team[TELRELIN.Network.Protocols.GameClient.GameServer.M2C_Team.IndexOf(6, 1)] == 0)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(859u).pString, IsOK, IsOK);
            return;
        }
        if (GData.PlayerParams.m_Team[TELRELIN.Network.Protocols.GameClient.GameServer.M2C_Team.IndexOf(7, 1)] == 0)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(860u).pString, IsOK, IsOK);
            return;
        }
        
        // A still-valid cached enemy opens the fight at once. Otherwise the enemy data flag is
        // cleared and a type-0 refresh request is posted, with the lock still held.
        if (CheckEnemy())
        {
            FightResponse(0);
        }
        else
        {
            GData.PlayerParams.m_hasPVPEnemyData = false;
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPEnemy protocol = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPEnemy();
            protocol.type = (byte)0;
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(protocol, this);
        }
    }

	/// <summary>
	/// Public entry point that creates the fight window with the given type. The window stays
	/// hidden until LeaveEffect passes it to AddMarkEffect.
	/// </summary>
	public void FightResponse(int type)
	{
		PVPFightControl test = PVPFightControl.Create();
		test.SetType(type);
		test.gameObject.SetActive(false);
		Leave(test);
	}

	private void Edit()
	{
		if (MainScreenControll.g_Lock)
			return;
		MainScreenControll.g_Lock = true;
		PartyEdit test = PartyEdit.Create();
		test.SetPVPType();
		test.gameObject.SetActive(false);
		Leave(test);
	}

	/// <summary>
	/// Posts the same refresh request with type 1 instead of 0 and opens nothing itself; the lock
	/// stays held.
	/// </summary>
	private void Record()
	{
		if (MainScreenControll.g_Lock)
			return;
		MainScreenControll.g_Lock = true;

        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPEnemy protocol = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPEnemy();
        protocol.type = (byte)1;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(protocol, this);
	}

	private void Rank()
	{
        if (MainScreenControll.g_Lock)
			return;
		MainScreenControll.g_Lock = true;
		PVPRankControl test = PVPRankControl.Create();
		test.gameObject.SetActive(false);
		Leave(test);
	}

    private void RefreshBattle()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;

        // Offered only while fewer than 10 battles are recorded. The prompt text is formatted with
        // the current refresh price. Accepting posts the refresh packet and keeps the lock;
        // declining releases it.
        if (GData.PlayerParams.m_PVP != null && GData.PlayerParams.m_PVP.battle < 10u)
        {
            CommonAskWnd.CreateCommonYesNoWnd(string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(865u).pString, TELRELIN.GameData._PRICEDATA_.GetRefreshBattlePrice()), delegate()
            {
                TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPBattle test = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RefreshPVPBattle();
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(test, this);
                return true;
            }, delegate()
            {
                MainScreenControll.g_Lock = false;
                return true;
            });
        }
        else
        {
            // Covers both a full count and missing PVP data.
            MainScreenControll.g_Lock = false;
        }
    }

    private void NightTalk()
    {
        
    }

    private void NightTalk2()
    {
        
    }

	/// <summary>
	/// Releases the lock and returns to the main screen.
	/// </summary>
	private void OnTimeout()
	{
        MainScreenControll.g_Lock = false;
		m_MainScreenControll.VestigesOnClick();
	}

    private bool IsOK()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    /// <summary>
    /// True while the stored enemy-refresh time is later than the server clock in ticks. Missing
    /// PVP data forces a new request.
    /// </summary>
    private bool CheckEnemy()
    {
        if (GData.PlayerParams.m_PVP == null) return false;

        return GData.PlayerParams.m_PVP.refreshEnemy > GData.ServerTime.Ticks;
    }

	#region Co
	/// <summary>
	/// Runs two phases of m_MoveSpeed seconds each, with Factor going from 0 to 1. For example,
	/// with m_MoveSpeed 0.5, at 0.25 s Factor is 0.5 and the title sits 110 units right of rest.
	/// After each loop the values are set exactly, since the last frame usually stops short of
	/// Factor 1.
	/// </summary>
	private IEnumerator OpenEffect()
	{
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos + new Vector3(220, 0, 0), m_TitleStartPos, Factor);
            m_Count.transform.localPosition = Vector3.Lerp(m_CountStartPos + new Vector3(-150, 0, 0), m_CountStartPos, Factor);
			m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos + new Vector3(-235, 0, 0), m_TalkNameStartPos, Factor);
			m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + new Vector3(0, -460, 0), m_MenuStartPos, Factor);
			yield return null;
		}
		
        m_Title.transform.localPosition = m_TitleStartPos;
        m_Count.transform.localPosition = m_CountStartPos;
        m_TalkName.transform.localPosition = m_TalkNameStartPos;
        m_Menu.transform.localPosition = m_MenuStartPos;
        m_MenuLabel.transform.localPosition = m_MenuLabelStartPos;
        // The talk panel is activated only after the slide finishes, so it grows in the second
        // phase.
        m_Talk.SetActive(true);
        StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
			m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1, Factor, 1));
			foreach (GameObject TempButton in m_Buttons)
			{
				TempButton.transform.localScale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 1), new Vector3(1, 1, 1), Factor);
			}
			yield return null;
        }
        m_Talk.transform.localScale = m_TalkStartScale;
        foreach (GameObject TempButton in m_Buttons)
        {
			TempButton.transform.localScale = new Vector3(1, 1, 1);
        }

        // The talk button appears only when GData.g_bNight is true. The lock is released only
        // after both phases finish.
        m_TalkBtn.SetActive(GData.g_bNight);
        MainScreenControll.g_Lock = false;
	}
	
	/// <summary>
	/// Reverses the slide and shrinks the talk panel in a single phase; the buttons are not scaled
	/// back.
	/// </summary>
	private IEnumerator LeaveEffect(BaseWnd Next)
	{
        m_TalkBtn.SetActive(false);
        float StartTime = Time.time;
        m_TalkContent.text = string.Empty;
        while (Time.time - StartTime < m_MoveSpeed)
        {
			float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Title.transform.localPosition = Vector3.Lerp(m_TitleStartPos, m_TitleStartPos + new Vector3(220, 0, 0), Factor);
            m_Count.transform.localPosition = Vector3.Lerp(m_CountStartPos, m_CountStartPos + new Vector3(-150, 0, 0), Factor);
            m_TalkName.transform.localPosition = Vector3.Lerp(m_TalkNameStartPos, m_TalkNameStartPos + new Vector3(-235, 0, 0), Factor);
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + new Vector3(0, -460, 0), Factor);
			m_Talk.transform.localScale = Vector3.Scale(m_TalkStartScale, new Vector3(1, 1-Factor, 1));
			yield return null;
        }

        m_Title.transform.localPosition = m_TitleStartPos + new Vector3(220, 0, 0);
        m_Count.transform.localPosition = m_CountStartPos + new Vector3(-150, 0, 0);
        m_TalkName.transform.localPosition = m_TalkNameStartPos + new Vector3(-235, 0, 0);
        m_Menu.transform.localPosition = m_MenuStartPos + new Vector3(0, -460, 0);
        m_Talk.transform.localScale = new Vector3(1, 0.01f, 1);
        m_Talk.SetActive(false);
        // This window is handed over for deletion, and the next window is queued, only after the
        // animation ends.
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
	}
	
	/// <summary>
	/// Reveals one more character every 0.1 s. A 3-character string is fully shown after three
	/// steps.
	/// </summary>
	private IEnumerator WordShow(string Content)
	{
		int Count = 1;
		while (Count <= Content.Length)
		{
			m_TalkContent.text = Content.Substring(0, Count);
			++Count;
			yield return new WaitForSeconds(0.1f);
		}
	}
	#endregion
}
