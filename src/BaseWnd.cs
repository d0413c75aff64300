/*
 * Slides a window's listed child objects onto and off the screen with staggered coroutines, then
 * hands control back to MainScreenControll. Open snaps every object to m_LeaveX and slides them to
 * m_OpenX in list order. Leave slides them back to m_LeaveX in reverse order. When the final slide
 * ends, Leave calls LoadNextWnd and destroys the window. The static MainScreenControll.g_Lock is
 * cleared once opening finishes and is set by Back, which ignores calls while the lock is held.
 * Start caches the transform's local position, scale and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseWnd : MonoBehaviour
{
    /// <summary>
    /// Objects that Open and Leave animate, in order: Open staggers them first to last, and Leave
    /// staggers them last to first.
    /// </summary>
    public List<Transform> m_Objs = new List<Transform>();
    /// <summary>
    /// Off-screen local x: Init puts objects here before opening, and Leave slides them back here.
    /// </summary>
    public float m_LeaveX = 400f;
    public MainScreenControll m_MainScreenControll;
    public GameObject m_Instance;
    public UIPanel m_MainPanel;
    public string m_BaseBG = "bg09";
    /// <summary>
    /// Resting local x that Open slides each object to.
    /// </summary>
    public float m_OpenX;
    public UISprite m_Talker;
    public string m_TalkerID;
    /// <summary>
    /// Duration in seconds of one slide, not a speed: 0.1 means each object takes 0.1 s to arrive.
    /// </summary>
    public float m_MoveSpeed = 0.1f;
    /// <summary>
    /// Extra delay added after each object that the panel reports visible, producing the stagger.
    /// </summary>
    public float m_MoveTimeDelta = 0.05f;
    public bool m_UpInfoHidden;
    public bool m_DownBtnHidden;
    [HideInInspector]
    public Transform MyTransform;
    [HideInInspector]
    public Vector3 localPosition;
    [HideInInspector]
    public Vector3 localScale;
    [HideInInspector]
    public Quaternion localRotation;

    #region 生命周期函数
    protected virtual void Start()
    {
        MyTransform = transform;
        localPosition = MyTransform.localPosition;
        localScale = MyTransform.localScale;
        localRotation = MyTransform.localRotation;
    }

    protected virtual void OnDestroy()
    {
        StopAllCoroutines();
    }
    #endregion

    #region 界面流转
    /// <summary>
    /// Only x is reset, so each object keeps its own y and z, and every Open starts from the same
    /// place.
    /// </summary>
    protected virtual void Init()
    {
        foreach (Transform BgObj in m_Objs)
        {
            BgObj.localPosition = new Vector3(m_LeaveX, BgObj.localPosition.y, BgObj.localPosition.z);
        }
    }

    public virtual BaseWnd Resume()
    {
        return this;
    }

    public virtual void Open()
    {
        Init();

        // With no panel or no objects nothing animates, so the lock is released at once.
        if (m_MainPanel != null && m_Objs.Count > 0)
        {
            float DelayTime = 0f;
            for (int nIndex = 0; nIndex < m_Objs.Count; ++nIndex)
            {
                StartCoroutine(OpenEffect(m_Objs[nIndex], new Vector3(m_OpenX, m_Objs[nIndex].localPosition.y, m_Objs[nIndex].localPosition.z), DelayTime, (nIndex == m_Objs.Count - 1)));
                // The delay grows only after visible objects, so off-screen ones add no wait; with
                // three objects where the second is not visible, the delays are 0, 0.05 and 0.05.
                if (m_MainPanel.IsVisible(m_Objs[nIndex].position))
                    DelayTime += m_MoveTimeDelta;
            }
        }
        else
        {
            MainScreenControll.g_Lock = false;
        }
    }

    public virtual void Leave(BaseWnd Next)
    {
        if (m_MainPanel != null && m_Objs.Count > 0)
        {
            float DelayTime = 0f;
            // Reverse walk, so the last object leaves first and index 0, started with the largest
            // or an equal delay, carries the final flag.
            for (int nIndex = m_Objs.Count - 1; nIndex >= 0; --nIndex)
            {
                StartCoroutine(LeaveEffect(m_Objs[nIndex], Next, new Vector3(m_LeaveX, m_Objs[nIndex].localPosition.y, m_Objs[nIndex].localPosition.z), DelayTime, (nIndex == 0)));
                if (m_MainPanel.IsVisible(m_Objs[nIndex].position))
                    DelayTime += m_MoveTimeDelta;
            }
        }
        else
        {
            // Without anything to animate, the next window is requested and this one is destroyed
            // immediately.
            m_MainScreenControll.LoadNextWnd(Next);
            Destroy(gameObject);
        }
    }
    #endregion

    public virtual void Back()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }
        // The lock is set before Leave starts, so repeated Back calls during the slide return
        // early.
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public virtual void Refresh() { }

    public virtual void OnMusic()
    {
        NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus08"));
    }

    #region 动画协程
    /// <summary>
    /// Waits its delay, then lerps from wherever the object is to DesLocalPos using elapsed /
    /// m_MoveSpeed; with 0.1 s and 0.05 s elapsed, t is 0.5 and the object is halfway. The loop
    /// ends before t reaches 1, so the position is snapped afterwards.
    /// </summary>
    protected virtual System.Collections.IEnumerator OpenEffect(Transform Obj, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
    {
        yield return new WaitForSeconds(DelayTime);
        Vector3 StartLocalPos = Obj.localPosition;
        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
            yield return null;
        }
        Obj.localPosition = DesLocalPos;
        if (IsFinal)
        {
            MainScreenControll.g_Lock = false;
        }
    }

    /// <summary>
    /// Same timing as OpenEffect, but the final object's coroutine loads the next window and
    /// destroys this one, which triggers OnDestroy to stop the remaining coroutines.
    /// </summary>
    protected virtual System.Collections.IEnumerator LeaveEffect(Transform Obj, BaseWnd Next, Vector3 DesLocalPos, float DelayTime, bool IsFinal)
    {
        yield return new WaitForSeconds(DelayTime);
        Vector3 StartLocalPos = Obj.localPosition;
        float StartTime = Time.time;
        while (Time.time - StartTime < m_MoveSpeed)
        {
            Obj.localPosition = Vector3.Lerp(StartLocalPos, DesLocalPos, (Time.time - StartTime) / m_MoveSpeed);
            yield return null;
        }
        Obj.localPosition = DesLocalPos;
        if (IsFinal)
        {
            m_MainScreenControll.LoadNextWnd(Next);
            Destroy(gameObject);
        }
    }
    #endregion
}
