///heroBook;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;


public partial class HeroBookControl : BaseWnd
{
    public GameObject m_Title;  //标题;
    public GameObject m_List;   //列表;

    public UIPanel m_Panel;
    public Transform m_Grid;
    public UILabel m_HeroNumber;

    /// <summary>
    /// Prefab resource path shared by Create and Resume, so both build the same window.
    /// </summary>
    private static string m_Path = "THSGUIEx/HeroWnd/HeroBook"; 

    //hero
    private SortedList<Int32, BookDataSet> m_Books = new SortedList<Int32, BookDataSet>();
    /// <summary>
    /// Collected heroes keyed by heroID. The sorted key order is the order in which Click hands the
    /// list to the detail view. Adding the same heroID twice would throw.
    /// </summary>
    private SortedList<UInt32, DB_HERO_DATA> m_Heros = new SortedList<UInt32, DB_HERO_DATA>();




    /// <summary>
    /// Instantiates the prefab and records the new object in m_Instance, so Resume and the base
    /// window can reach it later.
    /// </summary>
    public static new HeroBookControl Create()
    {
        GameObject wnd = Instantiate(Resources.Load(m_Path)) as GameObject;
        HeroBookControl script = wnd.GetComponent<HeroBookControl>();
        script.m_Instance = script.gameObject;
        return script;
    }
    
    /// <summary>
    /// Builds a fresh copy only when no instance exists yet; otherwise the existing object is
    /// reused and its component is returned.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;                        
        }
        BaseWnd baseWnd = m_Instance.GetComponent<HeroBookControl>();
        baseWnd.m_Instance = m_Instance;
        return baseWnd;
    }

  
    void LateUpdate()
    {
        // Recomputes the visible cells every frame while the panel is visible, so cells scrolled
        // into view are enabled and refreshed.
        if (m_Panel.CheckVisibility) 
        {
            RefresHeroList();
        }
    }

    void RefresHeroList()
    {
        // The view bounds are converted into grid-local space by subtracting the grid offset, then
        // widened by 55 horizontally and 67 vertically so that cells partly inside still count.
        // For example, with clip x 0, width 600 and grid x 0, the range is -355 to 355.
        float CheckPosX1 = m_Panel.clipRange.x + -1 * m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x - 55;
        float CheckPosX2 = m_Panel.clipRange.x + m_Panel.clipRange.z / 2 - m_Grid.transform.localPosition.x + 55;
        float CheckPosY1 = m_Panel.clipRange.y + -1 * m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y - 67;
        float CheckPosY2 = m_Panel.clipRange.y + m_Panel.clipRange.w / 2 - m_Grid.transform.localPosition.y + 67;
        // Passing true also returns inactive children, so cells disabled earlier are checked
        // again.
        BookDataSet[] tmpDataSet = m_Grid.GetComponentsInChildren<BookDataSet>(true);
        foreach (BookDataSet dataItem in tmpDataSet)
        {
            dataItem.enabled = dataItem.Center.x >= CheckPosX1 && dataItem.Center.x <= CheckPosX2
            && dataItem.Center.y >= CheckPosY1 && dataItem.Center.y <= CheckPosY2;

            if (dataItem.enabled)
            {
                dataItem.Refresh();
                // Cloned cells never get a position in LoadHero, so this assignment is what puts a
                // visible cell at its Center.
                dataItem.transform.localPosition = dataItem.Center;
            }
        }
        m_Panel.Refresh();
    }

    //ShowBook;
    public override void Open()
    {
        // The grid must be built before the lock is released, so a click cannot arrive on a
        // half-built book.
        this.Init();
        this.LoadHero();

        MainScreenControll.g_Lock = false;
    }

    protected override void Init()
    {
        m_Title.gameObject.SetActive(true);
        m_List.gameObject.SetActive(true);
    }

    private void LoadHero()
    {
        // num ends up as the number of hero templates, not the number owned, so the label reads
        // templates/1000.
        int num = 0;
        int numMax = 1000;
        List<_HERODATA_> temp = new List<_HERODATA_>();
        _HERODATA_ heroData = null;
        int index = 0;
        // Reads templates by increasing index until the first null, so a gap in the indices ends
        // the list there.
        while ((heroData = _HERODATA_.GetByIndex(index)) != null)
        {
            temp.Add(heroData);
            index++;
        }
        m_Books.Clear();
        m_Heros.Clear();
        num = index;
        this.m_HeroNumber.text = string.Format("{0}/{1}", num, numMax);

        GameObject defaultLoadDataObj = Resources.Load("THSGUIex/HeroWnd/BookData") as GameObject;
        GameObject nullLoadDataObj = Resources.Load("THSGUIex/HeroWnd/NullHero") as GameObject;

        DB_HERO_DATA tmpHero = null;
        //每个格子
        for (int i = 0; i < 35; i++)
        {
            BookDataSet tmpBook = null;
            BookDataSet nullTmpBook = null;
            //每行
            for (int j = 0; ; j++)
            {
                // Slot number: i=7, j=1 gives 42. The loop stops at 1000 slots, so the last slot,
                // 999, is reached at i=19, j=28.
                int nowNumber = j * 35 + i;
                if(nowNumber>=numMax)
                {
                    break;
                }
                // Column is i%5 at a 130 step and row is i/5 at a -140 step, with pages 980 apart.
                // For i=7, j=1 this gives x 0 and y -820.
                Vector3 center = new Vector3(i % 5 * 130f - 260f, j * -980f + i / 5 * -140f + 300f, -4f);

                tmpHero = null;
                // Slots run to 999 regardless of how many templates exist. The Count check keeps
                // the index in range, and only heroes listed in the player's book get data.
                if (nowNumber < temp.Count && GData.PlayerParams.m_HeroBookList.ContainsKey(temp[nowNumber].id))
                {
                    tmpHero = DB_HERO_DATA.CreateHero(temp[nowNumber].id, GData.PlayerParams.m_pInviteId);
                    m_Heros.Add(tmpHero.heroID, tmpHero);
                }

                if (nowNumber < temp.Count && tmpHero != null)
                {
                    // Slots 0 and 999 always get their own instance. The other slots take a fresh
                    // instance only for the first cell in each column and clone the previous one
                    // after that.
                    if(nowNumber == 0 || nowNumber == numMax - 1)
                    {
                        BookDataSet thisDataSet = (Instantiate(defaultLoadDataObj) as GameObject).GetComponent<BookDataSet>();
                        thisDataSet.transform.parent = this.m_Grid;
                        thisDataSet.transform.localPosition = center;
                        thisDataSet.Center = center;
                        thisDataSet.SetData(tmpHero,nowNumber);
                        thisDataSet.m_ClickFunc = new BookDataSet.Click(this.Click);
                        m_Books.Add(nowNumber, thisDataSet);
                    }
                    else if (tmpBook == null)
                    {
                        tmpBook = (Instantiate(defaultLoadDataObj) as GameObject).GetComponent<BookDataSet>();
                        tmpBook.transform.parent = this.m_Grid;
                        tmpBook.transform.localPosition = center;
                        tmpBook.Center = center;
                        tmpBook.SetData(tmpHero,nowNumber);
                        tmpBook.m_ClickFunc = new BookDataSet.Click(this.Click);
                        m_Books.Add(nowNumber, tmpBook);
                        
                    }
                    else
                    {
                        // tmpBook now refers to the clone, so the next page in this column copies
                        // from it, and SetData replaces the copied hero.
                        tmpBook = tmpBook.Clone();
                        tmpBook.Center = center;
                        tmpBook.SetData(tmpHero, nowNumber);
                        tmpBook.m_ClickFunc = new BookDataSet.Click(this.Click);
                        m_Books.Add(nowNumber, tmpBook);
                    }
                }
                else if (nowNumber < numMax)
                {
                    if (nowNumber == 0 || nowNumber == numMax - 1)
                    {
                        BookDataSet thisDataSet = (Instantiate(nullLoadDataObj) as GameObject).GetComponent<BookDataSet>();
                        thisDataSet.transform.parent = m_Grid;
                        thisDataSet.transform.localPosition = center;
                        thisDataSet.Center = center;
                        m_Books.Add(nowNumber, thisDataSet);
                    }
                    else if(nullTmpBook == null)
                    {
                        nullTmpBook = (Instantiate(nullLoadDataObj) as GameObject).GetComponent<BookDataSet>();
                        nullTmpBook.transform.parent = this.m_Grid;
                        nullTmpBook.transform.localPosition = center;
                        nullTmpBook.Center = center;
                        m_Books.Add(nowNumber, nullTmpBook);
                    }
                    else
                    {
                        nullTmpBook = nullTmpBook.Clone();
                        nullTmpBook.Center = center;
                        m_Books.Add(nowNumber, nullTmpBook);
                    }
                }
            }
        }
        // Runs once right after building, so off-screen cells start out disabled.
        RefresHeroList();
    }

    private void Click(BookDataSet nowHero)
    {
        // The shared lock drops clicks while another window transition is in progress. It stays
        // set after a click goes through.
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
        // Passes every collected hero in heroID order to the detail view, along with the clicked
        // hero's data.
        Detail.SetHeroBookList(this.m_Heros.Values.ToList<DB_HERO_DATA>());
        Detail.SetData(nowHero.m_HeroData);

        Detail.gameObject.SetActive(false);
        // Both windows are hidden here. The book is stored as the hidden window so it can be
        // brought back later.
        gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Detail);

    }

    public override void Back()
    {
        // Uses the same lock guard as Click, so Back is ignored while a transition is running.
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        // The next window is loaded before this window destroys itself. A null Next is what Back
        // passes.
        m_MainScreenControll.LoadNextWnd(Next);
        Destroy(this.gameObject);
    }

}
