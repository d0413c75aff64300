/*
 * Stretches each background vertically to fit a multi-line label and moves another object down by
 * the same amount. SetBackground first resets the scales and the position to stored start values,
 * so repeated calls don't accumulate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeBackground : MonoBehaviour
{
    public UILabel m_Text;

    public List<Transform> m_Background = new List<Transform>();

    public GameObject m_OtherBGObj;

    public float m_StartBGSizeY;
    public float m_StartObjY;

    public void SetBackground()
    {
        foreach (Transform Bg in m_Background)
        {
            Bg.localScale = new Vector3(Bg.localScale.x, m_StartBGSizeY, Bg.localScale.z);
        }
        m_OtherBGObj.transform.localPosition = new Vector3(m_OtherBGObj.transform.localPosition.x, m_StartObjY, m_OtherBGObj.transform.localPosition.z);

        var LocalScale = m_Text.transform.localScale;    //文本自身的缩放
        var RelativeSize = (Vector3)m_Text.relativeSize; //文本行数

        // A single-line label keeps the base size. Otherwise the extra height is (lines − 3) ×
        // scale.y − 4 × gap.y. With 5 lines, scale 20 and gap 2, that is 100 − 46 − 22 = 32.
        if (RelativeSize.y > 1 && m_Background.Count > 0)
        {
            float SelfSize = 2f * LocalScale.y + 3f * m_Text.m_Gap.y;
            float BgContentSize = RelativeSize.y * LocalScale.y - SelfSize - LocalScale.y - m_Text.m_Gap.y;
            foreach (Transform Bg in m_Background)
            {
                Bg.localScale += new Vector3(0f, BgContentSize, 0f);
            }
            m_OtherBGObj.transform.localPosition -= new Vector3(0f, BgContentSize, 0f);
        }
    }
}
