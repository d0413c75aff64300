/*
 * A window that lists the player's mates as MateSelect rows, built from a Resources prefab at
 * m_Path. Open sets the sort label and calls Load, which rebuilds every row. Clicking a row opens
 * a TeamSelectControl for m_PointID and m_SallyFunc, and clicking a leader opens a HeroDetail.
 * Each handler that opens a window first checks and then sets the static
 * MainScreenControll.g_Lock, and OnTimeout clears it.
 */
using UnityEngine;
using System.Collections.Generic;
public class MateSelectControl : BaseWnd 
{
    static string m_Path = "THSGUIEx/VestigesWnd/VES_SELECT_MATE";
    public Transform m_Mate;
    public UIPanel m_Panel;
    List<MateSelect> m_Mates = new List<MateSelect>();
    public UILabel m_OrderType;

    uint m_PointID = 0;

    protected TeamSelectControl.SallyFunc m_SallyFunc = null;

    /// <summary>
    /// SetData must run before any row is clicked, because MateClick passes m_PointID and
    /// m_SallyFunc on.
    /// </summary>
    public void SetData(uint PointID, TeamSelectControl.SallyFunc sally_func)
    {
        m_PointID = PointID;
        m_SallyFunc = sally_func;
    }

    public static MateSelectControl Create()
    {
        MateSelectControl wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<MateSelectControl>();
        wnd.m_Instance = wnd.gameObject;
 
       return wnd;
    }

    /// <summary>
    /// Re-creates the window object if it has been destroyed. It then copies the instance reference
    /// and m_PointID onto the component found there.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        MateSelectControl wnd = m_Instance.GetComponent<MateSelectControl>();
        wnd.m_Instance = m_Instance;
        wnd.m_PointID = m_PointID;
        return wnd;
    }

    public override void Open()
    {
        // The friend sort type from the player params is also used as the string table key for
        // this label.
        m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
        Load();
        base.Open();
    }

    public override void Refresh()
    {
        Load();
    }

    public override void OnMusic()
    {
        NGUITools.PlayMusic((AudioClip)GData.dataLoadManager.LoadAsAudioClip("Data/mus11"));
    }

    public void Load()
    {
        m_Objs.Clear();
        m_Mates.Clear();
        // Destroy is deferred to the end of the frame, so childCount stays stable during this
        // loop. DetachChildren then empties m_Mate at once, so new rows are not mixed with ones
        // still waiting to be destroyed.
        for (int index = 0; index < m_Mate.childCount; index++)
        {
            Destroy(m_Mate.GetChild(index).gameObject);
        }
        m_Mate.DetachChildren();

        List<TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA> list = GData.PlayerParams.GetMate();
        Object LoadBtn = Resources.Load("THSGUIEx/VestigesWnd/Mate");

        for (int i = 0; i < list.Count; i++)
        {
            MateSelect ins = (Instantiate(LoadBtn) as GameObject).GetComponent<MateSelect>();
            ins.transform.parent = m_Mate;
            // Rows stack downward 160 units apart, so the third mate sits at y -320.
            ins.transform.localPosition = new Vector3(0, -160 * i, 0);
            ins.m_LeaderFunc = DetailOpen;
            ins.m_ClickFunc = MateClick;
            ins.SetData(list[i]);
            m_Mates.Add(ins);
            m_Objs.Add(ins.gameObject.transform);
        }
    }

    void MateClick(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA Mate, bool IsFriend)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        // The lock stops a second window from opening before this one finishes. In this class,
        // only OnTimeout releases it.
        MainScreenControll.g_Lock = true;

        TeamSelectControl Wnd = TeamSelectControl.Create();
        Wnd.SetData(m_PointID, Mate, IsFriend, m_SallyFunc);
        Wnd.gameObject.SetActive(false);
        Leave(Wnd);
    }

    void DetailOpen(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero)
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        HeroDetail Wnd = HeroDetail.Create();
        // Combining, auto equip, locking and the equip flag are all switched off for a mate's
        // hero.
        Wnd.CanCombine = false;
        Wnd.CanAutoEquip = false;
        Wnd.CanLock = false;
        Wnd.EquipFlag = false;
        Wnd.SetSoloHero(Hero);
        Wnd.gameObject.SetActive(false);

        m_MainScreenControll.m_HiddenWnd = gameObject;
        m_MainScreenControll.AddMarkEffect(Wnd);
    }

    void OrderOpen()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;

        Order Wnd = Order.Create();
        Wnd.m_OrderTarget = Order.OrderTarget.FRIEND;
        Wnd.m_UpdateFunc = HeroUpdate;
        Wnd.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(Wnd);
    }

    void HeroUpdate()
    {
        List<TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_FRIEND_DATA> list = GData.PlayerParams.GetMate();
        // Rows are rebound in place only while the mate count still matches. With 4 rows and 4
        // mates, each row takes the mate at its index in the current list. Otherwise nothing
        // changes until the next Load.
        if (m_Mates.Count == list.Count)
        {
            m_OrderType.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(GData.PlayerParams.GetFriendOrderType()).pString;
            for (int i = 0; i < list.Count; i++)
            {
                m_Mates[i].SetData(list[i]);
            }
        }
    }

    void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }
}
