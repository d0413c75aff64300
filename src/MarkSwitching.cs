/*
 * Drives a full-screen fade with a TweenAlpha. It fades the mark in, calls the callback while the
 * screen is covered, and then either fades back out and destroys itself, or waits for Back or
 * OnTimeout to do so.
 */
using UnityEngine;
using System.Collections;

public class MarkSwitching : MonoBehaviour
{
    public TweenAlpha m_Mark;

    public delegate void Switch();
    public static MarkSwitching g_Instance;
    public Switch m_SwitchFunc;

    public static void CreateSwitching( Switch SwitchFunc , bool IsBack )
    {
        // Destroy does not clear the static field, but Unity's == makes a destroyed object compare
        // equal to null, so a finished fade no longer blocks new ones. While a fade exists, the
        // callback runs at once with no new fade.
        if( g_Instance != null )
        {
            if( SwitchFunc != null )
                SwitchFunc();
            return;
        }
        g_Instance = ((GameObject)Instantiate( GData.dataLoadManager.LoadObject( "THSGUIEx/Common/MarkSwitching" ) )).GetComponent<MarkSwitching>();
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.m_SwitchFunc = SwitchFunc;
        g_Instance.StartCoroutine( g_Instance.FadeIn( IsBack ) );
    }

    public IEnumerator FadeIn( bool IsBack )
    {
        // Reset and enable restart the tween. The loop below waits until the tween turns itself
        // off at the end of a one-shot play.
        m_Mark.Reset();
        m_Mark.from = 0f;
        m_Mark.to = 1f;
        m_Mark.enabled = true;
        while( m_Mark.enabled ) yield return null; // 动画结束
        m_Mark.alpha = 1f;
        if( m_SwitchFunc != null )
            m_SwitchFunc();
        // Without IsBack, the mark stays opaque and the object stays alive until Back is called.
        if( IsBack )
        {
            // 开启黑幕返回
            m_Mark.from = 1f;
            m_Mark.to = 0f;
            m_Mark.Reset();
            m_Mark.enabled = true;
            while( m_Mark.enabled ) yield return null; // 动画结束
            m_Mark.alpha = 0f;
            Destroy(gameObject);
        }
    }

    public static void Back()
    {
        if( g_Instance != null )
        {
            g_Instance.StartCoroutine( g_Instance.FadeBack() );
        }
    }

    public IEnumerator FadeBack()
    {
        // 开启黑幕返回
        m_Mark.from = 1f;
        m_Mark.to = 0f;
        m_Mark.Reset();
        m_Mark.enabled = true;
        while( m_Mark.enabled ) yield return null; // 动画结束
        m_Mark.alpha = 0f;
        Destroy(gameObject);
    }

    // 当时间到，超时
    public void OnTimeout()
    {
        // Starts the same fade-out as Back.
        Back();
    }
}
