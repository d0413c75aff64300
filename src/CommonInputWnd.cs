/*
 * A CommonAskWnd built from the input prefab. It shares the static g_Asks stack and Order layout
 * with the other dialogs. Setup fills the labels, stores the OK and cancel callbacks, parents the
 * dialog to the main panel, registers it and reorders the stack; unlike the base dialogs, it plays
 * no opening sound.
 */
using UnityEngine;

public class CommonInputWnd : CommonAskWnd
{
    #region 创建界面
    /// <summary>
    /// The caller passes an instantiated input dialog; GData.m_MainPanel must exist for parenting.
    /// </summary>
    public static CommonInputWnd CreateCommonInputWnd(string title, string content, Func ok, Func cancel, CommonInputWnd ask)
    {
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
    /// Returns null if the prefab doesn't load or lacks a CommonInputWnd component.
    /// </summary>
    public static CommonInputWnd CreateCommonInputWnd(string title, string content, Func ok, Func cancel)
    {
        GameObject AskTemp = GData.dataLoadManager.LoadObject("THSGUIEx/Common/CommonInputWnd");//读取框架
        if (AskTemp == null)
        {
            return null;
        }

        CommonInputWnd ask = ((GameObject)Object.Instantiate(AskTemp)).GetComponent<CommonInputWnd>(); //实例化
        if (ask == null)
        {
            return null;
        }

        return CreateCommonInputWnd(title, content, ok, cancel, ask); //创建界面
    }
    #endregion

    #region 点击
    /// <summary>
    /// Same rule as the base click handlers: a null callback or a true result closes the dialog.
    /// </summary>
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
    #endregion
}
