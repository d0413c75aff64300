/*
 * Creates, stacks and dismisses modal dialogs built from prefabs. Each Create method loads a
 * prefab and instantiates it, fills the labels and stores callback delegates. It then parents the
 * dialog to the main panel, adds it to the static g_Asks list and calls Order. Order spaces the
 * dialogs along z and shows the black mark only on the first. A button handler runs its delegate
 * and destroys the dialog when the delegate is null or returns true. OnDestroy then unregisters
 * the dialog and reorders the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonAskWnd : MonoBehaviour
{
    /// <summary>
    /// Kept in creation order; the first entry sits nearest z −110 and is the only one whose black
    /// mark is enabled.
    /// </summary>
    protected static List<CommonAskWnd> g_Asks = new List<CommonAskWnd>();

    public UISprite m_BlackMark;
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;

    public GameObject[] m_Buttons;
    public UILabel[] m_ButtonLabel;

    /// <summary>
    /// Return true to close the dialog, or false to keep it open.
    /// </summary>
    public delegate bool Func();
    public Func m_OKFunc;
    public Func m_CancelFunc;
    public Func m_ExtraFunc;
    public Func m_ExitFunc;
    public Func m_OneFunc;
    public Func m_TwoFunc;
    public Func m_ThreeFunc;

    #region 属性
    public static int AskCount
    {
        get { return g_Asks.Count; }
    }
    #endregion

    #region 生命周期函数
    private void OnDestroy()
    {
        g_Asks.Remove(this);
        Order();
    }
    #endregion

    protected static void Order()
    {
        for (int nIndex = 0; nIndex < g_Asks.Count; ++nIndex)
        {
            // Each dialog is offset by another −110 on z: three dialogs land at −110, −220 and
            // −330.
            g_Asks[nIndex].transform.position = new Vector3(0.0f, 0.0f, -110.0f) * (nIndex + 1);
            g_Asks[nIndex].m_BlackMark.enabled = (nIndex == 0);
        }
    }

    #region 创建界面
    /// <summary>
    /// Shared setup for an already instantiated dialog; ask and GData.m_MainPanel must be set. Only
    /// OK and cancel callbacks are stored here.
    /// </summary>
    public static CommonAskWnd CreateCommonAskWnd(string title, string content, Func ok, Func cancel, CommonAskWnd ask)
    {
        AudioClip pWndOpenAudio = GData.dataLoadManager.LoadAsAudioClip("Data/snd913");
        if (pWndOpenAudio != null)
        {
            NGUITools.PlaySound(pWndOpenAudio);
        }

        if (ask.m_TitleLabel != null)
        {
            ask.m_TitleLabel.text = title;
        }

        if (ask.m_ContentLabel != null)
        {
            ask.m_ContentLabel.text = content;
        }

        ask.m_OKFunc = ok;
        ask.m_CancelFunc = cancel;
        ask.transform.parent = GData.m_MainPanel.transform;
        ask.gameObject.SetActive(true);

        g_Asks.Add(ask);
        Order();

        return ask;
    }

    /// <summary>
    /// Returns null if the prefab doesn't load or has no CommonAskWnd; no dialog is registered
    /// then.
    /// </summary>
    public static CommonAskWnd CreateCommonAskWnd(string title, string content, Func ok = null, Func cancel = null)
    {
        GameObject AskTemp = GData.dataLoadManager.LoadObject("THSGUIEx/Common/CommonAskWnd");//读取框架
        if (AskTemp == null)
        {
            return null;
        }

        CommonAskWnd ask = ((GameObject)Object.Instantiate(AskTemp)).GetComponent<CommonAskWnd>(); //实例化
        if (ask == null)
        {
            return null;
        }

        return CreateCommonAskWnd(title, content, ok, cancel, ask); //创建界面
    }

    /// <summary>
    /// Same flow as CreateCommonAskWnd with a different prefab and an empty title.
    /// </summary>
    public static CommonAskWnd CreateCommonYesNoWnd(string content, Func ok, Func cancel = null)
    {
        GameObject AskTemp = GData.dataLoadManager.LoadObject("THSGUIEx/Common/CommonYesNoWnd");//读取框架
        if (AskTemp == null)
        {
            return null;
        }

        CommonAskWnd ask = ((GameObject)Object.Instantiate(AskTemp)).GetComponent<CommonAskWnd>(); //实例化
        if (ask == null)
        {
            return null;
        }

        return CreateCommonAskWnd(string.Empty, content, ok, cancel, ask); //创建界面
    }

    /// <summary>
    /// Repeats the shared setup inline because it stores the three choice callbacks plus cancel
    /// instead of OK and cancel.
    /// </summary>
    public static CommonAskWnd CreateCommonThreeChoiceWnd(string content, Func one, Func two, Func three, Func Cancel)
    {
        GameObject AskTemp = GData.dataLoadManager.LoadObject("THSGUIEx/Common/CommonThreeWnd");//读取框架
        if (AskTemp == null)
        {
            return null;
        }

        CommonAskWnd ask = ((GameObject)Object.Instantiate(AskTemp)).GetComponent<CommonAskWnd>(); //实例化
        if (ask == null)
        {
            return null;
        }

        AudioClip pWndOpenAudio = GData.dataLoadManager.LoadAsAudioClip("Data/snd913");
        if (pWndOpenAudio != null)
        {
            NGUITools.PlaySound(pWndOpenAudio);
        }

        if (ask.m_TitleLabel != null)
        {
            ask.m_TitleLabel.text = string.Empty;
        }

        if (ask.m_ContentLabel != null)
        {
            ask.m_ContentLabel.text = content;
        }

        ask.m_OneFunc = one;
        ask.m_TwoFunc = two;
        ask.m_ThreeFunc = three;
        ask.m_CancelFunc = Cancel;
        ask.transform.parent = GData.m_MainPanel.transform;
        ask.gameObject.SetActive(true);

        g_Asks.Add(ask);
        Order();

        return ask;
    }

    public static CommonAskWnd CreateCommonScrollWnd(string title, string content, Func ok, Func cancel)
    {
        GameObject AskTemp = GData.dataLoadManager.LoadObject("THSGUIEx/Common/CommonScrollWnd");//读取框架
        if (AskTemp == null)
        {
            return null;
        }

        CommonAskWnd ask = ((GameObject)Object.Instantiate(AskTemp)).GetComponent<CommonAskWnd>(); //实例化
        if (ask == null)
        {
            return null;
        }

        return CreateCommonAskWnd(title, content, ok, cancel, ask); //创建界面
    }

    /// <summary>
    /// Unity destroys objects at the end of the frame, so the list is emptied before each OnDestroy
    /// runs, and their Remove calls find nothing.
    /// </summary>
    public static void Clear()
    {
        for (int nIndex = 0; nIndex < g_Asks.Count; ++nIndex)
        {
            Destroy(g_Asks[nIndex].gameObject);
        }
        g_Asks.Clear();
    }

    /// <summary>
    /// Matches GameObject names and returns the first match, or null if none match.
    /// </summary>
    public static CommonAskWnd Get(string name)
    {
        for (int nIndex = 0; nIndex < g_Asks.Count; ++nIndex)
        {
            if (g_Asks[nIndex].name == name)
                return g_Asks[nIndex];
        }
        return null;
    }
    #endregion

    public void SetMarkVisible(bool status)
    {
        m_BlackMark.alpha = status ? 127 : 0;
    }

    #region 点击
    private void BlackMarkClick()
    {
        if (m_CancelFunc == null || m_CancelFunc())
        {
            Destroy(gameObject);
        }
    }

    private void EnterClick()
    {
        if (m_OKFunc == null || m_OKFunc())
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A set exit callback alone decides whether the dialog closes. Without one, the cancel rule
    /// applies: close when cancel is null or returns true.
    /// </summary>
    private void ExitClick()
    {
        if (m_ExitFunc != null)
        {
            if (m_ExitFunc())
            {
                Destroy(gameObject);
            }
        }
        else if (m_CancelFunc == null || m_CancelFunc())
        {
            Destroy(gameObject);
        }
    }

    private void OneClick()
    {
        if (m_OneFunc == null || m_OneFunc())
        {
            Destroy(gameObject);
        }
    }

    private void TwoClick()
    {
        if (m_TwoFunc == null || m_TwoFunc())
        {
            Destroy(gameObject);
        }
    }

    private void ThreeClick()
    {
        if (m_ThreeFunc == null || m_ThreeFunc())
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
