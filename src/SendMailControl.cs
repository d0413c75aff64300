/*
 * Lets the player pick a friend and write a mail to them. Two panels share the window: m_SendMenu
 * lists the friends built by LoadFriend, and m_Send holds the title and content inputs. SendOpen
 * slides the menu out and the compose panel in, and SendBack does the reverse. The static flag
 * MainScreenControll.g_Lock guards the user actions: each entry point returns when the flag is set
 * and sets it otherwise, and it is cleared again by the animation coroutines, the cancel and
 * failure callbacks, or OnTimeout. SendMail checks the input and asks for confirmation, SendMailOK
 * posts the packet, and SendMailResponse shows the outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class SendMailControl : BaseWnd 
{
    private static string m_Path = "THSGUIEx/FriendWnd/SendMail";

    public GameObject m_SendMenu;
    public GameObject m_Send;

    public Transform m_SendGrid;
    public UIDraggablePanel m_SendDragPanel;
    public UILabel m_SendTitleLabel;
    public UIInput m_SendMailTitle;
    public UIInput m_SendMailContect;

    private List<FriendSet> m_Friends = new List<FriendSet>();

    private Vector3 m_MenuStartPos;
    private Vector3 m_SendStartPos;

    private M2C_DB_FRIEND_DATA m_NowFriend;

    public static SendMailControl Create()
    {
        SendMailControl Wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<SendMailControl>();
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        
        SendMailControl Wnd = m_Instance.GetComponent<SendMailControl>();
        Wnd.m_Instance = m_Instance;
        return Wnd;
    }

    protected override void Init()
    {
        base.Init();
        
        // Start positions are recorded before any animation so every slide can lerp to and from
        // them.
        m_MenuStartPos = m_SendMenu.transform.localPosition;
        m_SendStartPos = m_Send.transform.localPosition;

        // Moves the compose panel 750 units to the right, away from its resting place, until a
        // friend is picked.
        m_Send.transform.position += new Vector3(750, 0, 0);
    }

    public override void Open()
    {
        LoadFriend();

        base.Open();
    }

    public override void Leave(BaseWnd Next)
    {
        // Stopping coroutines keeps a slide from still moving panels or clearing g_Lock after the
        // window starts leaving.
        StopAllCoroutines();

        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    public override void Back()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // A local x of 0 is taken to mean the compose panel is in place; otherwise Back leaves the
        // window.
        if (m_Send.transform.localPosition.x == 0)
        {
            // A field counts as blank when it is empty or still shows its placeholder text. With
            // both fields blank the panel slides back at once; otherwise a yes/no dialog comes
            // first, where yes slides back and no clears the lock.
            if((m_SendMailTitle.text == m_SendMailTitle.defaultText || m_SendMailTitle.text == string.Empty) && (m_SendMailContect.text == m_SendMailContect.defaultText || m_SendMailContect.text == string.Empty))
            {
                StartCoroutine(SendBack());
            }
            else
            {
                _STRINGDATA_ DontSave = _GAMEDATA_<uint, _STRINGDATA_>.GetData(344);
                CommonAskWnd.CreateCommonYesNoWnd(DontSave.pString, LeaveEditMailOK, LeaveEditMailCacnel);
            }
        }
        else
        {
            Leave(null);
        }
    }

    public void Clear()
    {
        m_SendMailTitle.text = string.Empty;
        m_SendMailContect.text = string.Empty;
    }

    private bool LeaveEditMailOK()
    {
        StartCoroutine(SendBack());

        return true;
    }

    private bool LeaveEditMailCacnel()
    {
        MainScreenControll.g_Lock = false;

        return true;
    }

    private void LoadFriend()
    {
        m_Friends.Clear();
        m_Objs.Clear();

        // 减少UIAnchor逻辑运算
        for (int index = 0; index < m_SendGrid.childCount; index++)
        {
            Destroy(m_SendGrid.GetChild(index).gameObject);
        }
        // Destroy is deferred until the end of the frame, so DetachChildren empties the grid at
        // once before the new rows are added.
        m_SendGrid.DetachChildren();

        List<M2C_DB_FRIEND_DATA> FriendList = GData.PlayerParams.GetFriendList();

        Object FriendP = Resources.Load("THSGUIEx/FriendWnd/Friend");
        for (int i = 0; i < FriendList.Count; i++)
        {
            FriendSet Friend = (Instantiate(FriendP) as GameObject).GetComponent<FriendSet>();
            Friend.transform.parent = m_SendGrid;
            // Rows are 150 units apart, so friend 2 sits at y = -300.
            Friend.transform.localPosition = new Vector3(0, -150 * i, 0);
            Friend.SetData(FriendList[i]);
            Friend.m_ClickFunc = Click;
            Friend.m_HeroClickFunc = HeroClick;
            m_Friends.Add(Friend);
        }
    }

	// 给朋友发信
    private void Click(M2C_DB_FRIEND_DATA Friend, FriendSet NowFriend)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // m_NowFriend is the receiver for the later confirmation and packet, so SendMail relies on
        // a friend having been clicked first.
        m_NowFriend = Friend;

        m_SendTitleLabel.text = Friend.pFriendName;
        m_SendMailTitle.defaultText = _GAMEDATA_<uint, _STRINGDATA_>.GetData(345).pString;
        m_SendMailContect.defaultText = _GAMEDATA_<uint, _STRINGDATA_>.GetData(346).pString;

        // Both the placeholder and the visible label are set, so the inputs open showing the
        // prompt text.
        m_SendMailTitle.label.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(345).pString;
        m_SendMailContect.label.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(346).pString;

        StartCoroutine(SendOpen());
    }

    private void SendMail()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        // Checks run in order: both fields blank, then filtered words in either field, then a
        // yes/no confirmation naming the friend. Both buttons of the two message dialogs call
        // SendIsFail, which clears the lock.
        if ((m_SendMailTitle.text == m_SendMailTitle.defaultText || m_SendMailTitle.text == string.Empty) && (m_SendMailContect.text == m_SendMailContect.defaultText || m_SendMailContect.text == string.Empty))
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(343).pString, SendIsFail, SendIsFail);
        }
        else if (_STRINGDATA_.IsFilterWord(m_SendMailTitle.text) || _STRINGDATA_.IsFilterWord(m_SendMailContect.text))
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(347).pString, SendIsFail, SendIsFail);
        }
        else 
        {
            string SendStr = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(341).pString, m_NowFriend.pFriendName);
            CommonAskWnd.CreateCommonYesNoWnd(SendStr, SendMailOK, SendMailCancel);
        }
    }

    private bool SendMailOK()
    {
        C2M_SendMail sendprotocol = new C2M_SendMail();

        sendprotocol.ReceiverID = m_NowFriend.pFriendID;
        sendprotocol.Receiver = m_NowFriend.pFriendName;
        sendprotocol.Title = m_SendMailTitle.text;
        sendprotocol.Content = m_SendMailContect.text;

        // g_Lock stays set after posting; in this class it is cleared later by the dialogs that
        // SendMailResponse opens, or by OnTimeout.
        NetworkTask.PostPacket(sendprotocol, this);

        return true;
    }

    private bool SendMailCancel()
    {
        MainScreenControll.g_Lock = false;

        return true;
    }

    public void SendMailResponse(bool IsSuccess, string Msg)
    {
        if (IsSuccess)
        {
            // On success, closing the dialog runs SendIsSuccess, which slides back to the friend
            // list and clears the lock at the end; on failure the given message is shown and
            // closing it clears the lock.
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(342).pString, SendIsSuccess, SendIsSuccess);
            NGUITools.PlaySound(GData.dataLoadManager.LoadAsAudioClip("Data/snd912"));
        }
        else
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, Msg, SendIsFail, SendIsFail);
        }
    }

    private void HeroClick(DB_HERO_DATA Hero)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        
        // The detail view is built with combining, auto-equip, locking and equipping turned off
        // and is kept inactive; this window is stored as m_HiddenWnd before the detail is passed
        // to AddMarkEffect.
        HeroDetail detail = HeroDetail.Create();
        detail.CanCombine = false;
        detail.CanAutoEquip = false;
        detail.CanLock = false;
        detail.EquipFlag = false;
        detail.SetSoloHero(Hero);
        detail.gameObject.SetActive(false);

        m_MainScreenControll.m_HiddenWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(detail);
    }

    private bool SendIsSuccess()
    {
        StartCoroutine(SendBack());

        return true;
    }

    private bool SendIsFail()
    {
        MainScreenControll.g_Lock = false;

        return true;
    }

    // 超时
    private void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    IEnumerator SendOpen()
    {
        // The compose panel is activated before sliding so it is visible while it moves in.
        m_Send.SetActive(true);

        Vector3 MoveDis = new Vector3(750, 0, 0);

        // 开始动画
        float StartTime = Time.time;
        // m_MoveSpeed is used as a duration in seconds: with 0.5, after 0.25 s Factor is 0.5 and
        // the menu sits 375 units left of its start. If it is zero or less, the loop is skipped
        // and the panels jump to their end positions.
        while ((Time.time - StartTime) < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_SendMenu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos - MoveDis, Factor);
            m_Send.transform.localPosition = Vector3.Lerp(m_SendStartPos + MoveDis, m_SendStartPos, Factor);

            yield return new WaitForEndOfFrame();
        }

        // The last pass through the loop ends with Factor below 1, so the end positions are set
        // exactly here.
        m_SendMenu.transform.localPosition = m_MenuStartPos - MoveDis;
        m_Send.transform.localPosition = m_SendStartPos;

        m_SendMenu.SetActive(false);

        MainScreenControll.g_Lock = false;
    }

    IEnumerator SendLeave(BaseWnd NextWnd)
    {
        Vector3 MoveDis = new Vector3(750, 0, 0);

        float StartTime = Time.time;
        while ((Time.time - StartTime) < m_MoveSpeed) 
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_Send.transform.localPosition = Vector3.Lerp(m_SendStartPos, m_SendStartPos + MoveDis, Factor);

            yield return new WaitForEndOfFrame();
        }

        m_Send.transform.localPosition = m_SendStartPos + MoveDis;

        // Hidden before LoadNextWnd and destroyed after it, so the next window loads while this
        // one is no longer shown.
        gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(NextWnd);

        Destroy(gameObject);
    }

    IEnumerator SendBack()
    {
        // Resets the header text from the string table, since Click put the friend's name there.
        m_SendTitleLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(307).pString;
        m_SendMenu.SetActive(true);

        Vector3 MoveDis = new Vector3(750, 0, 0);

        float StartTime = Time.time;
        while ((Time.time - StartTime) < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;

            m_SendMenu.transform.localPosition = Vector3.Lerp(m_MenuStartPos - MoveDis, m_MenuStartPos, Factor);

            m_Send.transform.localPosition = Vector3.Lerp(m_SendStartPos, m_SendStartPos + MoveDis, Factor);

            yield return new WaitForEndOfFrame();
        }

        m_SendMenu.transform.localPosition = m_MenuStartPos;
        m_Send.transform.localPosition = m_SendStartPos + MoveDis;

        // The compose panel is deactivated only after it has fully slid off to the right.
        m_Send.SetActive(false);

        MainScreenControll.g_Lock = false;
    }
}
