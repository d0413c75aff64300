/*
 * Plays a branching night dialogue for one of several groups. CreateNightWnd(byte) checks energy
 * and picks a random entry whose feeling range holds the player's feeling for that group. It
 * expands that entry with _NIGHTDATA_.Range and builds the window. The static m_Group is set
 * before the window is instantiated, so Awake and SetPhoto choose the matching background and
 * portrait. SetData shows one line and up to three choices, Option1 to Option3 switch to the
 * chosen branch, NextNight steps through the list, and LeaveNight closes the window and reports
 * the last entry to the server.
 */
using TELRELIN;
using TELRELIN.GameData;
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Tasks.Base;

using Object = UnityEngine.Object;

public class NightWnd : BaseWnd 
{
    protected List<_NIGHTDATA_> m_NightDatas;
    protected int m_Index;

    public UIPanel m_BGPanel;
    public UILabel m_TalkerName;
    public UILabel m_Content;
    public UILabel[] m_Option;

    public UISprite m_Photo;
    public UnityEngine.Animation m_Model;

    private Material m_OutlineMat = null;

    /// <summary>
    /// CreateNightWnd(byte) sets this before instantiating, and Awake and SetPhoto read it. The
    /// list overload leaves it as it was.
    /// </summary>
    static int m_Group = 0;


    static public void CreateNightWnd(byte group)
    {
        m_Group = group;

        // When energy is short, text 1018 is shown and the lock is released, since no window will
        // open.
        if (GData.PlayerParams.GetEnergy() < _PRICEDATA_.GetNightAP())
        {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(1018).pString);
            MainScreenControll.g_Lock = false;
            return;
        }

        // Both bounds are inclusive, so a feeling of 5 matches both a 0–5 range and a 5–10 range.
        short feeling = GData.PlayerParams.GetNightFeeling(group);
        List<_NIGHTDATA_> list = new List<_NIGHTDATA_>();
        foreach (var item in _NIGHTDATA_.RangeGroup(group))
        {
            if (feeling >= item.nFeelingLower && feeling <= item.nFeelingUpper)
                list.Add(item);
        }

        if (list.Count <= 0) { MainScreenControll.g_Lock = false; return; }

        // The random entry only picks a starting id, and Range(id) returns the whole sequence that
        // is played.
        list = _NIGHTDATA_.Range(list[Utility.GetRandomInt(list.Count)].id);
        CreateNightWnd(list);
    }

    static public void CreateNightWnd(List<_NIGHTDATA_> list)
    {
        // An empty list returns before any window is created.
        if (list.Count <= 0) return;

        NightWnd page = ((GameObject)Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/HeroWnd/NightWnd"))).GetComponent<NightWnd>();
        page.m_NightDatas = list;
        page.m_Index = 0;

        page.transform.parent = MainScreenControll.g_Instance.transform;
        MainScreenControll.g_Instance.LoadNextWnd(page);
    }


    void Awake()
    {
        string uri = string.Empty;
        // Any group outside 1–7, including the initial 0, falls to the default background.
        switch (m_Group)
        {
            case 1: uri = "Data/bg12/bg12"; break;
            case 2: uri = "Data/bg17/bg17"; break;
            case 3: uri = "Data/bg13/bg13"; break;
            case 4: uri = "Data/bg10/bg10"; break;
            case 5: uri = "Data/bg14/bg14"; break;
            case 6: uri = "Data/bg16/bg16"; break;
            case 7: uri = "Data/bg15/bg15"; break;
            default: uri = "Data/bg08/bg08"; break;
        }
        GameObject obj = Instantiate(GData.dataLoadManager.LoadObject(uri)) as GameObject;
        NGUITools.SetLayer(obj, m_BGPanel.gameObject.layer);
        obj.transform.parent = m_BGPanel.transform;
    }

    protected override void Start()
    {
        base.Start();

        // The main cameras stay off while this window exists, and OnDestroy turns them back on.
        GData.m_CameraMain.gameObject.SetActive(false);
        GData.m_CameraForeground.gameObject.SetActive(false);

        SetPhoto();
        // m_Index is valid here because CreateNightWnd sets it to 0 and rejects empty lists.
        SetData(m_NightDatas[m_Index]);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_OutlineMat != null)
        {
            Destroy(m_OutlineMat);
        }

        GData.m_CameraMain.gameObject.SetActive(true);
        GData.m_CameraForeground.gameObject.SetActive(true);
    }

    public void SetData(_NIGHTDATA_ nightdata)
    {
        // A speaker named "user" is replaced by the player's own name.
        m_TalkerName.text = nightdata.pName == "user" ? GData.PlayerParams.m_pName : nightdata.pName;
        m_Content.text = nightdata.pText;

        // The collider is on for plain lines and is turned off whenever choices are shown.
        collider.enabled = true;

        m_Option[0].transform.parent.gameObject.SetActive(false);
        m_Option[1].transform.parent.gameObject.SetActive(false);
        m_Option[2].transform.parent.gameObject.SetActive(false);
        
        // Choices are the entries directly after the current one whose names start with "option".
        // The check stops at the first entry that is not an option. For example, [line, option12,
        // option15, line] at index 0 shows two buttons and hides the third.
        if (m_Index + 1 < m_NightDatas.Count && m_NightDatas[m_Index + 1].pName.StartsWith("option"))
        {
            collider.enabled = false;
            m_Option[0].text = m_NightDatas[m_Index + 1].pText;
            m_Option[0].transform.parent.gameObject.SetActive(true);

            if (m_Index + 2 < m_NightDatas.Count && m_NightDatas[m_Index + 2].pName.StartsWith("option"))
            {
                m_Option[1].text = m_NightDatas[m_Index + 2].pText;
                m_Option[1].transform.parent.gameObject.SetActive(true);

                if (m_Index + 3 < m_NightDatas.Count && m_NightDatas[m_Index + 3].pName.StartsWith("option"))
                {
                    m_Option[2].text = m_NightDatas[m_Index + 3].pText;
                    m_Option[2].transform.parent.gameObject.SetActive(true);
                }
            }
        }
    }

    protected uint ParseOption(string option)
    {
        // "option12" becomes "12", which parses to 12. A name that does not parse gives 0, which
        // the Option methods treat as no branch.
        string temp = option.Replace("option", string.Empty);

        uint id;
        if (uint.TryParse(temp, out id))
            return id;

        return 0;
    }

    protected void Option1()
    {
        uint id = ParseOption(m_NightDatas[m_Index + 1].pName);
        if (id == 0) return;

        // Setting the index to -1 lets NextNight, passed as the callback, increment it to 0 and
        // show the first entry of the new list.
        m_Index = -1;
        m_NightDatas = _NIGHTDATA_.Range(id);
        MarkSwitching.CreateSwitching(NextNight, true);
    }

    protected void Option2()
    {
        uint id = ParseOption(m_NightDatas[m_Index + 2].pName);
        if (id == 0) return;

        m_Index = -1;
        m_NightDatas = _NIGHTDATA_.Range(id);
        MarkSwitching.CreateSwitching(NextNight, true);
    }

    protected void Option3()
    {
        uint id = ParseOption(m_NightDatas[m_Index + 3].pName);
        if (id == 0) return;

        m_Index = -1;
        m_NightDatas = _NIGHTDATA_.Range(id);
        MarkSwitching.CreateSwitching(NextNight, true);
    }

    void NextNight()
    {
        // The pre-increment moves to the next entry. Once it passes the end, a switch effect leads
        // to LeaveNight.
        if (++m_Index < m_NightDatas.Count)
        {
            SetData(m_NightDatas[m_Index]);
        }
        else
        {
            MarkSwitching.CreateSwitching(LeaveNight, true);
        }
    }

    void LeaveNight()
    {
        // Unity defers Destroy to the end of the frame, so m_NightDatas can still be read below.
        Destroy(this.gameObject);
        MainScreenControll.g_Instance.LoadNextWnd(null);

        C2M_Night info = new C2M_Night();
        // The id sent is that of the last entry in the current list, which after a choice is the
        // chosen branch.
        info.night = m_NightDatas[m_NightDatas.Count - 1].id;
        GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, info);
    }

    void SetPhoto()
    {
        string uri = string.Empty;
        string spriteName = string.Empty;
        switch (m_Group)
        {
            case 1: 
                uri = "Data/mon2043/mon2043"; 
                spriteName = "2043head"; 
                break;
            case 2: 
                uri = "Data/mon10009/mon10009"; 
                spriteName = "10009head"; 
                break;
            case 3: 
                uri = "Data/mon2019/mon2019";
                spriteName = "2019head"; 
                break;
            case 4: 
                uri = "Data/mon2052/mon2052";
                spriteName = "2052head"; 
                break;
            case 5: 
                uri = "Data/mon2024/mon2024"; 
                spriteName = "2024head"; 
                break;
            case 6:
                uri = "Data/mon2014/mon2014";
                spriteName = "2014head";
                break;
            case 7:
                uri = "Data/mon2013/mon2013";
                spriteName = "2013head";
                break;
            default: 
                uri = "Data/mon2015/mon2015";
                spriteName = "2015head"; 
                break;
        }

        // If the resource does not load, the photo is left unchanged.
        GameObject obj = GData.dataLoadManager.LoadObject(uri);
        if (obj == null)
            return;

        m_Photo.atlas = obj.GetComponent<UIAtlas>();
        m_Photo.spriteName = spriteName;
        m_Photo.MakePixelPerfect();
        m_Photo.gameObject.SetActive(true);
    }
}
