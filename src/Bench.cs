/*
 * Lets a benched hero portrait be dragged onto one of the battle window's hero heads and released
 * there. On release, a raycast picks the head under the touch. If the swap is allowed and the
 * battle AI accepts the bench order, the battle restarts and saves the order; otherwise the
 * portrait springs back. Static fields are shared by every Bench, so Exchange can pass the
 * component to the swapped-in head.
 */
using UnityEngine;
using System.Collections;

public class Bench : MonoBehaviour
{
    /// <summary>
    /// Home position of the bench slot, set in Awake and shared by every Bench that Exchange adds
    /// later.
    /// </summary>
    private static Vector3 g_Position;
    private static BattleWnd g_BattleWnd;
    public HeroUISet m_HeroUISet;

    void Awake()
    {
        g_Position = transform.parent.position;

        g_BattleWnd = NGUITools.FindInParents<BattleWnd>(gameObject);

        // Benched portraits sit at half size, and Exchange scales them back to one.
        transform.parent.localScale = new Vector3(0.5f, 0.5f, 1);
        m_HeroUISet = transform.parent.GetComponent<HeroUISet>();
        if (m_HeroUISet != null)
            m_HeroUISet.SetData();
    }

    private short OrderBench(int i)
    {
        // Complement of heros.Length * 4 + i, which is negative for non-negative inputs; e.g. 3
        // heroes and i = 1 give ~13 = -14.
        return (short)~(g_BattleWnd.m_CreateBattle.heros.Length * 4 + i);
    }

    private void OnPress(bool press)
    {
        if (press)
            return;

        int i = RaycastHeroHead();

        if (i >= 0 && !g_BattleWnd.HasEffect() && !g_BattleWnd.HasElementEffect()
            && !SkillOrderSet.g_Eliminating && !SkillOrderSet.g_Changing 
            && !AdventurerControll.Casting && g_BattleWnd.m_BattleAI.LoadOrder(OrderBench(i)))
        {
            g_BattleWnd.StartCoroutine(g_BattleWnd.OnStart());
            g_BattleWnd.SaveOrder();
        }
        else
            StartCoroutine(Spring());
    }

    public int RaycastHeroHead()
    {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

        RaycastHit rh;

        for (int i = 0; i < g_BattleWnd.m_HeroHead.Length; i++)
        {
            // Skips this object's own head, so the dragged portrait cannot pick itself.
            if (g_BattleWnd.m_HeroHead[i].gameObject != gameObject &&
                g_BattleWnd.m_HeroHead[i].collider.Raycast(ray, out rh, float.MaxValue))
                return i;
        }

        return -1;
    }

    IEnumerator Spring()
    {
        Vector3 pos = transform.parent.position;
        float time = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - time < 0.2f)
        {
            // The cosine weight falls from 1 to 0, easing the parent from the drop point back to
            // g_Position over 0.2 s of real time.
            transform.parent.position = Vector3.Lerp(g_Position, pos, Mathf.Cos((Time.realtimeSinceStartup - time) / 0.2f * Mathf.PI / 2));
            yield return null;
        }

        transform.parent.position = g_Position;
    }

    public IEnumerator Exchange(int head)
    {
        collider.enabled = false;

        Vector3 target = g_BattleWnd.m_HeroHead[head].transform.parent.position;
        Vector3 pos = transform.parent.position;
        float time = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - time < 0.2f)
        {
            float t = (Time.realtimeSinceStartup - time) / 0.2f;

            transform.parent.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 1), Vector3.one, t);
            g_BattleWnd.m_HeroHead[head].transform.parent.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.5f, 0.5f, 1), t);

            t = Mathf.Cos(t * Mathf.PI / 2);
            transform.parent.position = Vector3.Lerp(target, pos, t);
            g_BattleWnd.m_HeroHead[head].transform.parent.position = Vector3.Lerp(g_Position, target, t);
            yield return null;
        }

        transform.parent.position = target;
        transform.parent.localScale = Vector3.one;

        // The head is placed at g_Position before AddComponent, so the new Bench's Awake stores
        // the same home position and halves the head's scale.
        g_BattleWnd.m_HeroHead[head].transform.parent.position = g_Position;
        g_BattleWnd.m_HeroHead[head].gameObject.AddComponent<Bench>();

        if (m_HeroUISet != null)
            m_HeroUISet.SetData();

        collider.enabled = true;
        Destroy(this);
    }

    private void OnDrag(Vector2 delta)
    {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

        // The parent follows the touch in x and y, with z held 50 below the home z.
        transform.parent.position = new Vector3(ray.origin.x, ray.origin.y, g_Position.z - 50);
    }
}
