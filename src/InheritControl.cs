/*
 * Shows the player's inheritance code and sends a new password for it. Submit validates the typed
 * text, takes the global lock and posts its MD5 hash. InheritResponse or OnTimeout later releases
 * the lock, and InheritResponse also shows the result message.
 */
using System.Text.RegularExpressions;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class InheritControl : BaseWnd
{
    public UILabel m_InviteID;    //邀请码
    public UIInput m_Password;    //设定的邀请码

    private static string m_Path = "THSGUIEx/SetWnd/Inherit";  

    //静态方法 场景加载时 初始化用
    public static InheritControl Create()
    {
        InheritControl mControl = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<InheritControl>();
        mControl.m_Instance = mControl.gameObject;
        return mControl;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = ((GameObject)Instantiate(Resources.Load(m_Path)));
        }
        BaseWnd mWnd = m_Instance.GetComponent<InheritControl>();
        mWnd.m_Instance = m_Instance;

        return mWnd;
    }
    public override void Open()
    {
        Init();
        MainScreenControll.g_Lock = false;
    }
    protected override void Init()
    {
        // Formats string-table entry 791 with the player's invite id for the label, and sets the
        // input placeholder from entry 793.
        m_InviteID.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(791).pString,GData.PlayerParams.AddStringPoint(GData.PlayerParams.m_pInviteId));
        m_Password.defaultText = _GAMEDATA_<uint, _STRINGDATA_>.GetData(793).pString;
    }

    void Clear()
    {
        m_Password.text = string.Empty;
    }

    void Submit()
    {
        if (m_Password.text == string.Empty)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(794).pString);
            return;
        }
        // Each match is one ASCII letter or digit, so the count equals the length only when every
        // character qualifies; "ab_1" gives 3 matches against length 4 and is rejected.
        if (Regex.Matches(m_Password.text, "[a-zA-Z0-9]").Count != m_Password.text.Length)
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(795).pString);
            return;
        }
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        // Only the MD5 of the text is sent; the lock stays held until the response or a timeout.
        NetworkTask.PostPacket(new C2M_ProduceContinueCode()
        {
            password = Utility.MD5(System.Text.Encoding.Default.GetBytes(m_Password.text))
        }, this);
    }

    void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    //继承码回应，显示继承码结束时间
    public void InheritResponse(long deadline)
    {
        string Inherit = GData.PlayerParams.AddStringPoint(GData.PlayerParams.m_pInviteId);
        string Password = m_Password.text;
        // deadline is read as DateTime ticks.
        string Deadline = new System.DateTime(deadline).ToString("yyyy/MM/dd HH:mm:ss");
        // Entry 796 receives the invite id, the password still in the input field, and the
        // deadline, in that order.
        string Result = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(796).pString,Inherit,Password,Deadline);
        CommonAskWnd.CreateCommonAskWnd(string.Empty, Result);
        MainScreenControll.g_Lock = false;
    }

    public override void Back()
    {
        // Unlike AnnouncementControl there is no window-stack check; it always leaves with no
        // target once the lock is free.
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        StopAllCoroutines();
        m_MainScreenControll.m_DelWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }
}
