/*
 * Runs a story menu that slides in when Open is called and slides out before routing to another
 * window. Open resets the layout in Init and starts one coroutine for the title and one per entry.
 * Leave sets m_MenuLock and runs the entry exits in reverse order. When entry 0 finishes, it
 * starts TitleLeavel, which resets the layout with Resume, clears the lock and acts on the route
 * name passed along from Leave. m_NowScene decides whether ChangeScene and TouchBack act here or
 * forward to the island control.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Story menu that slides its title and entries in from the left and back out by 750 units before
/// switching scene.
/// </summary>
public class StoryWndControll : MonoBehaviour
{
    /// <summary>
    /// Tracks which view currently owns input; only MAIN lets this menu handle ChangeScene and
    /// TouchBack itself.
    /// </summary>
    public enum Scene
    {
        MAIN,
        STORY,
        ISLAND_STORY,
    }

    public List<GameObject> m_MenuList = new List<GameObject>();
    public GameObject m_Title;
    public GameObject m_Menu;
    public UIPanel m_MenuPanel;
    public UISprite m_Maid;
    public UISprite m_Shitsuji;
    public UISprite m_MaidBG;
    public UISprite m_ShitsujiBG;
    /// <summary>
    /// World position of the title captured by Init before it is moved off-screen; both title
    /// coroutines and Resume measure from it.
    /// </summary>
    private Vector3 m_TitleStartPos;

    [HideInInspector]
    public VestigesWndControll m_VestigesWndControll;
    [HideInInspector]
    public VestigesIslandControl m_VestigesIslandControl;
    [HideInInspector]
    public VestigesMapControll m_VestigesMapControll;

    /// <summary>
    /// Stagger between entries; with the default 0.05 and three entries, entries start 0, 0.05 and
    /// 0.1 s apart.
    /// </summary>
    public float m_fMoveTimeDelta = 0.05f;
    /// <summary>
    /// Duration in seconds of each slide, used by all four animation coroutines.
    /// </summary>
    public float m_fMoveSpeed     = 0.1f;
    private bool m_MenuLock;
    /// <summary>
    /// Set to MAIN by Open and to STORY or ISLAND_STORY by TitleLeavel once a route is chosen.
    /// </summary>
    public Scene m_NowScene;
    /// <summary>
    /// In STORY the call is ignored; in ISLAND_STORY it is passed on, so m_VestigesIslandControl
    /// must already exist there.
    /// </summary>
    public void ChangeScene(string NextWnd)
    {
        switch( m_NowScene )
        {
            case Scene.MAIN:
            Leave( NextWnd ); break;
            case Scene.STORY:
            break;
            case Scene.ISLAND_STORY:
            m_VestigesIslandControl.ChangeScene( NextWnd );
            break;
        }
    }
    /// <summary>
    /// Mirrors ChangeScene: only MAIN closes this menu, ISLAND_STORY delegates and STORY does
    /// nothing.
    /// </summary>
    public void TouchBack()
    {
        switch( m_NowScene )
        {
            case Scene.MAIN:
            Back( ); break;
            case Scene.STORY:
            break;
            case Scene.ISLAND_STORY:
            m_VestigesIslandControl.TouchBack( );
            break;
            default:
            break;
        }
    }
    public  void ChangeSceneDestory( string NextWnd )
    {
        
    }
    /// <summary>
    /// Runs on every Open, so m_TitleStartPos is captured again each time; this works because
    /// Resume puts the title back at its start position before the menu is hidden.
    /// </summary>
    private void Init()
    {
        m_TitleStartPos = m_Title.transform.position;
        // Moves the title off-screen by the same distance that TitleOpen travels back.
        m_Title.transform.position += new Vector3( -750f, 0f, 0f );
        foreach (GameObject elem in m_MenuList)
        {
            elem.transform.localPosition = new Vector3(-750.0f, elem.transform.localPosition.y, elem.transform.localPosition.z);
            
        }
        m_Title.SetActive( true );
        m_Menu.SetActive( true );

        m_Maid.atlas = GData.dataLoadManager.LoadObject( "Data/icon1/icon1" ).GetComponent<UIAtlas>();
        m_Maid.spriteName = "1019";
        m_Maid.MakePixelPerfect();

        // The background sprites reuse the atlas just loaded for the foreground sprite.
        m_MaidBG.atlas = m_Maid.atlas ;
        m_MaidBG.spriteName = "iconlv06";
        m_MaidBG.MakePixelPerfect();

        m_Shitsuji.atlas = GData.dataLoadManager.LoadObject( "Data/icon1/icon1" ).GetComponent<UIAtlas>();
        m_Shitsuji.spriteName = "1018";
        m_Shitsuji.MakePixelPerfect();

        m_ShitsujiBG.atlas = m_Shitsuji.atlas;
        m_ShitsujiBG.spriteName = "iconlv06";
        m_ShitsujiBG.MakePixelPerfect();
    }
    /// <summary>
    /// Puts every element back at its resting position and hides the menu, leaving the state that
    /// the next Init expects.
    /// </summary>
    private void Resume()
    {
        m_Title.transform.position = m_TitleStartPos;

        foreach (GameObject elem in m_MenuList)
        {
            elem.transform.localPosition = new Vector3(0.0f, elem.transform.localPosition.y, elem.transform.localPosition.z);
        }

        m_Title.SetActive( false );
        m_Menu.SetActive( false );
    }
    /// <summary>
    /// m_NowScene is reset to MAIN before the animations start, so input is handled here again at
    /// once.
    /// </summary>
    public void Open()
    {
        m_NowScene = Scene.MAIN;
        Init();
        StartCoroutine(TitleOpen());
        // Each entry starts later by m_fMoveTimeDelta times its index, so the entries cascade.
        for (int i = 0; i < m_MenuList.Count; i++)
        {
            StartCoroutine(MenuOpen(i, m_fMoveTimeDelta * i));
        }
    }

    /// <summary>
    /// The lock blocks a second leave until TitleLeavel finishes. Entries leave in reverse order,
    /// so entry 0 goes last and triggers the title exit.
    /// </summary>
    public void Leave(string NextWnd)
    {
        if ( m_MenuLock ) return;
        m_MenuLock = true;
        for (int i = m_MenuList.Count - 1; i >= 0; i-- )
        {
            // The delay grows as the index falls; with defaults and three entries, entry 2 leaves
            // at 0 s and entry 0 at 0.1 s, so entry 0 finishes at 0.2 s and then starts the title
            // exit.
            StartCoroutine( MenuLeavel(i, NextWnd, m_fMoveTimeDelta * (m_MenuList.Count - 1 - i)) );
        }
    }
    /// <summary>
    /// These three wrappers only name the route that TitleLeavel switches on.
    /// </summary>
    void Back()
    {
        Leave( "Back" );
    }
    void Story()
    {
        Leave("Story");
    }
    void IslandStory()
    {
        Leave("IslandStory");
    }
    

    IEnumerator TitleOpen()
    {
        float        fStartTime = Time.time;
        Vector3      TitleMoveDis = new Vector3(-750.0f, 0.0f, 0.0f);

        while (Time.time - fStartTime < this.m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / this.m_fMoveSpeed;
            // The factor rises from 0 to 1, so the offset shrinks from -750 to 0; halfway through
            // m_fMoveSpeed the title sits 375 units left of its start.
            m_Title.transform.position = m_TitleStartPos + TitleMoveDis * (1.0f - fFactor);

            yield return new WaitForEndOfFrame();
        }
        // The loop can stop short of factor 1, so the final position is set exactly.
        m_Title.transform.position = m_TitleStartPos;
    }

    IEnumerator MenuOpen(int nIndex, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        float           fStartTime = Time.time;
        Vector3         MovDis = new Vector3(-750.0f, 0.0f, 0.0f);
        // Resting x is taken as 0 rather than the current x, matching the x of 0 that Resume
        // restores.
        Vector3         StartPos = new Vector3(0.0f, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);

        while (Time.time - fStartTime < this.m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / this.m_fMoveSpeed;
            m_MenuList[nIndex].transform.localPosition = StartPos + MovDis * (1.0f - fFactor);

            yield return new WaitForEndOfFrame();
        }
        m_MenuList[nIndex].transform.localPosition = StartPos;
    }

    IEnumerator TitleLeavel(string NextWnd)
    {
        float        fStartTime = Time.time;
        Vector3      TitleMoveDis = new Vector3(-750.0f, 0.0f, 0.0f);
        while (Time.time - fStartTime < this.m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / this.m_fMoveSpeed;
            m_Title.transform.position = m_TitleStartPos + TitleMoveDis * fFactor;
            yield return new WaitForEndOfFrame();
        }
        // Snaps fully off-screen, since the last frame of the loop may stop before factor 1.
        m_Title.transform.position = m_TitleStartPos + TitleMoveDis;

        // The layout is reset and hidden before the next scene is chosen, so a later Open starts
        // from the original positions.
        Resume();

        // The lock is released before routing, so Leave can run again once the next Open brings
        // the menu back.
        m_MenuLock = false;
        switch( NextWnd )
        {
        case "Story":
                m_NowScene = Scene.STORY;
                // The map window is built once and reused on later visits; it is parented beside
                // this menu.
                if( m_VestigesMapControll == null )
                {
                    GameObject Message = UnityEngine.Object.Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_MAP")) as GameObject;
                    m_VestigesMapControll = Message.GetComponent<VestigesMapControll>();
                    m_VestigesMapControll.gameObject.transform.parent = this.transform.parent;
                }
                // Requires m_VestigesWndControll to be assigned, as does the Back route.
                m_VestigesWndControll.Leave(m_VestigesMapControll);
            break;
        case "IslandStory":
                m_NowScene = Scene.ISLAND_STORY;
                if (m_VestigesIslandControl == null)
                {
                    GameObject Message = UnityEngine.Object.Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_ISLAND")) as GameObject;
                    m_VestigesIslandControl = Message.GetComponent<VestigesIslandControl>();
                    m_VestigesIslandControl.gameObject.transform.parent = this.transform.parent;
                    // Gives the island window a reference back to this menu.
                    m_VestigesIslandControl.m_StoryWndControll = this;
                }
                break;
        // Reopens the parent window and destroys this menu, so nothing after this point may touch
        // it.
        case "Back":
            m_VestigesWndControll.Open();
            UnityEngine.GameObject.Destroy(this.gameObject);
            break;
        default:
            ChangeSceneDestory( NextWnd );
            break;
        }
    }

    IEnumerator MenuLeavel(int nIndex, string NextWnd, float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        float        fStartTime = Time.time;
        Vector3      MovDis = new Vector3(-750.0f, 0.0f, 0.0f);
        // Each entry leaves from x 0 and ends at x -750, the same place Init starts it for the
        // next opening.
        Vector3      StartPos = new Vector3(0.0f, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);
        while (Time.time - fStartTime < this.m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / this.m_fMoveSpeed;
            m_MenuList[nIndex].transform.localPosition = StartPos + MovDis * fFactor;
            yield return new WaitForEndOfFrame();
        }
        m_MenuList[nIndex].transform.localPosition = StartPos + MovDis;

        // Only the last entry to leave starts the title exit, so that exit runs once.
        if( nIndex == 0 )
        {
            StartCoroutine(TitleLeavel( NextWnd ));
        }
    }
}
