/*
 * Runs the map screen in two modes: MAP lists the player's open maps as entries on a draggable
 * world map, and ACTIVE lists current activities as a vertical column of rows. Open reads the
 * current point, Load rebuilds the entries for the mode, Init positions them, and then either the
 * move-to-next-stage pan plays or the activity rows slide in one after another. Mode switches and
 * map clicks fade the shared m_MainChangeMark overlay in through MarkEffectOpen, which then calls
 * LoadNextWnd to act on a numbered request while the overlay fades out. MainScreenControll.g_Lock
 * blocks input during transitions, and m_ChangeLock guards Change.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

public class VestigesMapControll : BaseWnd
{
    public MapDrag m_Map;
    public Transform m_Point;
    public GameObject m_MapChange;
    public GameObject m_Active;
    public Transform m_ActiveGrid;
    public UIPanel m_ActivePanel;

    public uint m_MapID;
    /// <summary>
    /// Static, so the current point is shared by every instance; Open refreshes it from the player
    /// data and MoveToNextStage reads it.
    /// </summary>
    public static uint m_NowPoint;

    private static string m_Path = "THSGUIEx/VestigesWnd/VES_MAP";
    public static VestigesMapControll Create()
    {
        GameObject WndObj = (Instantiate(Resources.Load(m_Path)) as GameObject);
        VestigesMapControll WndCtrl = WndObj.GetComponent<VestigesMapControll>();
        // The new controller records its own root object, so Resume can return it later.
        WndCtrl.m_Instance = WndCtrl.gameObject;

        return WndCtrl;
    }

    public override BaseWnd Resume()
    {
        // A fresh window is instantiated from the prefab path only when no instance is stored;
        // otherwise the existing object is reused.
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        VestigesMapControll WndCtrl = m_Instance.GetComponent<VestigesMapControll>();
        WndCtrl.m_Instance = m_Instance;

        return WndCtrl;
    }

    protected override void Init()
    {
        // In MAP mode the map is shown and centred on the current point; in ACTIVE mode each row
        // is parked 750 units left of x 0, the spot ActiveOpen slides it in from.
        if (m_NowType == Type.MAP)
        {
            m_Map.gameObject.SetActive(true);
            SetMapCenter(m_NowPoint);
        }
        else
        {
            m_Map.gameObject.SetActive(false);

            foreach (MapSet Set in m_Maps)
            {
                Set.transform.localPosition = new Vector3(-750, Set.transform.localPosition.y, Set.transform.localPosition.z);
            }
        }
    }

    private bool m_ChangeLock = false;

    public enum Type
    {
        MAP,
        ACTIVE
    }

    public Type m_NowType = Type.MAP;

    private List<MapSet> m_Maps = new List<MapSet>();

    public override void Open()
    {
        m_NowPoint = GData.PlayerParams.GetNowPoint();
        Load();
        Init();

        // With no rows in ACTIVE mode there is nothing to animate, so the lock is released at
        // once, as in MAP mode.
        if (m_NowType == Type.MAP || m_Maps.Count <= 0)
        {
            if (m_NowType == Type.MAP)
            {
                // A stored flag keyed by m_pInviteId requests the next-stage pan; MoveToNextStage
                // clears it and releases the lock when done.
                if (PlayerPrefs.GetInt("NEXT_STAGE_TYPE_" + GData.PlayerParams.m_pInviteId) == 1)
                {
                    StartCoroutine(MoveToNextStage());
                }
                else
                {
                    MainScreenControll.g_Lock = false;
                }
            }
            else
            {
                MainScreenControll.g_Lock = false;
            }
        }
        else
        {
            // Rows are 150 units apart, so the clip offset gives the first visible row:
            // clipRange.y -300 gives index 2. With 12 rows iLastIndex is 9; rows 0 and 1 start at
            // once, rows 2 to 9 wait 0 to 7 steps of m_MoveTimeDelta, and rows 10 and 11 wait 7
            // steps.
            int iFirstIndex = (int)(m_ActivePanel.clipRange.y / -150);
            int iLastIndex = iFirstIndex + 7 > m_Maps.Count ? m_Maps.Count : iFirstIndex + 7;

            float DelayTime = 0;
            for (int i = 0; i < m_Maps.Count; i++)
            {
                if (i < iFirstIndex)
                {
                    DelayTime = 0;
                }
                else if (i > iLastIndex)
                {
                    DelayTime = m_MoveTimeDelta * 7;
                }
                else
                {
                    DelayTime = m_MoveTimeDelta * (i - iFirstIndex);
                }

                StartCoroutine(ActiveOpen(i, DelayTime));
            }
        }
    }

    IEnumerator ActiveOpen(int Index, float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);

        Vector3 MovDis = new Vector3(-750, 0, 0);
        // The row starts 750 units left of x 0 and slides to x 0 over m_MoveSpeed seconds, keeping
        // its own y and z.
        Vector3 StartPos = new Vector3(0, m_Maps[Index].transform.localPosition.y, m_Maps[Index].transform.localPosition.z);

        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;
            m_Maps[Index].transform.localPosition = Vector3.Lerp(StartPos + MovDis, StartPos, fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_Maps[Index].transform.localPosition = StartPos;

        // Only the finish of the last row releases the global lock.
        if (Index == m_Maps.Count - 1)
        {
            MainScreenControll.g_Lock = false;
        }
    }

    public override void Back()
    {
        // Ignored while another transition holds the global lock.
        if (MainScreenControll.g_Lock) { return; }
        MainScreenControll.g_Lock = true;

        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        // MAP mode or an empty list loads the next window and destroys this one at once, with no
        // exit animation.
        if (m_NowType == Type.MAP || m_Maps.Count <= 0)
        {
            m_MainScreenControll.LoadNextWnd(Next);
            Destroy(this.gameObject);
        }
        else
        {
            // Rows leave in a reverse cascade: a row inside the window waits iLastIndex - i steps,
            // rows before the window wait 7 steps, and rows after it go at once. With a window
            // starting at 0 or later, index 0 gets the largest delay, and its finish in
            // ActiveLeave does the load and destroy.
            int iFirstIndex = (int)(m_ActivePanel.clipRange.y / 50);
            int iLastIndex = iFirstIndex + 7 > m_Maps.Count ? m_Maps.Count : iFirstIndex + 7;

            float DelayTime = 0;
            for (int i = m_Maps.Count - 1; i >= 0; i--)
            {
                if (i < iFirstIndex)
                {
                    DelayTime = m_MoveTimeDelta * 7;
                }
                else if (i > iLastIndex)
                {
                    DelayTime = 0;
                }
                else
                {
                    DelayTime = m_MoveTimeDelta * (iLastIndex - i);
                }

                StartCoroutine(ActiveLeave(i, Next, DelayTime));
            }
        }
    }

    IEnumerator ActiveLeave(int Index, BaseWnd NextWnd, float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);

        Vector3 MovDis = new Vector3(-750, 0, 0);
        Vector3 StartPos = new Vector3(0, m_Maps[Index].transform.localPosition.y, m_Maps[Index].transform.localPosition.z);

        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;
            m_Maps[Index].transform.localPosition = Vector3.Lerp(StartPos, StartPos + MovDis, fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_Maps[Index].transform.localPosition = StartPos + MovDis;

        // Row 0 finishing triggers the switch; destroying this object also stops any row
        // coroutines still running on it.
        if (Index == 0)
        {
            m_MainScreenControll.LoadNextWnd(NextWnd);
            Destroy(this.gameObject);
        }
    }

    public override void Refresh()
    {
        Open();
    }

    public override void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus11"));
    }

    public void Load()
    {
        // Destroy only takes effect at the end of the frame, so DetachChildren follows each loop
        // to empty the containers at once and keep the old entries apart from the new ones.
        m_Maps.Clear();

        for (int i = 0; i < m_Point.childCount; i++)
        {
            Destroy(m_Point.GetChild(i).gameObject);
        }

        m_Point.DetachChildren();

        for (int i = 0; i < m_ActiveGrid.childCount; i++)
        {
            Destroy(m_ActiveGrid.GetChild(i).gameObject);
        }

        m_ActiveGrid.DetachChildren();

        if (m_NowType == Type.MAP)
        {
            uint[] OpenMaps = GData.PlayerParams.GetOpenMaps();
            Object OBJ = Resources.Load("THSGUIEx/VestigesWnd/VestigesMap");

            // One entry per open map id; each forwards drags to the map, so dragging an entry pans
            // the map.
            for (int i = 0; i < OpenMaps.Length; i++)
            {
                MapSet Set = (Instantiate(OBJ) as GameObject).GetComponent<MapSet>();
                Set.transform.parent = m_Point;

                Set.SetData(OpenMaps[i]);

                Set.m_DragFunc = new MapSet.Drag(m_Map.OnDrag);
                Set.m_ClickFunc = MapClick;

                m_Maps.Add(Set);
            }
        }
        else
        {
            DB_ACTIVITY_DATA[] Activities = GData.PlayerParams.m_Activities.ToArray();

            int iIndex = 0;

            Object OBJ = Resources.Load("THSGUIEx/VestigesWnd/VestigesActive");

            for (int i = 0; i < Activities.Length; i++)
            {
                // Only type 1 and world-boss activities are listed; type 1 must also be active at
                // the server time, and an activity whose target has no map data is skipped.
                if (Activities[i].type != 1 && Activities[i].type != (byte)TELRELIN._ActivityType._WORLDBOSS) { continue; }

                if (Activities[i].type == 1 && !Activities[i].IsActive(GData.ServerTime)) { continue; }

                if(_POINTDATA_.GetMapData(Activities[i].target).Count <= 0) { continue; }

                MapSet Set = (Instantiate(OBJ) as GameObject).GetComponent<MapSet>();
                Set.transform.parent = m_ActiveGrid;
                // Each kept row sits 150 units below the previous one: iIndex 3 gives y -450.
                // Skipped activities do not advance iIndex, so the rows stay contiguous.
                Set.transform.localPosition = new Vector3(0, -150 * iIndex, 0);

                Set.SetActiveData(Activities[i]);

                if (Activities[i].type == (byte)TELRELIN._ActivityType._WORLDBOSS)
                {
                    Set.m_ClickFunc = WorldBossClick;
                }
                else
                {
                    Set.m_ClickFunc = MapClick;
                }

                m_Maps.Add(Set);

                iIndex++;
            }
        }

        m_Active.SetActive(m_NowType != Type.MAP);
        m_MapChange.SetActive(m_NowType == Type.MAP);
    }

    private void MapClick(uint MapID)
    {
        // In MAP mode a click fades the overlay and opens the chapter window through LoadNextWnd
        // case 3; in ACTIVE mode the point window opens directly, without the fade.
        if (m_NowType == Type.MAP)
        {
            if (MainScreenControll.g_Lock) { return; }
            MainScreenControll.g_Lock = true;

            m_MapID = MapID;
            StartCoroutine(MarkEffectOpen(null, 3));
        }
        else
        {
            if (MainScreenControll.g_Lock) { return; }
            MainScreenControll.g_Lock = true;

            VestigesPointControll PointWnd = VestigesPointControll.Create();
            PointWnd.SetData(MapID, string.Empty);
            // This window is hidden rather than destroyed before the point window is handed to the
            // main screen.
            PointWnd.gameObject.SetActive(false);
            this.gameObject.SetActive(false);

            m_MainScreenControll.LoadNextWnd(PointWnd);
        }
    }

    private void WorldBossClick(uint MapID)
    {
        if (MainScreenControll.g_Lock) { return; }
        MainScreenControll.g_Lock = true;

        DB_ACTIVITY_DATA WorldBoss = GData.PlayerParams.GetWorldBoss();
        WorldBossSet WorldBossSetCtrl = (Instantiate(Resources.Load("THSGUIEx/VestigesWnd/WorldBoss")) as GameObject).GetComponent<WorldBossSet>();

        // The world boss window is parented to the main screen, and this map window is hidden, not
        // destroyed.
        WorldBossSetCtrl.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.LoadNextWnd(WorldBossSetCtrl);

        this.gameObject.SetActive(false);
    }

    public void Change()
    {
        if (m_ChangeLock) { return; }
        m_ChangeLock = true;

        // The mode flips before the fade starts, so Open in LoadNextWnd case 1 already builds the
        // ACTIVE rows; case 2 handles the way back to MAP.
        if (m_NowType == Type.MAP)
        {
            m_NowType = Type.ACTIVE;
            StartCoroutine(MarkEffectOpen(null, 1));
        }
        else
        {
            m_NowType = Type.MAP;
            StartCoroutine(MarkEffectOpen(null, 2));
        }
    }

    public void LoadNextWnd(BaseWnd Next, int num)
    {
        // Acts only when the overlay is fully opaque, which MarkEffectOpen sets just before
        // calling; the fade-out starts first and the requested change happens under it.
        // m_ChangeLock is cleared in every case, even when alpha is not 1.
        if (m_MainScreenControll.m_MainChangeMark.alpha == 1)
        {
            StartCoroutine(MarkEffectLeave(Next));

            switch (num)
            {
                case 1:
                    Open();
                    break;
                case 2:
                    // The entries still in m_Maps are the activity rows, so they slide out in the
                    // same reverse cascade as Leave, and ActiveToMap rebuilds the map when row 0
                    // is done; with no rows the map is rebuilt at once.
                    if (m_Maps.Count > 0)
                    {
                        m_NowType = Type.MAP;

                        int iFirstIndex = (int)(m_ActivePanel.clipRange.y / -150);
                        int iLastIndex = iFirstIndex + 7 > m_Maps.Count ? m_Maps.Count : iFirstIndex + 7;

                        float DelayTime = 0;
                        for (int i = m_Maps.Count - 1; i >= 0; i--)
                        {
                            if (i < iFirstIndex)
                            {
                                DelayTime = m_MoveTimeDelta * 7;
                            }
                            else if (i > iLastIndex)
                            {
                                DelayTime = 0;
                            }
                            else
                            {
                                DelayTime = m_MoveTimeDelta * (iLastIndex - i);
                            }

                            StartCoroutine(ActiveToMap(i, DelayTime));
                        }
                    }
                    else
                    {
                        Load();
                        m_Map.gameObject.SetActive(true);
                        m_MapChange.SetActive(true);
                        m_Active.SetActive(false);
                    }
                    break;
                case 3:
                    VestigesChapterControl ChapterWnd = VestigesChapterControl.Create();
                    ChapterWnd.SetData(m_MapID);
                    ChapterWnd.gameObject.SetActive(false);
                    this.gameObject.SetActive(false);

                    m_MainScreenControll.LoadNextWnd(ChapterWnd);
                    break;
            }
        }

        m_ChangeLock = false;
    }

    IEnumerator MoveToNextStage()
    {
        // The flag is cleared first, so the pan plays once per request; while a tutorial window
        // exists the pan is skipped and only the lock is released.
        PlayerPrefs.SetInt("NEXT_STAGE_TYPE_" + GData.PlayerParams.m_pInviteId, 0);
        if (TutorialWnd.g_Instance == null)
        {
            _POINTDATA_ NowData = _GAMEDATA_<uint, _POINTDATA_>.GetData(VestigesMapControll.m_NowPoint);
            _POINTDATA_ LastData = new _POINTDATA_();

            // Walks back from the point before m_NowPoint to the nearest earlier point that
            // exists, is open and has a record count above 0 in a different Group, and stops
            // there. If the walk passes point 0 without such a point, LastData becomes NowData and
            // no pan follows. With m_NowPoint 20 and point 18 cleared in another group, LastData
            // is point 18.
            for (uint i = 1; ; i++)
            {
                if (i > VestigesMapControll.m_NowPoint)
                {
                    LastData = NowData;
                    break;
                }

                LastData = _GAMEDATA_<uint, _POINTDATA_>.GetData(VestigesMapControll.m_NowPoint - i);
                if (LastData != null && GData.PlayerParams.PointIsOpen(LastData))
                {
                    DB_POINT_RECORD Record;
                    if (GData.PlayerParams.m_PointRecords.TryGetValue(LastData.id, out Record))
                    {
                        if (Record.count > 0)
                        {
                            if (LastData.Group != NowData.Group)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Both SetMapCenter calls move the map, so it is left at LastMap, the view the pan
            // starts from.
            if (LastData.Group != NowData.Group)
            {
                Vector3 StartMap = SetMapCenter(NowData.Group);
                Vector3 LastMap = SetMapCenter(LastData.Group);

                MapSet NowSet = null;
                MapSet LastSet = null;

                // Entries are matched by the text of their map-name label against each point's
                // MapName.
                foreach (MapSet Set in m_Maps)
                {
                    if (Set.m_MapName.text == LastData.MapName)
                    {
                        LastSet = Set;
                    }
                    if (Set.m_MapName.text == NowData.MapName)
                    {
                        NowSet = Set;
                    }
                }

                LastSet.m_NowPoint.enabled = true;
                LastSet.m_NowPoint.gameObject.SetActive(true);
                NowSet.m_NowPoint.enabled = false;
                NowSet.m_NowPoint.gameObject.SetActive(false);

                // The marker stays on the previous map until no dialog window is open.
                while (DialogWnd.g_Instance != null)
                {
                    yield return null;
                }

                LastSet.m_NowPoint.enabled = false;
                LastSet.m_NowPoint.gameObject.SetActive(false);

                // The pan runs at 1300 units per second: a 1950-unit horizontal gap takes 1.5 s,
                // after a 1 s pause. With no horizontal gap fTime is 0, the pause and the loop are
                // skipped, and the map snaps to StartMap.
                float fTime = Mathf.Abs(LastMap.x - StartMap.x) / 1300;

                if (fTime > 0)
                {
                    yield return new WaitForSeconds(1);
                }

                float fStartTime = Time.time;
                while (Time.time - fStartTime < fTime)
                {
                    float fFactor = (Time.time - fStartTime) / fTime;

                    m_Map.transform.localPosition = Vector3.Lerp(LastMap, StartMap, fFactor);

                    yield return null;
                }

                m_Map.transform.localPosition = StartMap;

                NowSet.m_NowPoint.enabled = true;
                NowSet.m_NowPoint.gameObject.SetActive(true);
            }
        }

        // Reached on every path through the coroutine, including the tutorial case, so the global
        // lock is always released here.
        MainScreenControll.g_Lock = false;
    }

    Vector3 SetMapCenter(uint id)
    {
        _POINTDATA_ Data = _GAMEDATA_<uint, _POINTDATA_>.GetData(id);

        Vector2 MapPos = Vector2.zero;

        if (Data != null)
        {
            // Point coordinates are negated to bring the point to the view centre, then clamped so
            // x and y neither exceed LeftDownLimit nor fall below RightUpLimit. With MapX 900 and
            // x limits 0 and -1200, x becomes -900; with MapX 1500 it is clamped to -1200. An
            // unknown id leaves the map at the origin.
            MapPos = new Vector2(-Data.MapX, -Data.MapY);

            if (MapPos.x > m_Map.LeftDownLimit.x)
            {
                MapPos = new Vector2(m_Map.LeftDownLimit.x, MapPos.y);
            }
            if (MapPos.y > m_Map.LeftDownLimit.y)
            {
                MapPos = new Vector2(MapPos.x, m_Map.LeftDownLimit.y);
            }

            if (MapPos.x < m_Map.RightUpLimit.x)
            {
                MapPos = new Vector2(m_Map.RightUpLimit.x, MapPos.y);
            }
            if (MapPos.y < m_Map.RightUpLimit.y)
            {
                MapPos = new Vector2(MapPos.x, m_Map.RightUpLimit.y);
            }
        }

        m_Map.transform.localPosition = new Vector3(MapPos.x, MapPos.y, m_Map.transform.localPosition.z);

        return m_Map.transform.localPosition;
    }

    IEnumerator MarkEffectOpen(BaseWnd Next, int num)
    {
        // Fades the overlay from 0 to 1 and polls until the tween component disables itself, then
        // presets the reverse direction so LoadNextWnd finds alpha 1.
        m_MainScreenControll.m_MainChangeMark.Reset();
        m_MainScreenControll.m_MainChangeMark.from = 0;
        m_MainScreenControll.m_MainChangeMark.to = 1;
        m_MainScreenControll.m_MainChangeMark.enabled = true;

        while (m_MainScreenControll.m_MainChangeMark.enabled)
        {
            yield return null;
        }

        m_MainScreenControll.m_MainChangeMark.alpha = 1;
        m_MainScreenControll.m_MainChangeMark.from = 1;
        m_MainScreenControll.m_MainChangeMark.to = 0;

        LoadNextWnd(Next, num);
    }

    IEnumerator ActiveToMap(int index, float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);

        Vector3 MovDis = new Vector3(-750f, 0, 0);
        Vector3 StartPos = new Vector3(0, m_Maps[index].transform.localPosition.y, m_Maps[index].transform.localPosition.z);

        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            float fFactor = (Time.time - StartTime) / m_MoveSpeed;

            m_Maps[index].transform.localPosition = Vector3.Lerp(StartPos, StartPos + MovDis, fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_Maps[index].transform.localPosition = StartPos + MovDis;

        // Row 0 is the last started in the reverse cascade; its finish rebuilds the entries for
        // MAP mode and swaps the panels.
        if (index == 0)
        {
            Load();
            m_Map.gameObject.SetActive(true);
            m_MapChange.SetActive(true);
            m_Active.SetActive(false);
        }
    }

    IEnumerator MarkEffectLeave(BaseWnd Next)
    {
        // Mirror of MarkEffectOpen: fades from 1 to 0, then leaves alpha at 0 with from and to set
        // for the next fade in.
        m_MainScreenControll.m_MainChangeMark.Reset();
        m_MainScreenControll.m_MainChangeMark.from = 1;
        m_MainScreenControll.m_MainChangeMark.to = 0;
        m_MainScreenControll.m_MainChangeMark.enabled = true;

        while (m_MainScreenControll.m_MainChangeMark.enabled)
        {
            yield return null;
        }

        m_MainScreenControll.m_MainChangeMark.alpha = 0;
        m_MainScreenControll.m_MainChangeMark.from = 0;
        m_MainScreenControll.m_MainChangeMark.to = 1;
    }
}
