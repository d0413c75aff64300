/*
 * Runs the friend mailbox window. One scrolling grid lists pending friend requests followed by
 * received mails, and three panels (the list menu, a read view and a reply form) slide sideways by
 * 750 units to switch views. Clicking a mail opens the read view, where the player can lock,
 * delete or reply to it; friend request rows accept or decline. Most actions take
 * MainScreenControll.g_Lock first, and it is released at the end of a slide coroutine, in a dialog
 * callback, or in a response handler such as CheckAddResponse, DelMailResponse or
 * ReplyMailResponse. Back picks the view to leave by checking which panel sits at x = 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ReceiveMailControll : BaseWnd
{
	private static string m_Path = "THSGUIEx/FriendWnd/ReceiveMail";
	public static ReceiveMailControll Create()
	{
		// Instantiates the prefab at m_Path and records its GameObject in m_Instance so that
		// Resume can reuse it.
		ReceiveMailControll Return = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<ReceiveMailControll>();
		Return.m_Instance = Return.gameObject;
		
		return Return;
	}
		
	public GameObject m_MailMenu;
	public GameObject m_Read;
	public GameObject m_Reply;
	
	public Transform m_MailGrid;
	public UIPanel m_MailPanel;
	public UIDraggablePanel m_MailDragPanel;
	
	public UILabel m_MailTitleLabel;
	
	public GameObject m_MailDelect;
	public GameObject m_MailLock;
	public GameObject m_MailReply;
	public GameObject m_MailLockIcon;
	
	public UILabel m_ReadTitle;
	public UILabel m_ReadContect;
	public UILabel m_MailLockLabel;
	
	public UIInput m_ReplyMailTitle;
	public UIInput m_ReplyMailContent;
	
	/// <summary>
	/// Layout positions captured in Init; every slide coroutine moves panels relative to these.
	/// </summary>
	private Vector3 m_MenuStartPos;
	private Vector3 m_ReadStartPos;
	private Vector3 m_ReplyStartPos;

    /// <summary>
    /// Reuses the existing window object, instantiates the prefab only when none exists, and
    /// returns its component with m_Instance copied over.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        ReceiveMailControll Return = m_Instance.GetComponent<ReceiveMailControll>();
        Return.m_Instance = m_Instance;

        return Return;
    }

	/// <summary>
	/// True only when both reply fields are blank or still show their placeholder, so typing into
	/// either field alone makes the reply count as non-empty.
	/// </summary>
	private bool ReplyEmpty
	{
		get{
			return (m_ReplyMailTitle.text == m_ReplyMailTitle.defaultText || m_ReplyMailTitle.text == string.Empty) &&
					(m_ReplyMailContent.text == m_ReplyMailContent.defaultText || m_ReplyMailContent.text == string.Empty);
		}
	}
	
	/// <summary>
	/// Records each panel's layout position first, then parks the read and reply panels 750 units
	/// to the right so only the list is in view.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		
		m_MailTitleLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(305).pString;
		
		m_ReadStartPos = m_Read.transform.localPosition;
		m_ReplyStartPos = m_Reply.transform.localPosition;
		m_MenuStartPos = m_MailMenu.transform.localPosition;
		
		m_Read.transform.localPosition += new Vector3(750f, 0f, 0f);
		m_Reply.transform.localPosition += new Vector3(750f, 0f, 0f);
	}
	
	public override void Open()
	{
		Load();
		base.Open();
	}

	public override void Leave(BaseWnd Next)
    {
        // Stops any running slide, then hands this object to m_DelWnd and passes the next window
        // to AddMarkEffect.
        StopAllCoroutines();
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    /// <summary>
    /// Takes the lock and steps back one view: from reply to read, from read to the list, or from
    /// the list out of the window. A reply with typed text asks for confirmation first, and a No
    /// answer releases the lock. Each slide coroutine releases the lock itself when it ends.
    /// </summary>
    public override void Back()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // The reply view counts as open when its x is exactly 0, which is where ReplyOpen leaves
        // it when m_ReplyStartPos has x = 0.
        if (m_Reply.transform.localPosition.x == 0)
        {
            if (ReplyEmpty)
            {
                StartCoroutine(ReplyBack());
            }
            else
            {
                CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(344).pString,
                                                () =>
                                                {
                                                    StartCoroutine(ReplyBack());
                                                    return true;
                                                },
                                                () =>
                                                {
                                                    MainScreenControll.g_Lock = false;
                                                    return true;
                                                });
            }
        }
        else if (m_Read.transform.localPosition.x == 0)
        {
            StartCoroutine(ReadBack());
        }
        else
        {
            Leave(null);
        }
    }
	/// <summary>
	/// Friend request rows and mail rows share one running index, CurY, at 170 units per row. With
	/// two requests, the first mail sits at y = -340.
	/// </summary>
	private void Load()
	{
		m_Objs.Clear();
		for (int i = 0; i < m_MailGrid.childCount; ++i)
		{
			Destroy(m_MailGrid.GetChild(i).gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the old rows are also detached now
		// to leave the grid empty before new rows are added.
		m_MailGrid.DetachChildren();
		
		int CurY = 0;
		
		List<M2C_DB_CHECKFRIEND_DATA> InviteFriends = GData.PlayerParams.GetCheckFriendList();
		Object InvitePrefab = Resources.Load("THSGUIEx/FriendWnd/InviteFriend");
		
		for (int i = 0; i < InviteFriends.Count; ++i)
		{
			InviteFriendSet Set = (Instantiate(InvitePrefab) as GameObject).GetComponent<InviteFriendSet>();
			Set.gameObject.transform.parent = m_MailGrid;
			Set.gameObject.transform.localPosition = new Vector3(0, -170 * CurY, 0);
			Set.SetData(InviteFriends[i]);
			Set.m_AddFriendFunc = AddFriend;
            Set.m_ClickFunc = HeroClick;

			m_Objs.Add(Set.gameObject.transform);
			++CurY;
		}
		
		List<M2C_DB_MAIL_DATA> Mails = GData.PlayerParams.GetMail();
		Object Prefab = Resources.Load("THSGUIEx/FriendWnd/Mail");
		for (int i = 0; i < Mails.Count; ++i)
		{
			MailSet Set = (Instantiate(Prefab) as GameObject).GetComponent<MailSet>();
			Set.gameObject.transform.parent = m_MailGrid;
			Set.gameObject.transform.localPosition = new Vector3(0, -170 * CurY, 0);
			Set.SetData(Mails[i]);
			Set.m_ClickFunc = MailClick;
            Set.m_HeroClickFunc = HeroClick;
			
			m_Objs.Add(Set.gameObject.transform);
			++CurY;
		}
	}
	
	/// <summary>
	/// Accepts or declines a friend request. A null request returns before the lock is taken.
	/// </summary>
	private void AddFriend(M2C_DB_CHECKFRIEND_DATA CheckFriend, bool Agree)
	{
		if (CheckFriend == null)
		{
			return;
		}
		
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		// Only an accept is stopped at the friend limit, and a decline is still sent. Both
		// callbacks of the limit dialog release the lock.
		if (GData.PlayerParams.m_Friends.Count >= GData.PlayerParams.GetFriendLimit() && Agree)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(334).pString, IsCancel, IsCancel);
		}
		else
		{
            var protocol = new C2M_CheckAdd
            {
                UserID = GData.PlayerParams.m_pInviteId,
                UserName = GData.PlayerParams.m_pName,
                FriendID = CheckFriend.InviteID,
                FriendName = CheckFriend.InviteName,
                IsAgree = Agree
            };
            // Posted with this window attached; the lock stays held after sending.
            NetworkTask.PostPacket(protocol, this);
		}
	}
	
	/// <summary>
	/// Handles three outcomes. Added and accepted shows a success dialog with a sound, and closing
	/// it reloads the list. Added but declined reloads the list and releases the lock at once. Not
	/// added shows message 339, whose close also reloads. Each branch ends with the lock released,
	/// either directly or through AddSuccess.
	/// </summary>
	public void CheckAddResponse(M2C_CheckAdd Protocol)
	{
		if (Protocol.IsAdd && Protocol.IsAgree)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(338).pString, AddSuccess, AddSuccess);
			NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd912"));
		}
		else if (Protocol.IsAdd && !Protocol.IsAgree)
		{
			Load();
			m_MailDragPanel.ResetPosition();
			MainScreenControll.g_Lock = false;
		}
		else if (!Protocol.IsAdd)
		{
			CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(339).pString, AddSuccess, AddSuccess);
		}
	}

    /// <summary>
    /// Prefills the reply from m_NowMail, so it needs MailClick to have opened a mail first. The
    /// lock is released when ReplyOpen finishes.
    /// </summary>
    public void ReplyClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        M2C_DB_MAIL_DATA Mail = m_NowMail.m_Mail;
        string Title = string.Format("Re:{0}", Mail.Title);
        // A title too long for the field is cut to fit with an ellipsis: with maxChars 20 and a
        // 25-character title, the first 17 characters plus "..." give exactly 20.
        if (Title.Length > m_ReplyMailTitle.maxChars)
        {
            Title = Title.Substring(0, m_ReplyMailTitle.maxChars - 3) + "...";
        }

        // Each placeholder is set as both defaultText and label text, and ReplyEmpty compares the
        // fields against defaultText.
        m_ReplyMailTitle.defaultText = _GAMEDATA_<uint, _STRINGDATA_>.GetData(345).pString;
        m_ReplyMailTitle.label.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(345).pString;
        m_ReplyMailTitle.text = Title;

        m_ReplyMailContent.defaultText = _GAMEDATA_<uint, _STRINGDATA_>.GetData(346).pString;
        m_ReplyMailContent.label.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(346).pString;

        StartCoroutine(ReplyOpen());
    }

    /// <summary>
    /// The row whose mail is open; reply, lock, delete and ReplyBack all read its mail.
    /// </summary>
    private MailSet m_NowMail;
	/// <summary>
	/// Shows the sender as the window title and fills the read view. A locked mail shows the lock
	/// icon and hides the delete button, and the lock label uses string 1017 when locked and 1015
	/// otherwise. The lock is released when ReadOpen finishes.
	/// </summary>
	public void MailClick(M2C_DB_MAIL_DATA Mail, MailSet NowMail)
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		m_NowMail = NowMail;
		
		m_MailTitleLabel.text = Mail.Sender;
		
		m_ReadTitle.text = Mail.Title;
		m_ReadContect.text = Mail.Content;
		
		m_MailLockIcon.SetActive(Mail.IsLock());
		m_MailDelect.SetActive(!Mail.IsLock());
		m_MailLock.transform.localPosition = new Vector3(Mail.IsLock()? 0f: 0f, 32f, 0f);
		
		m_MailLockLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(Mail.IsLock()? 1017u: 1015u).pString;
		
		StartCoroutine(ReadOpen());
	}
	
	/// <summary>
	/// Opens a read-only hero view, with combining, auto-equip, locking and equipping all switched
	/// off. This window is registered as hidden rather than deleted while the detail window is
	/// shown.
	/// </summary>
	private void HeroClick(DB_HERO_DATA Hero)
	{
		if (MainScreenControll.g_Lock)
		{
			return;
		}
		MainScreenControll.g_Lock = true;
		
		HeroDetail Detail = HeroDetail.Create();
		Detail.CanCombine = false;
		Detail.CanAutoEquip = false;
		Detail.CanLock = false;
		Detail.EquipFlag = false;
		Detail.SetSoloHero(Hero);
		Detail.gameObject.SetActive(false);
		m_MainScreenControll.m_HiddenWnd = gameObject;
		m_MainScreenControll.AddMarkEffect(Detail);
	}
	
	/// <summary>
	/// Dialog callback that only releases the lock.
	/// </summary>
	private bool IsCancel()
	{
		MainScreenControll.g_Lock = false;
		return true;
	}
	
	/// <summary>
	/// Dialog callback that rebuilds the list, scrolls it to the top and releases the lock.
	/// </summary>
	private bool AddSuccess()
	{
		Load();
		m_MailDragPanel.ResetPosition();
	
		MainScreenControll.g_Lock = false;
		return true;
	}
	
	/// <summary>
	/// Emptying both fields makes ReplyEmpty true, so Back then slides the reply away without
	/// asking.
	/// </summary>
	public void ClearReply()
	{
		m_ReplyMailTitle.text = string.Empty;
		m_ReplyMailContent.text = string.Empty;
	}
	
	/// <summary>
	/// Asks the server to flip the open mail's lock state, without taking the global lock;
	/// LockMailResponse shows the result.
	/// </summary>
	private void LockMail()
	{
        var protocol = new C2M_LockMail
        {
            UniqID = m_NowMail.m_Mail.UniqID,
            IsLock = !m_NowMail.m_Mail.IsLock()
        };
        NetworkTask.PostPacket(protocol, this);
    }
	
	/// <summary>
	/// Redraws the read view by the same rules as MailClick and updates the list row so both show
	/// the new state.
	/// </summary>
	public void LockMailResponse(M2C_DB_MAIL_DATA Mail)
	{
		m_MailTitleLabel.text = Mail.Sender;
		
		m_ReadTitle.text = Mail.Title;
		m_ReadContect.text = Mail.Content;
		
		m_MailLockIcon.SetActive(Mail.IsLock());
		m_MailDelect.SetActive(!Mail.IsLock());
		m_MailLock.transform.localPosition = new Vector3(Mail.IsLock()? 0f: 0f, 32f, 0f);
		
		m_MailLockLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(Mail.IsLock()? 1017u: 1015u).pString;
		
		m_NowMail.SetData(Mail);
	}

    /// <summary>
    /// Asks for confirmation: Yes runs DelIsOK, and No runs DelIsCancel, which releases the lock.
    /// </summary>
    private void DelMail()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(340).pString, DelIsOK, DelIsCancel);
    }

    /// <summary>
    /// Posts the delete and keeps the lock held until DelMailResponse.
    /// </summary>
    private bool DelIsOK()
    {
        var protocol = new C2M_DelMail
        {
            UniqID = m_NowMail.m_Mail.UniqID
        };
        NetworkTask.PostPacket(protocol, this);

        return true;
    }

    private bool DelIsCancel()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    /// <summary>
    /// The lock has to be released before Back, or Back would return at once. Back then takes it
    /// again and slides from the read view to the rebuilt list.
    /// </summary>
    public void DelMailResponse()
    {
        Load();
        MainScreenControll.g_Lock = false;
        Back();
    }

    /// <summary>
    /// On success, a dialog whose close slides the reply view away, and ReplyBack releases the
    /// lock. On failure, the server's message is shown and closing it releases the lock.
    /// </summary>
    public void ReplyMailResponse(bool IsSuccess, string Msg)
    {
        if (IsSuccess)
        {
            CommonAskWnd.Func Function = () =>
            {
                StartCoroutine(ReplyBack());
                return true;
            };
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(342).pString, Function, Function);
            NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd912"));
        }
        else
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, Msg, SendIsFail, SendIsFail);
        }
    }

    /// <summary>
    /// Checks the reply before sending. An empty reply shows message 343 and filtered words in
    /// either field show 347, and each dialog releases the lock on close. Otherwise a Yes/No names
    /// the sender; Yes posts the reply to the original sender's ID and name and keeps the lock
    /// held, while No releases it.
    /// </summary>
    public void SendReply()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        M2C_DB_MAIL_DATA Mail = m_NowMail.m_Mail;

        if (ReplyEmpty)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(343).pString, SendIsFail, SendIsFail);
        }
        else if(_STRINGDATA_.IsFilterWord(m_ReplyMailTitle.text) || _STRINGDATA_.IsFilterWord(m_ReplyMailContent.text))
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(347).pString, SendIsFail, SendIsFail);
        }
        else
        {
            CommonAskWnd.CreateCommonYesNoWnd(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(341).pString, Mail.Sender),
                                                () =>
                                                {
                                                    C2M_SendMail Protocol = new C2M_SendMail
                                                    {
                                                        ReceiverID = Mail.SenderID,
                                                        Receiver = Mail.Sender,
                                                        Title = m_ReplyMailTitle.text,
                                                        Content = m_ReplyMailContent.text
                                                    };

                                                    NetworkTask.PostPacket(Protocol, this);
                                                    return true;
                                                },
                                                () =>
                                                    {
                                                        MainScreenControll.g_Lock = false;
                                                        return true;
                                                    });
        }
    }

    private bool SendIsFail()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    /// <summary>
    /// Updates every row that shows the mail with the protocol's UniqID. Friend request rows have
    /// no MailSet and are skipped.
    /// </summary>
    public void M2C_ReadMail(M2C_ReadMail protocol, M2C_DB_MAIL_DATA mail)
    {
        foreach (Transform child in m_Objs)
        {
            MailSet Set = child.gameObject.GetComponent<MailSet>();
            if (Set == null || Set.m_Mail.UniqID != protocol.UniqID)
            {
                continue;
            }

            Set.SetData(mail);
        }
	}
	
	/// <summary>
	/// Releases the global lock when a request times out.
	/// </summary>
	private void OnTimeout()
	{
		MainScreenControll.g_Lock = false;
	}
	
	#region 动画
	/// <summary>
	/// Each slide coroutine treats m_MoveSpeed as a duration in seconds, with fFactor = elapsed /
	/// m_MoveSpeed; 0.15 s into a 0.3 s slide gives 0.5, halfway. Here the reply form slides in
	/// from the right while the read view slides 750 units to the left.
	/// </summary>
	private IEnumerator ReplyOpen()
	{
		m_Reply.SetActive(true);
		
		Vector3 MoveDis = new Vector3(750f, 0f, 0f);
		
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - StartTime)/m_MoveSpeed;
			
			m_Reply.transform.localPosition = Vector3.Lerp(m_ReplyStartPos + MoveDis, m_ReplyStartPos, fFactor);
			m_Read.transform.localPosition = Vector3.Lerp(m_ReadStartPos, m_ReadStartPos - MoveDis, fFactor);
			
			yield return new WaitForEndOfFrame();
		}
		
		// The loop ends before fFactor reaches 1, so the panels are snapped to their exact end
		// positions before the hidden one is deactivated and the lock released.
		m_Reply.transform.localPosition = m_ReplyStartPos;
		m_Read.transform.localPosition = m_ReadStartPos - MoveDis;
		m_Read.SetActive(false);
		
		// The lock icon is hidden while replying; ReplyBack restores it.
		m_MailLockIcon.SetActive(false);
		
		MainScreenControll.g_Lock = false;
	}

    /// <summary>
    /// Slides the read view in from the right while the list slides left and is then deactivated.
    /// </summary>
    private IEnumerator ReadOpen()
    {
        m_Read.SetActive(true);

        Vector3 MoveDis = new Vector3(750f, 0f, 0f);

        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;

            m_Read.transform.localPosition = Vector3.Lerp(m_ReadStartPos + MoveDis, m_ReadStartPos, fFactor);
            m_MailMenu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos - MoveDis, fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_Read.transform.localPosition = m_ReadStartPos;
        m_MailMenu.transform.localPosition = m_MenuStartPos - MoveDis;
        m_MailMenu.SetActive(false);

        MainScreenControll.g_Lock = false;
    }
	
	/// <summary>
	/// Reverses ReplyOpen: the reply form slides back out to the right and the read view returns
	/// from the left. The lock icon is then restored to match the open mail.
	/// </summary>
	private IEnumerator ReplyBack()
	{
		m_Read.SetActive(true);
		
		Vector3 MoveDis = new Vector3(750f, 0f, 0f);
		
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - StartTime)/m_MoveSpeed;
			
			m_Reply.transform.localPosition = Vector3.Lerp(m_ReplyStartPos, m_ReplyStartPos + MoveDis, fFactor);
			m_Read.transform.localPosition = Vector3.Lerp(m_ReadStartPos - MoveDis, m_ReadStartPos, fFactor);
			
			yield return new WaitForEndOfFrame();
		}
		
		m_Reply.transform.localPosition = m_ReplyStartPos + MoveDis;
		m_Read.transform.localPosition = m_ReadStartPos;
		m_Reply.SetActive(false);
		
		m_MailLockIcon.SetActive(m_NowMail.m_Mail.IsLock());
		
		MainScreenControll.g_Lock = false;
	}
	
	/// <summary>
	/// Restores the default title (string 305) that MailClick replaced with the sender, slides the
	/// list back in from the left and moves the read view out to the right.
	/// </summary>
	private IEnumerator ReadBack()
	{
		m_MailMenu.SetActive(true);
		m_MailTitleLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(305).pString;
		
		Vector3 MoveDis = new Vector3(750f, 0f, 0f);
		
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - StartTime)/m_MoveSpeed;
			
			m_Read.transform.localPosition = Vector3.Lerp(m_ReadStartPos, m_ReadStartPos + MoveDis, fFactor);
			m_MailMenu.transform.localPosition = Vector3.Lerp(m_MenuStartPos - MoveDis, m_MenuStartPos, fFactor);
			
			yield return new WaitForEndOfFrame();
		}
		
		m_Read.transform.localPosition = m_ReadStartPos + MoveDis;
		m_MailMenu.transform.localPosition = m_MenuStartPos;
		m_Read.SetActive(false);
		
		m_MailLockIcon.SetActive(false);
		
		MainScreenControll.g_Lock = false;
	}
	
	/// <summary>
	/// Slides the read view out to the right, then deactivates this window, loads NextWnd and
	/// destroys this window's object.
	/// </summary>
	private IEnumerator ReadLeave(BaseWnd NextWnd)
	{
		Vector3 MoveDis = new Vector3(750f, 0f, 0f);
		
		float StartTime = Time.time;
		while (Time.time - StartTime < m_MoveSpeed)
		{
			float fFactor = (Time.time - StartTime)/m_MoveSpeed;
			
			m_Read.transform.localPosition = Vector3.Lerp(m_ReadStartPos, m_ReadStartPos + MoveDis, fFactor);
			
			yield return new WaitForEndOfFrame();
		}
		
		m_Read.transform.localPosition = m_ReadStartPos + MoveDis;
		gameObject.SetActive(false);
		m_MainScreenControll.LoadNextWnd(NextWnd);
		Destroy(gameObject);
	}
	#endregion
}
