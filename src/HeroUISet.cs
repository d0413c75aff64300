/*
 * Lays out and tints one hero card according to which slot its localPosition matches: the waiting
 * slot or one of four hero slots. SetData reads the position, then shows, hides, moves and mirrors
 * the child widgets. UpdateColor greys every widget when the HP label reads zero or negative.
 * Cards not in the waiting slot are also greyed while the battle has effects, elimination, changes
 * or casting under way. A position matching no slot takes the else branch of every test.
 */
using UnityEngine;

public class HeroUISet : MonoBehaviour
{
    public GameObject m_BG01;
    public GameObject m_BG02;
    public GameObject m_Head;
    public GameObject m_Element;
    public GameObject m_HP;
    public GameObject m_HPBG;
    public UILabel m_HPText;
    public UILabel m_SP;
    public GameObject m_WaitHP;
    public GameObject m_CastTip;
    public GameObject m_CastTip2;

    /// <summary>
    /// HeroPos0 and HeroPos3 form the left column (x=-180), and HeroPos1 and HeroPos2 the right.
    /// HeroPos0 and HeroPos2 sit on the lower row (y=-310). Since these are inspector fields,
    /// layout follows whatever values are set there.
    /// </summary>
    public Vector3 WaitPos = new Vector3(-270.0f, 530.0f, 0.0f);
    public Vector3 HeroPos0 = new Vector3(-180.0f, -310.0f, 0.0f);
    public Vector3 HeroPos1 = new Vector3(180.0f, -195.0f, 0.0f);
    public Vector3 HeroPos2 = new Vector3(180.0f, -310.0f, 0.0f);
    public Vector3 HeroPos3 = new Vector3(-180.0f, -195.0f, 0.0f);

    protected BattleWnd m_BattleWnd;

    void Awake()
    {
        // Needed only by UpdateColor's busy test.
        m_BattleWnd = NGUITools.FindInParents<BattleWnd>(gameObject);
    }

    public void SetData()
    {
        Vector3 Pos = transform.localPosition;

        // In the waiting slot only the head and m_WaitHP stay visible. Every other card shows the
        // full set except m_WaitHP.
        m_BG01.SetActive(Pos != WaitPos);
        m_BG02.SetActive(Pos != WaitPos);
        m_Element.SetActive(Pos != WaitPos);
        m_HP.SetActive(Pos != WaitPos);
        m_HPBG.SetActive(Pos != WaitPos);
        m_SP.gameObject.SetActive(Pos != WaitPos);
        m_WaitHP.SetActive(Pos == WaitPos);

        // +1 for the left column and the waiting slot, -1 for the right column. It mirrors the
        // head horizontally.
        float sX = Pos == HeroPos0 || Pos == HeroPos3 || Pos == WaitPos ? 1.0f : -1.0f;

        m_Head.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 || Pos == WaitPos ? -180.0f : 180.0f, 0.0f, m_Head.transform.localPosition.z);
        // Taking Abs before applying the sign keeps repeated calls from flipping the head back and
        // forth.
        m_Head.transform.localScale = new Vector3(Mathf.Abs(m_Head.transform.localScale.x) * sX, m_Head.transform.localScale.y, m_Head.transform.localScale.z);

        if (Pos != WaitPos)
        {
            m_BG01.transform.localScale = new Vector3(Mathf.Abs(m_BG01.transform.localScale.x) * (Pos == HeroPos0 || Pos == HeroPos3 ? 1.0f : -1.0f), m_BG01.transform.localScale.y, m_BG01.transform.localScale.z);
            // x follows the column and y follows the row. Example: HeroPos2 puts BG02 at (-10,
            // 25).
            m_BG02.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? 10.0f : -10.0f, Pos == HeroPos0 || Pos == HeroPos2 ? 25.0f : -25.0f, m_BG02.transform.localPosition.z);
            // The element icon sits on BG02, one unit nearer on z.
            m_Element.transform.localPosition = m_BG02.transform.localPosition + new Vector3(0, 0, -1.0f);
            // x is -56 for the left column and -76 for the right. y is -41 on the lower row and 41
            // on the upper, the opposite sign to BG02.
            m_HP.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? -56.0f : -76.0f, Pos == HeroPos0 || Pos == HeroPos2 ? -41.0f : 41.0f, m_HP.transform.localPosition.z);
            // The HP background follows the bar, 2 units left and 1 unit further back on z.
            m_HPBG.transform.localPosition = m_HP.transform.localPosition + new Vector3(-2.0f, 0, 1.0f);
            // Left-column cards anchor the SP label on its right edge at x=40. Right-column cards
            // anchor it on its left edge at x=-40.
            m_SP.pivot = (UIWidget.Pivot)(Pos == HeroPos0 || Pos == HeroPos3 ? UIWidget.Pivot.Right : UIWidget.Pivot.Left);
            m_SP.gameObject.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? 40.0f : -40.0f, Pos == HeroPos0 || Pos == HeroPos2 ? -17.0f : 17.0f, m_SP.gameObject.transform.localPosition.z);

            if (m_CastTip != null)
            {
                // Keeps the tip's inspector offset size and only chooses its sign by column. Its
                // scale is mirrored on the right column.
                m_CastTip.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? -Mathf.Abs(m_CastTip.transform.localPosition.x) : Mathf.Abs(m_CastTip.transform.localPosition.x), m_CastTip.transform.localPosition.y, m_CastTip.transform.localPosition.z);
                m_CastTip.transform.localScale = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? Mathf.Abs(m_CastTip.transform.localScale.x) : -Mathf.Abs(m_CastTip.transform.localScale.x), m_CastTip.transform.localScale.y, m_CastTip.transform.localScale.z);
            }

            if (m_CastTip2 != null)
            {
                // The second tip gets a fixed x of -90 or 90 by column and keeps its y and z.
                m_CastTip2.transform.localPosition = new Vector3(Pos == HeroPos0 || Pos == HeroPos3 ? -90.0f : 90.0f, m_CastTip2.transform.localPosition.y, m_CastTip2.transform.localPosition.z);
            }
        }
    }

    public void UpdateColor()
    {
        Color c;

        // A dead or negative HP reading wins over every other rule, including the waiting slot.
        if (m_HPText.text == "0" || m_HPText.text[0] == '-')
        {
            c = Color.gray;
        }
        else if (transform.localPosition == WaitPos)
        {
            // A waiting card stays white even while the battle is busy.
            c = Color.white;
        }
        else if (m_BattleWnd.HasEffect() || m_BattleWnd.HasElementEffect() || SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || AdventurerControll.Casting)
        {
            // Active cards turn grey while any battle effect, elimination, change or cast is in
            // progress.
            c = Color.gray;
        }
        else
        {
            c = Color.white;
        }

        // One colour goes to every card widget. m_CastTip is tinted only when present and carrying
        // a UIWidget.
        m_BG01.GetComponent<UIWidget>().color = c;
        m_BG02.GetComponent<UIWidget>().color = c;
        m_Head.GetComponent<UIWidget>().color = c;
        m_Element.GetComponent<UIWidget>().color = c;
        m_HP.GetComponent<UIWidget>().color = c;
        m_SP.color = c;
        m_WaitHP.GetComponent<UIWidget>().color = c;

        if (m_CastTip != null && m_CastTip.GetComponent<UIWidget>() != null)
        {
            m_CastTip.GetComponent<UIWidget>().color = c;
        }
    }

    public bool IsWaitPos()
    {
        Vector3 Pos = transform.localPosition;
        // Same exact-slot comparison that SetData uses.
        return Pos == WaitPos;
    }
}
