/*
 * Lets the player choose one of six team pages for a stage, shows the stage and the leader's and
 * support hero's peculiarity texts, checks the stage's sortie limits, and then either hands the
 * choice to a supplied callback or posts a battle request. SetData must come first; Open then runs
 * Init, rebuilds the pages in Load, restores the page saved under the "Leader" preference and
 * slides the menu in. The static MainScreenControll.g_Lock is shared with other windows: each user
 * action returns early if it is set, sets it, and it is cleared again by IsOK, OnTimeout,
 * CheckLimitMessage or the end of MenuOpen. Long explanation labels scroll in marquee coroutines
 * that Reset restarts whenever the shown page changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class TeamSelectControl : BaseWnd
{

    /// <summary>
    /// Receives the selected team page index, the support friend's ID and the stage's point data
    /// when a sortie is confirmed.
    /// </summary>
    public delegate void SallyFunc(int team, string invite, _POINTDATA_ pointdata);

    /// <summary> 队伍详细信息列表 </summary>
    public CommonList m_Menu;

    /// <summary> 当前队伍的数字 </summary>
    public UILabel m_TeamNumber;

    /// <summary> 地图名 </summary>
    public UILabel m_MapName;
    /// <summary> 关卡名 </summary>
    public UILabel m_PointName;
    /// <summary> 战斗回合数 </summary>
    public UILabel m_Round;

    /// <summary> 战斗限制 </summary>
    public UILabel m_Peculiarity;
    /// <summary> 战斗限制说明 </summary>
    public UILabel m_PeculiarityExplain;

    /// <summary> 助战强制转职规则 </summary>
    public UILabel m_MatePeculiarity;
    /// <summary> 助战强制转职说明 </summary>
    public UILabel m_MatePeculiarityExplain;

    /// <summary> 队列菜单初始位置 </summary>
    private Vector3 m_MenuStartPos;
    /// <summary> 徽章说明初始位置 </summary>
    private Vector3 m_PecStartPos;
    /// <summary> 转职说明初始位置 </summary>
    private Vector3 m_MatePecStartPos;
    /// <summary> 观战武将数据 </summary>
    public DB_HERO_DATA m_MateHero;

    /// <summary> 跑马灯移动速度 </summary>
    public float m_MarqueeSpeed = 0.5f;

    /// <summary> 跑马灯协程 </summary>
    private Coroutine m_PecRun, m_MatePecRun;

    /// <summary> 队伍列表 </summary>
    private List<VesTeamSet> m_Teams = new List<VesTeamSet>();
    /// <summary> 当前地图的ID </summary>
    private uint m_PointID = 0;

    /// <summary> 助战 </summary>
    private M2C_DB_FRIEND_DATA m_Mate = null;
    /// <summary> 是否是好友 </summary>
    private bool m_IsFriend = false;

    /// <summary> 绊绳 </summary>
    public GameObject m_BindingGO = null;
    /// <summary> 绊绳背景图 </summary>
    public UISprite m_BindingBG = null;
    /// <summary> 绊绳信息 </summary>
    public UILabel m_BindingInfo = null;


    /// <summary>
    /// Cache from team page index to that page's member heroes. BindingClick fills it the first
    /// time a page is clicked, later clicks reuse it, and CheckMatch reads it.
    /// </summary>
    private SortedList<int, List<DB_HERO_DATA>> m_HeroInTeam = new SortedList<int, List<DB_HERO_DATA>>();

    /// <summary>
    /// When set, Sally calls this instead of starting the switching effect and sending the battle
    /// request itself.
    /// </summary>
    protected SallyFunc m_SallyFunc;

    private static string m_Path = "THSGUIEx/VestigesWnd/VES_SELECT_TEAM";
    /// <summary>
    /// Must run before Open, because Init reads the point ID and Load dereferences the mate's
    /// Leader.
    /// </summary>
    public void SetData(uint PointID, M2C_DB_FRIEND_DATA Mate, bool IsFriend, SallyFunc sally_func)
    {
        m_PointID = PointID;
        m_Mate = Mate;
        m_IsFriend = IsFriend;
        m_SallyFunc = sally_func;
    }

    /// <summary>
    /// Builds the window from its prefab and records the new object as its own instance.
    /// </summary>
    public static TeamSelectControl Create()
    {
        GameObject Obj = Object.Instantiate(Resources.Load(m_Path)) as GameObject;
        TeamSelectControl Ret = Obj.GetComponent<TeamSelectControl>();
        Ret.m_Instance = Ret.gameObject;
        return Ret;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Object.Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        // Copies the point, mate and friend flag onto the component of the (possibly re-created)
        // instance so a resumed window shows the same stage.
        TeamSelectControl T = m_Instance.GetComponent<TeamSelectControl>();
        T.m_Instance = m_Instance;
        T.m_PointID = m_PointID;
        T.m_Mate = m_Mate;
        T.m_IsFriend = m_IsFriend;
        return T;
    }

    protected override void Init()
    {
        m_MenuStartPos = m_Menu.transform.localPosition;
        m_PecStartPos = m_PeculiarityExplain.transform.localPosition;
        m_MatePecStartPos = m_MatePeculiarityExplain.transform.localPosition;
        // Parks the menu 750 units to the right so MenuOpen can slide it back to the saved start
        // position.
        m_Menu.transform.localPosition = new Vector3(750, 0, 0);

		_POINTDATA_ pt = _GAMEDATA_<uint, _POINTDATA_>.GetData(m_PointID);
        if (pt != null)
        {
			m_MapName.text = pt.MapName;
			m_PointName.text = pt.PointName;
            // The round count shown is the number of entries in the point's Round array, inserted
            // into text entry 21.
            m_Round.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(21).pString, pt.Round.Length);
        }

        // 关了绊绳界面
        if (m_BindingGO)
            m_BindingGO.SetActive(false);
    }

    public override void Open()
    {
        Init();
        Load();

        // The page used for the last sent battle; PlayerPrefs.GetInt returns 0 when the key was
        // never written, so the first page is shown by default.
        int Pos = UnityEngine.PlayerPrefs.GetInt("Leader");
        m_Menu.SetPage(Pos);
        m_Menu.checkPageBtn();

        // Guards against a saved page index that has no team built for it.
        if (m_Teams.Count > Pos)
        {
            m_Teams[Pos].SetPecuiliarity();
        }
        // Pages are zero-based but shown one-based: page 2 displays "3".
        m_TeamNumber.text = (Pos + 1).ToString();
        Reset();
        StartCoroutine(MenuOpen());
    }

    public override void Leave(BaseWnd Next)
    {
        StartCoroutine(MenuLeavel(Next));
    }

    public override void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus11"));
    }

    public void Load()
    {
        m_Teams.Clear();
        // Destroy only takes effect at the end of the frame, so the old children are also detached
        // below to keep them out of childCount and the page layout right away.
        for (int i = 0; i < m_Menu.m_Grid.childCount; i++)
        {
            Destroy(m_Menu.m_Grid.GetChild(i).gameObject);
        }
        m_Menu.m_Grid.DetachChildren();
        m_Menu.LoadData(6);
        m_Menu.m_DragEventFunc = DragEvent;

        Object Teams = Resources.Load("THSGUIEx/VestigesWnd/VesTeam");
        // Builds exactly six team pages, each 720 units apart on the grid, so page 3 sits at x =
        // 2160.
        for (int i = 0; i < 6; i++)
        {
            GameObject Obj = Object.Instantiate(Teams) as GameObject;
            VesTeamSet T = Obj.GetComponent<VesTeamSet>();
            T.transform.parent = m_Menu.m_Grid;
            T.transform.localPosition = new Vector3(i * 720, 0, 0);
            // All pages share the window's four peculiarity labels; whichever page calls
            // SetPecuiliarity writes its own text into them.
            T.m_Peculiarity = m_Peculiarity;
            T.m_PeculiarityExplain = m_PeculiarityExplain;
            T.m_MatePeculiarity = m_MatePeculiarity;
            T.m_MatePeculiarityExplain = m_MatePeculiarityExplain;
            T.m_ResetFunc = Reset;
            T.m_ClickFunc = HeroClick;
            foreach (HeroSet Hero in T.m_Heros)
            {
                // Drag and release on a hero portrait are routed to the menu so a drag that starts
                // on a hero still turns the page.
                Hero.m_ReleaseFunc = m_Menu.Release;
                Hero.m_DragFunc = m_Menu.Drag;
            }
            // Each page reads team slots i*4 to i*4+3 from the player's data and shows the mate's
            // leader as the fifth, support, slot.
            T.SetData(i, m_Mate.Leader, m_IsFriend);
            m_Teams.Add(T);
        }
    }

    /// <summary>
    /// Opens the hero detail window for a clicked hero and hides this window behind it.
    /// </summary>
    private void HeroClick(DB_HERO_DATA Hero)
    {
        if (MainScreenControll.g_Lock == true)
        {
            return;
        }
        else
        {
            MainScreenControll.g_Lock = true;
        }
        HeroDetail Next = HeroDetail.Create();
        Next.CanCombine = false;
        // Auto-equip and equipment editing are offered only for heroes the player owns; the
        // support hero is not in the player's hero table.
        Next.CanAutoEquip = GData.PlayerParams.m_Heros.ContainsKey(Hero.uniqID);
        Next.CanLock = false;
        Next.EquipFlag = GData.PlayerParams.m_Heros.ContainsKey(Hero.uniqID);
        Next.SetSoloHero(Hero);
        Next.gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    /// <summary>
    /// Called by the menu with the new page index after a drag; shows that team's peculiarities and
    /// restarts the marquees.
    /// </summary>
    private void DragEvent(int NowTeam)
    {
        m_Teams[NowTeam].SetPecuiliarity();
        m_TeamNumber.text = (NowTeam + 1).ToString();
        Reset();
    }

    /// <summary>
    /// Stops the running marquees, then starts a scrolling effect only for texts longer than 40.
    /// </summary>
    private void Reset()
    {
        if (m_PecRun != null) StopCoroutine(m_PecRun);
        if (m_MatePecRun != null) StopCoroutine(m_MatePecRun);
        // The label is first returned to its start position so a marquee stopped mid-scroll does
        // not leave the text shifted.
        m_PeculiarityExplain.transform.localPosition = m_PecStartPos;
        // The 40 threshold is the same length TextRunEffect subtracts when computing how far to
        // scroll.
        if (GData.PlayerParams.GetTextLength(m_PeculiarityExplain.text) > 40)
        {
            m_PecRun = StartCoroutine(TextRunEffect(m_PeculiarityExplain, m_PecStartPos));
        }

        m_MatePeculiarityExplain.transform.localPosition = m_MatePecStartPos;
        if (GData.PlayerParams.GetTextLength(m_MatePeculiarityExplain.text) > 40)
        {
            m_MatePecRun = StartCoroutine(TextRunEffect(m_MatePeculiarityExplain, m_MatePecStartPos));
        }
    }

    /// <summary>
    /// Starts a sortie with the current page after the limit and leader checks.
    /// </summary>
    private void Sally()
    {
        _POINTDATA_ pt = _GAMEDATA_<uint, _POINTDATA_>.GetData(m_PointID);
        if (pt != null)
        {
            // The lock is taken only when the point exists; with no point data the method does
            // nothing.
            if (MainScreenControll.g_Lock == true)
            {
                return;
            }
            else
            {
                MainScreenControll.g_Lock = true;
            }

            // A failed limit shows a message instead, and CheckLimitMessage releases the lock.
            if (CheckLimit(pt))
            {
                CheckLimitMessage(pt);
                return;
            }

            // Slot page*4 is the page's leader slot (page 1 checks slot 4); an empty leader shows
            // text 225, and IsOK releases the lock when the dialog closes.
            if (GData.PlayerParams.m_Team[m_Menu.m_nNowPage * 4] == 0)
            {
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1022).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(225).pString, IsOK, IsOK);
            }
            else
            {
                if (m_SallyFunc != null)
                {
                    // The callback path returns here, so neither the switching effect nor
                    // SendBattle runs.
                    m_SallyFunc(m_Menu.m_nNowPage, m_Mate.pFriendID, pt);
                    return;
                }

                // 显示出击界面
                MarkSwitching.CreateSwitching(SendBattle, false);
            }
        }
    }

    /// <summary>
    /// 绊绳相关的，点击队长进行判定
    /// </summary>
    private void BindingClick()
    {
        m_BindingInfo.text = string.Empty;

        List<DB_HERO_DATA> m_HeroList = new List<DB_HERO_DATA>();
        // Builds the current page's hero list only on the first click for that page; later clicks
        // reuse the cached list.
        if (!m_HeroInTeam.ContainsKey(m_Menu.m_nNowPage))
        {
            // This instance is replaced by TryGetValue's out value; slots whose ID is not in the
            // player's hero table are skipped.
            DB_HERO_DATA Hero = new DB_HERO_DATA();
            for (int i = 0; i < 4; ++i)
            {
                // Slot numbers 1 to 4 are passed to M2C_Team.IndexOf for the current page.
                long uid = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_Menu.m_nNowPage, i + 1)];
                if (GData.PlayerParams.m_Heros.TryGetValue(uid, out Hero))
                {
                    if (Hero != null)
                        m_HeroList.Add(Hero);
                }
            }
            m_HeroInTeam.Add(m_Menu.m_nNowPage, m_HeroList);
        }
        int nLine = 0;
        int iid = 0;

        // Walks the binding table by index until GetByIndex returns null.
        while (true)
        {
           _BINDINGDATA_ data= _GAMEDATA_<uint, _BINDINGDATA_>.GetByIndex(iid);
           if (data == null)
           {
               break;
           }

           bool isMatched = true;
           // Every non-zero hero ID in the entry must be in the team; zero slots are ignored and
           // checks stop at the first miss. An entry with uHero1 = A and uHero2 = B matches only a
           // team holding both A and B.
           if (data.uHero1 != 0 && isMatched)
           {
               isMatched &= CheckMatch(data.uHero1);
           }
           if (data.uHero2 != 0 && isMatched)
           {
               isMatched &= CheckMatch(data.uHero2);
           }
           if (data.uHero3 != 0 && isMatched)
           {
               isMatched &= CheckMatch(data.uHero3);
           }
           if (data.uHero4 != 0 && isMatched)
           {
               isMatched &= CheckMatch(data.uHero4);
           }

           if (isMatched)
           {
               // A matched binding's name and description come from the peculiarity entry with the
               // same id, each adding two lines.
               _PECULIARITYDATA_ peculiar = _GAMEDATA_<uint, _PECULIARITYDATA_>.GetData((uint)data.id);
               if (peculiar != null)
               {
                   m_BindingInfo.text += string.Format("{0}\n{1}\n", peculiar.pName, peculiar.pCommon);
                   nLine += 2;
               }
           }

           iid++;
        }

        var scl = m_BindingBG.transform.localScale;
        // The background height follows the text: 32 per line plus 20, so two matches (4 lines)
        // give 148.
        m_BindingBG.transform.localScale = new Vector3(scl.x, (32 * nLine) + 20, scl.z);

        // The panel is only shown when at least one binding matched.
        if (m_BindingGO && m_BindingInfo.text != string.Empty)
        {
            m_BindingGO.SetActive(true);
        }
    }
    private void BindingRelease()
    {
        if (m_BindingGO)
            m_BindingGO.SetActive(false);
    }

    /// <summary>
    /// 比较队伍中是否有相同的武将
    /// </summary>
    private bool CheckMatch(uint heroID)
    {
        // Returns true if any hero in the current page's cached list has this hero ID; a page not
        // yet cached, or a hero ID of 0, gives false.
        bool Ret = false;
        List<DB_HERO_DATA> nowTeam = new List<DB_HERO_DATA>();
        if (m_HeroInTeam.TryGetValue(m_Menu.m_nNowPage, out nowTeam))
        {
            foreach (DB_HERO_DATA hero in nowTeam)
            {
                if (heroID != 0 && hero.heroID != 0)
                {
                    Ret |= heroID == hero.heroID;
                }
            }
        }
        return Ret;
    }

    /// <summary>
    /// 检查当前队伍是否不满足关卡的出击限制
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private bool CheckLimit(_POINTDATA_ point)
    {
        VesTeamSet team = m_Teams[m_Menu.m_nNowPage];
        int nCount = 0;
        // Counts occupied member slots among the first four; slot 4, the support hero, is not
        // counted.
        for (int i = 0; i < team.m_Heros.Length && i < 4; i++)
        {
            if (team.m_Heros[i] != null && team.m_Heros[i].m_HeroData != null)
            {
                nCount++;
            }
        }
        bool Ret = false;
        bool isMatch = false;
        switch (point.VictoryType)
        {
            // Returns true when the team breaks the limit: fewer members than VictoryParam[0]
            // here, more than it in the next case.
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_PEOPEL:
                Ret = nCount < point.VictoryParam[0];
                break;
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_PEOPEL_UP:
                Ret = nCount > point.VictoryParam[0];
                break;
            // Every member's element must be one of the listed elements; the loop stops at the
            // first member whose element is not listed. With params {1, 2} and members of elements
            // {1, 1, 3} it fails on the third member.
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_ANDELEMENT:
                for (int i = 0; i < team.m_Heros.Length && i < 4 && !Ret; i++)
                {
                    if (team.m_Heros[i] != null && team.m_Heros[i].m_HeroData != null)
                    {
                        isMatch = false;
                        for (int j = 0; j < point.VictoryParam.Length && !isMatch; j++)
                        {
                            isMatch = point.VictoryParam[j] == team.m_Heros[i].m_HeroData.HeroData.Element;
                        }
                        Ret = !isMatch;
                    }
                }
                break;
            // Every listed element must appear on at least one member. With params {1, 2} and
            // member elements {1, 1, 3} it fails because element 2 is missing.
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_ORELEMENT:
                for (int i = 0; i < point.VictoryParam.Length && !Ret; i++)
                {
                    isMatch = false;
                    for (int j = 0; j < team.m_Heros.Length && j < 4; j++)
                    {
                        if (team.m_Heros[j] != null && team.m_Heros[j].m_HeroData != null)
                        {
                            isMatch |= point.VictoryParam[i] == team.m_Heros[j].m_HeroData.HeroData.Element;
                        }
                    }
                    Ret = !isMatch;
                }
                break;
            default:
                Ret = false;
                break;
        }
        return Ret;
    }

    /// <summary>
    /// 显示消息框，并没做判定你不能出击！
    /// </summary>
    /// <param name="point"></param>
    private void CheckLimitMessage(_POINTDATA_ point)
    {
        VesTeamSet team = m_Teams[m_Menu.m_nNowPage];
        int nCount = 0;
        // Counts members the same way as CheckLimit so the message reports the same number the
        // check used.
        for (int i = 0; i < team.m_Heros.Length && i < 4; i++)
        {
            if (team.m_Heros[i] != null && team.m_Heros[i].m_HeroData != null)
            {
                nCount++;
            }
        }
        string Message = string.Empty;
        switch (point.VictoryType)
        {
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_PEOPEL:
                Message = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1522).pString, point.VictoryParam[0], nCount);
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1521).pString, Message, IsOK, IsOK);
                break;
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_PEOPEL_UP:
                Message = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1524).pString, point.VictoryParam[0], nCount);
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1523).pString, Message, IsOK, IsOK);
                break;
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_ANDELEMENT:
                // The text entry depends on how many elements are listed: 1501 + count, so two
                // elements use entry 1503, with 1501 as the title; the OR case uses 1506 + count
                // and 1506.
                Message = SetMessage(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(1501 + point.VictoryParam.Length)).pString, point);
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1501).pString, Message, IsOK, IsOK);
                break;
            case _POINTDATA_.Type.STAGE_VICTORYTYPE_ORELEMENT:
                Message = SetMessage(_GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(1506 + point.VictoryParam.Length)).pString, point);
                CommonAskWnd.CreateCommonAskWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1506).pString, Message, IsOK, IsOK);
                break;
            default:
                break;
        }
        // Releases the lock Sally took, also for types that show no dialog.
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Fills the format text with element names from text entry 1510 + element (element 3 uses
    /// 1513).
    /// </summary>
    private string SetMessage(string msg, _POINTDATA_ point)
    {
        string[] param = new string[4];
        for (int i = 0; i < param.Length; ++i)
        {
            param[i] = i < point.VictoryParam.Length ? _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(1510 + point.VictoryParam[i])).pString : string.Empty;
        }
        // Only one to four elements are formatted; any other count returns the text unchanged.
        switch (point.VictoryParam.Length)
        {
            case 1:
                msg = string.Format(msg, param[0]);
                break;
            case 2:
                msg = string.Format(msg, param[0], param[1]);
                break;
            case 3:
                msg = string.Format(msg, param[0], param[1], param[2]);
                break;
            case 4:
                msg = string.Format(msg, param[0], param[1], param[2], param[3]);
                break;
            default:
                break;
        }
        return msg;
    }

    private void SendBattle()
    {
        // Saves the page so the next Open starts on the team that was sent.
        UnityEngine.PlayerPrefs.SetInt("Leader", m_Menu.m_nNowPage);
        // Posts the battle request with this window as the task owner, using the current page, the
        // friend's ID and the point ID.
        NetworkTask.PostPacket(new C2M_CreateBattle()
        {
            nTeam = m_Menu.m_nNowPage,
            pInvite = m_Mate.pFriendID,
            uPoint = m_PointID,
        }, this);
    }

    /// <summary>
    /// Locks the screen and loads the auto-equip tip window as the next window.
    /// </summary>
    private void AutoEquip()
    {
        if (MainScreenControll.g_Lock == true)
        {
            return;
        }
        else
        {
            MainScreenControll.g_Lock = true;
        }
        AutoEquipTipControl AT = AutoEquipTipControl.Create();
        AT.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(AT);
    }

    /// <summary>
    /// Used as both dialog callbacks; closing the dialog either way releases the lock.
    /// </summary>
    private bool IsOK()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    /// <summary>
    /// Undoes the switching effect and releases the lock so the player can act again.
    /// </summary>
    private void OnTimeout()
    {
        MarkSwitching.Back();
        MainScreenControll.g_Lock = false;
    }

    /// <summary> 菜单出现协程 </summary>
    private IEnumerator MenuOpen()
    {
        Vector3 MovDis = new Vector3(750, 0, 0);
        float StartTime = Time.time;
        // Lasts m_MoveSpeed seconds; with 0.5 s and 0.25 s elapsed the menu is 375 units right of
        // its start.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos + MovDis, m_MenuStartPos, Factor);
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact end position and only then releases the lock taken before the window
        // opened.
        m_Menu.transform.localPosition = m_MenuStartPos;
        MainScreenControll.g_Lock = false;
        yield break;
    }

    /// <summary> 菜单离开协程 </summary>
    private IEnumerator MenuLeavel(BaseWnd Next)
    {
        Vector3 MovDis = new Vector3(750, 0, 0);
        float StartTime = Time.time;
        // Slides the menu 750 units right, then loads the next window and destroys this one.
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float Factor = (Time.time - StartTime) / m_MoveSpeed;
            m_Menu.transform.localPosition = Vector3.Lerp(m_MenuStartPos, m_MenuStartPos + MovDis, Factor);
            yield return new WaitForEndOfFrame();
        }
        m_Menu.transform.localPosition = m_MenuStartPos + MovDis;
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(gameObject);
        yield break;
    }

    /// <summary> 文本移动的协程 </summary>
    private IEnumerator TextRunEffect(UILabel Text, Vector3 StartPos)
    {
        // Repeats while the window is active: wait 3 s, scroll left, hold 3 s, then ease back into
        // place over 1 s.
        while (gameObject.activeSelf)
        {
            float StartTime = Time.time;
            while (Time.time - StartTime < 3 && gameObject.activeSelf)
            {
                yield return null;
            }
            int StringLength = System.Text.Encoding.Default.GetByteCount(Text.text);
            // 总计长度 
            float AddDistance = (StringLength - 40) * Text.transform.localScale.x * 0.5f;
            float StartDistance = m_MarqueeSpeed;
            // Moves m_MarqueeSpeed units per frame and clamps the last step so the text stops
            // exactly at the scroll distance.
            while (StartDistance < AddDistance && gameObject.activeSelf)
            {
                Text.gameObject.transform.localPosition = StartPos - new Vector3(StartDistance, 0, 0);
                StartDistance += m_MarqueeSpeed;
                if (StartDistance > AddDistance)
                {
                    StartDistance = AddDistance;
                }
                yield return null;
            }
            Text.transform.localPosition = StartPos - new Vector3(AddDistance, 0, 0);
            StartTime = Time.time;
            while (Time.time - StartTime < 3 && gameObject.activeSelf)
            {
                yield return null;
            }
            Text.transform.localPosition = new Vector3(265, Text.transform.localPosition.y, Text.transform.localPosition.z);
            StartTime = Time.time;
            while (Time.time - StartTime < 1 && gameObject.activeSelf)
            {
                // Eases from 20 label-scale units right of the start back to the start over one
                // second.
                Text.transform.localPosition = Vector3.Lerp(StartPos + new Vector3(20 * Text.transform.localScale.x, 0, 0), StartPos, (Time.time - StartTime) / 1);
                yield return null;
            }
            Text.transform.localPosition = StartPos;
        }
        // When the window is deactivated the label is returned to its start position.
        Text.transform.localPosition = StartPos;
        yield break;
    }
}
