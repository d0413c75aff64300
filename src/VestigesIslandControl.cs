/*
 * Drives the island menu panel: a title and a menu list that slide in from opposite sides when the
 * panel opens and slide back out when it is left. Open records the on-screen positions, shifts
 * both pieces 750 units away and runs OpenEffect to bring them back. Leave runs LeaveEffect, which
 * moves them out again, restores and hides them, then acts on the requested destination.
 * m_MenuLock keeps a second leave from starting mid-animation, and m_NowScene lets ChangeScene and
 * TouchBack act only while the menu itself is showing.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

public class VestigesIslandControl : MonoBehaviour {
    public GameObject m_IslandTitle;
    public GameObject m_NoIslandTip;

    public CommonList m_IslandMenu;

    public UILabel m_IslandLabel;

    /// <summary>
    /// On-screen positions captured by Init before the shift; both slide effects use them as the
    /// resting target, and Resume puts the pieces back on them.
    /// </summary>
    private Vector3 m_IslandTitleStartPos;
    private Vector3 m_IslandMenuStartPos;

    [HideInInspector]
    public VestigesWndControll m_VestigesWndControll;
    [HideInInspector]
    public VestigesMapControll m_VestigesMapControll;
    [HideInInspector]
    public StoryWndControll m_StoryWndControll;

    /// <summary>
    /// Set by Leave and cleared at the end of LeaveEffect or by OnTimeout; while it is set, further
    /// Leave calls return without starting another effect.
    /// </summary>
    private bool m_MenuLock = false;

    private uint m_NowIsland;

    public float m_fMoveTimeDelta = 0.05f;
    /// <summary>
    /// Used as the duration in seconds of each slide, not as a speed: with 0.1 the pieces reach
    /// their target after 0.1 s whatever the frame rate.
    /// </summary>
    public float m_fMoveSpeed = 0.1f;

    public enum Scene
    {
        MAIN,
        MAP
    }

    private uint m_Type;
    public Scene m_NowScene = Scene.MAIN;

    // Use this for initialization
    void Init()
    {
        // Start positions must be read before the shift below, or the effects would treat the
        // off-screen spot as home.
        m_IslandTitleStartPos = m_IslandTitle.transform.position;
        m_IslandMenuStartPos = m_IslandMenu.gameObject.transform.position;

        // These offsets match the ones OpenEffect interpolates from, so the first animated frame
        // does not jump.
        m_IslandTitle.transform.position += new Vector3(-750, 0, 0);
        m_IslandMenu.gameObject.transform.position += new Vector3(750, 0, 0);

        m_IslandTitle.SetActive(true);
        m_IslandMenu.gameObject.SetActive(true);
    }

    void Resume()
    {
        m_IslandTitle.transform.position = m_IslandTitleStartPos;
        m_IslandMenu.gameObject.transform.position = m_IslandMenuStartPos;

        // Positions are restored before hiding, so the next Init records the real on-screen spots
        // again.
        m_IslandTitle.SetActive(false);
        m_IslandMenu.gameObject.SetActive(false);
    }

    public void Open(uint Type) {
        m_Type = Type;
        Open();
    }

    public void Open(){
        m_NowScene = Scene.MAIN;

        Init();
        // The empty-state tip shows only when the menu grid has no child entries.
        m_NoIslandTip.SetActive(m_IslandMenu.m_Grid.transform.childCount <= 0);

        m_IslandMenu.checkPageBtn();

        StartCoroutine(OpenEffect());
    }

    private void Leave(string NextWnd)
    {
        if (m_MenuLock) { return; }
        m_MenuLock = true;

        StartCoroutine(LeaveEffect(NextWnd));
    }

    private void Back()
    {
        Leave("Back");
    }

    private void Click(uint IslandID)
    {
        m_NowIsland = IslandID;

        Leave("Map");
    }

    private void CheckBattle()
    {
    }
    
    private void OnTimeout()
    {
        m_MenuLock = false;
    }

    IEnumerator OpenEffect() {
        Vector3 TitleMoveDis = new Vector3(-750, 0, 0);
        Vector3 MenuMoveDis = new Vector3(750, 0, 0);

        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            // Elapsed fraction of the duration: with m_fMoveSpeed 0.1 and 0.05 s gone, fFactor is
            // 0.5 and the title sits 375 units left of its start.
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            m_IslandTitle.transform.position = Vector3.Lerp(m_IslandTitleStartPos + TitleMoveDis, m_IslandTitleStartPos, fFactor);
            m_IslandMenu.gameObject.transform.position = Vector3.Lerp(m_IslandMenuStartPos + MenuMoveDis, m_IslandMenuStartPos, fFactor);

            yield return new WaitForEndOfFrame();
        }

        // The loop exits before fFactor reaches 1, so the exact final positions are set here.
        m_IslandTitle.transform.position = m_IslandTitleStartPos;
        m_IslandMenu.gameObject.transform.position = m_IslandMenuStartPos;

        CheckBattle();
    }

    IEnumerator LeaveEffect(string pNextWnd) {
        Vector3 TitleMoveDis = new Vector3(-750, 0, 0);
        Vector3 MenuMoveDis = new Vector3(750, 0, 0);

        float fStartTime = Time.time;
        while (Time.time - fStartTime < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            m_IslandTitle.transform.position = Vector3.Lerp(m_IslandTitleStartPos, m_IslandTitleStartPos + TitleMoveDis, fFactor);
            m_IslandMenu.gameObject.transform.position = Vector3.Lerp(m_IslandMenuStartPos, m_IslandMenuStartPos + MenuMoveDis, fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_IslandTitle.transform.position = m_IslandTitleStartPos + TitleMoveDis;
        m_IslandMenu.gameObject.transform.position = m_IslandMenuStartPos + MenuMoveDis;

        Resume();
        
        // Released after Resume and before dispatch, so a later Leave is accepted as soon as the
        // slide has finished.
        m_MenuLock = false;

        // Back only hides the panel; Map switches the scene and creates the map window; any other
        // name goes to ChangeSceneDestory.
        switch (pNextWnd)
        {
            case "Back":
                break;
            case "Map":
            {
                m_NowScene = Scene.MAP;

                // The map prefab is created only once and is placed under this panel's parent;
                // later visits reuse the stored reference.
                if (m_VestigesMapControll == null)
                {
                    m_VestigesMapControll = (Instantiate(Resources.Load("THSGUIEx/VestigesWnd/VES_MAP")) as GameObject).GetComponent<VestigesMapControll>();
                    m_VestigesMapControll.gameObject.transform.parent = this.transform.parent;
                }
                break;
            }
            default:
                ChangeSceneDestory(pNextWnd);
                break;
        }
    }

    public void ChangeScene(string pNextWnd)
    {
        // Only the MAIN scene passes the request on to Leave; in MAP the call has no effect.
        switch (m_NowScene)
        {
            case Scene.MAIN:
                Leave(pNextWnd);
                break;
            case Scene.MAP:
                break;
        }
    }

    public void TouchBack()
    {
        switch (m_NowScene)
        {
            case Scene.MAIN:
                Back();
                break;
            case Scene.MAP:
                break;
        }
    }

    public void BattleStart()
    {

    }

    public void BattleOver(M2C_BattleResult Protocol)
    {

    }

    public void CalculationOver(uint PointID)
    {

    }

    public void ChangeSceneDestory(string NextWnd)
    {
    }
}
