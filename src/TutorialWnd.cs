/*
 * Runs a step-by-step tutorial overlay, driven by data. A window is instantiated from a prefab
 * under the main panel and walks through a list of tutorial steps, resuming at the step name saved
 * for the account. Each step runs as a coroutine chosen by its type: it sends the step's
 * pre-messages to methods on this same object, then waits for input. Input arrives through the
 * OnHover, OnPress, OnClick and OnDrag handlers, which forward it to whichever delegates the step
 * installed. The window's own box collider acts as a screen blocker that steps reshape or disable,
 * and each object a step creates is listed for destruction before the next step. Steps end in
 * FinishStep, which advances or dispatches a post-message, and many message targets swap global
 * player data for scripted tutorial data while a window is built, then put the player's data back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Oblefen.Tasks;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;

/// <summary>
/// Must sit on an object with a BoxCollider. ResetCollider and the click and drag steps cast the
/// component's collider to BoxCollider and reshape it, so that collider is the blocker that decides
/// which input reaches the handlers below. Many methods after the Step region have no direct caller
/// in this class. FinishStep and the step coroutines reach methods by name through SendMessage.
/// </summary>
public class TutorialWnd : MonoBehaviour
{
    #region Prefab Components
    /// <summary>
    /// These serve as templates only. Each step instantiates copies of these widgets, parents them
    /// under this window and records them in m_Garbages. The templates themselves are left as they
    /// are, apart from the material copies made in Awake.
    /// </summary>
    public UISprite m_CachedMark = null;
    public UISprite m_CachedBlackMark = null;
    public UISprite m_CachedComment = null;
    public UISprite m_CachedShadow = null;
    public UISprite m_CachedArrow = null;
    public UILabel m_CachedNormalText = null;
    public UILabel m_CachedSummaryText = null;
    public UISpriteAnimation m_CachedAdventurer = null;
    #endregion

    #region Delegate Setting
    /// <summary>
    /// Each of the four slots holds the current step's reaction to one input event. ResetCollider
    /// nulls all of them between steps, and a null slot makes the matching On* handler ignore the
    /// event, so the blocker simply swallows it.
    /// </summary>
    delegate void HoverFunc(bool isOver);
    HoverFunc m_HoverFunc = null;
    delegate void PressFunc(bool isPressed);
    PressFunc m_PressFunc = null;
    delegate void ClickFunc();
    ClickFunc m_ClickFunc = null;
    delegate void DragFunc(Vector2 delta);
    DragFunc m_DragFunc = null;
    #endregion

    // Tutorial Data
    private List<_TUTORIALDATA_> m_Tutorials = null;
    /// <summary>
    /// Position of the current step in m_Tutorials. Start seeds it from the saved step name and
    /// NextStep increments it. Reaching m_Tutorials.Count makes NextStep destroy the window.
    /// </summary>
    private int m_Index = 0;

    // GameData
    private _POINTDATA_ m_TutorialPoint = null;
    /// <summary>
    /// Filled lazily by the _GetTutorialPoint methods, and fetched again whenever the cached record
    /// reports that it is no longer Valid.
    /// </summary>
    private _POINTDATA_ m_TutorialPoint2 = null;
    /// <summary>
    /// Built once by _CreateTutorialHeros and then shared by every window and fake server reply
    /// below. Changes made to these objects, such as team positions or equipment, therefore carry
    /// over from step to step.
    /// </summary>
    private DB_HERO_DATA[] m_TutorialHeros = null;
    private DB_ITEM_DATA[] m_TutorialItems = null;
    /// <summary>
    /// Second hero set, built by _CreateTutorialHeros2 and used after the scripted combine.
    /// </summary>
    private DB_HERO_DATA[] m_TutorialHeros2 = null;

    /// <summary>
    /// Set by CreateTutorialWnd so other code can reach the running tutorial.
    /// </summary>
    public static TutorialWnd g_Instance = null;
    /// <summary>
    /// Builds the tutorial from the data range for this id. The list must hold at least one step,
    /// because Start indexes it.
    /// </summary>
    public static void CreateTutorialWnd(uint id)
    {
        CreateTutorialWnd(_TUTORIALDATA_.Range(id));
    }
    public static void CreateTutorialWnd(List<_TUTORIALDATA_> list)
    {
        // Only the latest window is kept in g_Instance. A second call replaces the reference
        // without destroying the earlier window.
        g_Instance = (GameObject.Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/CreateCharacterWnd/TutorialWnd")) as GameObject).GetComponent<TutorialWnd>();
        // Parented under the main panel, which is the same root that FindMsg and
        // UpdateDataRandomClick search for named TutorialMsg targets.
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.m_Tutorials = list;
        // Start runs later than this method, so m_Tutorials is already assigned when Start reads
        // it.
        g_Instance.gameObject.SetActive(true);
    }
    /// <summary>
    /// Every object a step creates is added here. ClearGarbages destroys them when the step changes
    /// and again in OnDestroy, so a step never sees another step's highlights, labels or arrows.
    /// </summary>
    List<UnityEngine.Object> m_Garbages = new List<UnityEngine.Object>();
    private void Awake()
    {
        // Each window gets its own material copy. Changing the shader then does not alter the
        // shared prefab material, and OnDestroy can destroy the copy.
        m_CachedMark.material = new Material(m_CachedMark.material);
        m_CachedMark.material.shader = Shader.Find("TELRELIN/Single");
        m_CachedBlackMark.material = new Material(m_CachedBlackMark.material);
        m_CachedBlackMark.material.shader = Shader.Find("TELRELIN/SpreadSingle");
    }
    void Start()
    {
        // Set First Index
        string lastTutorial = PlayerPrefs.GetString("Tutorial_" + GData.g_pAccount);
        // Finds the saved step by name. If the name is not in this list, the loop runs off the end
        // and the check below starts again from step 0.
        if (lastTutorial != string.Empty)
        {
            m_Index = 0;
            while (m_Index < m_Tutorials.Count)
            {
                if (m_Tutorials[m_Index].pName == lastTutorial)
                {
                    break;
                }
                ++m_Index;
            }
        }
        // With no saved name the search is skipped, and m_Index keeps its field value of 0.
        if (m_Index >= m_Tutorials.Count)
        {
            m_Index = 0;
        }
        // Starts the step chosen above. Every later step begins when NextStep calls UpdateData
        // again.
        UpdateData();
    }
    /// <summary>
    /// Starts the coroutine for the current step's type. Each such coroutine runs the step's
    /// pre-messages, installs the handlers it needs and leads to FinishStep, either directly or
    /// from one of those handlers.
    /// </summary>
    void UpdateData()
    {
        // Reset Data
        ResetCollider();
        // Runs before the new coroutine starts, so the new step's objects are not destroyed with
        // the old ones. The blocker is full-screen again while the new step waits for its target.
        ClearGarbages();
        switch (m_Tutorials[m_Index].cType)
        {
            case _TUTORIALDATA_.Type.SUMMARY:
                StartCoroutine(UpdateDataSummary(m_Tutorials[m_Index]));
                break;
            case _TUTORIALDATA_.Type.DIALOG:
                StartCoroutine(UpdateDataDialog(m_Tutorials[m_Index]));
                break;
            case _TUTORIALDATA_.Type.DELAY:
                StartCoroutine(UpdateDataDelay(m_Tutorials[m_Index]));
                break;
            case _TUTORIALDATA_.Type.RANDOM_CLICK:
                StartCoroutine(UpdateDataRandomClick(m_Tutorials[m_Index]));
                break;
            case _TUTORIALDATA_.Type.ASSIGN_CLICK:
                StartCoroutine(UpdateDataAssignClick(m_Tutorials[m_Index]));
                break;
            case _TUTORIALDATA_.Type.ASSIGN_DRAG:
                StartCoroutine(UpdateDataAssignDrag(m_Tutorials[m_Index]));
                break;
        }
    }
    /// <summary>
    /// Shows a summary page. Cameras are off, pParams[0] can name a background prefab, and the text
    /// in pParams[2] is revealed segment by segment with a fade. pParams[1] takes part only in
    /// deciding whether a transition is needed.
    /// </summary>
    IEnumerator UpdateDataSummary(_TUTORIALDATA_ tutorialData)
    {
        // Deactivating the camera objects hides the game view behind the summary.
        SetCamera(false, false);

        // Each pre-message names a method on this GameObject. They are sent in list order before
        // the step sets up its own objects.
        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // Change Sumary
        if (m_Index == 0 ||
            m_Tutorials[m_Index - 1].cType != _TUTORIALDATA_.Type.SUMMARY ||
            m_Tutorials[m_Index - 1].pParams[0] != tutorialData.pParams[0] ||
            m_Tutorials[m_Index - 1].pParams[1] != tutorialData.pParams[1])
        {
            // A transition runs unless the previous step was also a summary with the same first
            // two parameters, so consecutive pages of one summary swap text without fading. The
            // m_Index == 0 test comes first, so m_Index - 1 is never read at the first step.
            MarkSwitching.CreateSwitching(null, true);
        }

        // Fade-Out
        if (MarkSwitching.g_Instance != null)
        {
            // Waits until the transition's mark is disabled, or until the transition or its mark
            // is gone.
            while (MarkSwitching.g_Instance != null && MarkSwitching.g_Instance.m_Mark != null && MarkSwitching.g_Instance.m_Mark.enabled)
            {
                yield return null;
            }
        }

        // pParams[0] is a prefab path loaded through the data load manager, and an empty string
        // means no background. The copy takes this window's layer so it renders together with the
        // window.
        if (tutorialData.pParams[0] != string.Empty)
        {
            GameObject background = GameObject.Instantiate(GData.dataLoadManager.LoadObject(tutorialData.pParams[0])) as GameObject;
            background.transform.parent = transform;
            background.layer = gameObject.layer;
            m_Garbages.Add(background);
        }

        // text shows the segments already revealed, at full alpha. textfade shows only the segment
        // that is currently fading in.
        UILabel text = GameObject.Instantiate(m_CachedSummaryText) as UILabel;
        text.transform.parent = this.transform;
        m_Garbages.Add(text.gameObject);

        UILabel textfade = GameObject.Instantiate(m_CachedSummaryText) as UILabel;
        textfade.transform.parent = this.transform;
        m_Garbages.Add(textfade.gameObject);

        // Segments are separated by an empty white colour tag. A text with no separator gives a
        // single segment, which is shown at once with no fade.
        string[] summaries = tutorialData.pParams[2].Split(new string[] { "[FFFFFF][-]" }, StringSplitOptions.RemoveEmptyEntries);
        if (summaries.Length <= 1)
        {
            m_ClickFunc = FinishStep;
            text.text = summaries[0];
            textfade.text = string.Empty;
            m_ClickFunc = FinishStep;
            yield break;
        }

        m_ClickFunc = FinishStep;
        // Each pass rebuilds both labels from scratch for segment i. It fades that segment in,
        // then waits for a click before the next pass.
        for (int i = 0; i < summaries.Length; ++i)
        {
            text.text = string.Empty;
            textfade.text = string.Empty;

            // The two labels are kept line-aligned. text holds every earlier segment and only
            // newlines for the rest. textfade holds newlines for earlier segments plus the current
            // segment, so the new segment fades in exactly below the shown ones.
            for (int j = 0; j < i; ++j)
            {
                text.text += summaries[j];
                foreach (char c in summaries[j])
                {
                    if (c == '\n')
                    {
                        textfade.text += c;
                    }
                }
            }

            // For the segments "A\n", "B\n" and "C", pass 1 gives text = "A\n\n" and textfade =
            // "\nB\n". The B segment therefore starts on the second line, under A.
            textfade.text += summaries[i];
            foreach (char c in summaries[i])
            {
                if (c == '\n')
                {
                    text.text += c;
                }
            }

            for (int j = i + 1; j < summaries.Length; ++j)
            {
                foreach (char c in summaries[j])
                {
                    if (c == '\n')
                    {
                        text.text += c;
                        textfade.text += c;
                    }
                }
            }

            // Fade-In
            float now = Time.realtimeSinceStartup;
            m_ClickFunc = () =>
                {
                    now = float.MinValue;
                };
            // The fade runs 0.3 s on real time, so it is not affected by Time.timeScale. A click
            // during the fade sets now to float.MinValue, which makes the loop exit at once and
            // skips to full alpha.
            while ((Time.realtimeSinceStartup < now + 0.3f))
            {
                textfade.alpha = (Time.realtimeSinceStartup - now) / 0.3f;
                yield return null;
            }
            // The loop can end before the computed alpha reaches 1, so it is set exactly here. A
            // fade skipped by a click also ends up here.
            textfade.alpha = 1.0f;

            // After the last segment, the next click finishes the step instead of revealing more.
            if (i >= summaries.Length - 1)
            {
                m_ClickFunc = FinishStep;
                yield break;
            }

            // Until then a click only sets next. The following pass moves the faded segment into
            // text, where it stays at full alpha.
            bool next = false;
            m_ClickFunc = () =>
                {
                    next = true;
                };
            while (!next)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Runs a dialogue step. pParams[0] lists dialogue ids whose ranges play in one DialogWnd,
    /// clicks advance the dialogue, and the step finishes once that window is gone.
    /// </summary>
    IEnumerator UpdateDataDialog(_TUTORIALDATA_ tutorialData)
    {
        // Cameras stay active but stop rendering while the dialogue is shown.
        SetCamera(true, false);

        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // Wait For Dialog
        string[] subs = tutorialData.pParams[0].Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        // Tokens are split on semicolons, spaces, parentheses, tabs and line breaks, so "(12; 13)"
        // gives ids 12 and 13, whose ranges are appended in that order. A token that is not a
        // number makes uint.Parse throw, which stops this coroutine.
        List<_DIALOGDATA_> list = new List<_DIALOGDATA_>();
        foreach (string sub in subs)
        {
            list.AddRange(_DIALOGDATA_.Range(uint.Parse(sub)));
        }

        // Check Fade-Out
        string JumpPoint = string.Empty;
        if (m_Index < m_Tutorials.Count)
        {
            // The pName of the current step decides whether the transition below runs.
            JumpPoint = m_Tutorials[m_Index].pName;
        }
        // The step named "Sumary3" skips the transition and opens its dialogue directly. Every
        // other dialogue step waits here while the mark is still fading towards 1.
        if (JumpPoint != "Sumary3")
        {
            MarkSwitching.CreateSwitching(null, true);
            while (MarkSwitching.g_Instance != null && MarkSwitching.g_Instance.m_Mark != null && MarkSwitching.g_Instance.m_Mark.enabled && MarkSwitching.g_Instance.m_Mark.to == 1.0f)
            {
                yield return null;
            }
        }

        DialogWnd.CreateDialogWnd(list, false);
        // Clicks on the blocker are forwarded to the dialogue window as NextDialog. The null check
        // covers clicks that arrive after that window has closed.
        m_ClickFunc = () =>
            {
                if (DialogWnd.g_Instance != null)
                {
                    DialogWnd.g_Instance.SendMessage("NextDialog");
                }
            };
        // The step ends once DialogWnd.g_Instance reads null.
        while (DialogWnd.g_Instance != null)
        {
            yield return null;
        }
        SetCamera(true, false);
        FinishStep();
    }

    /// <summary>
    /// Waits for a fixed time taken from pParams[0], then finishes the step. No click handler is
    /// installed, so clicks during the wait are swallowed by the full-screen blocker.
    /// </summary>
    IEnumerator UpdateDataDelay(_TUTORIALDATA_ tutorialData)
    {
        // Only the Camera components are switched off here. Whether the camera objects are active
        // is left as the previous step set it.
        SetCamera(false);

        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // The parameter is a delay in milliseconds. For example, "1500" waits 1.5 s, scaled by
        // Time.timeScale because WaitForSeconds is used.
        yield return new WaitForSeconds(int.Parse(tutorialData.pParams[0]) / 1000.0f);
        FinishStep();
    }

    /// <summary>
    /// A click anywhere on the blocker finishes this step. pParams[1] gives an optional box,
    /// pParams[0] names TutorialMsg widgets whose bounds are merged into that box, and pParams[2]
    /// is optional comment text.
    /// </summary>
    IEnumerator UpdateDataRandomClick(_TUTORIALDATA_ tutorialData)
    {
        SetCamera(false);

        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // Lock World
        while (MainScreenControll.g_Lock || (MarkSwitching.g_Instance != null && MarkSwitching.g_Instance.m_Mark.enabled))
        {
            yield return null;
        }
        // Installed only after the lock and the transition clear, so clicks during a window switch
        // hit the blocker without finishing the step. The blocker keeps its full-screen size in
        // this step, which is why any click counts.
        m_ClickFunc = FinishStep;

        // Starts as an inverted rectangle, so the first RectUnion call sets all four edges. If
        // nothing widens it, the width stays negative and is clamped to 0 below.
        Rect rect = Rect.MinMaxRect(2048.0f, 2048.0f, -2048.0f, -2048.0f);
        UISprite mark = null;
        // Uses the same separators as the dialogue ids, so "(100 50 40 20)" and "100;50;40;20"
        // parse alike.
        string[] subs = tutorialData.pParams[1].Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        // Offsets are given as a centre and a size. For example, (100, 50, 40, 20) becomes x from
        // 80 to 120 and y from 40 to 60.
        if (subs.Length >= 4) // (x, y, w, h)
        {
            rect = Rect.MinMaxRect(
                float.Parse(subs[0]) - float.Parse(subs[2]) / 2.0f,
                float.Parse(subs[1]) - float.Parse(subs[3]) / 2.0f,
                float.Parse(subs[0]) + float.Parse(subs[2]) / 2.0f,
                float.Parse(subs[1]) + float.Parse(subs[3]) / 2.0f);
        }

        subs = tutorialData.pParams[0].Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        if (subs.Length > 0)
        {
            // Widgets are looked up by m_pName, and names with no matching widget are skipped. If
            // no name matches, the box stays as pParams[1] set it, or stays inverted when that was
            // absent too.
            List<TutorialMsg> msgs = GData.m_MainPanel.GetComponentsInChildren<TutorialMsg>().ToList();
            for (int i = 0; i < subs.Length; ++i)
            {
                TutorialMsg msg = msgs.Find(x => x.m_pName == subs[i]);
                if (msg == null)
                {
                    continue;
                }
                UIWidget w = msg.GetComponent<UIWidget>();
                Vector2 size = w.relativeSize;
                // Computes two opposite corners of each named widget in local space from its pivot
                // and size. Each corner, padded by 7 units, is merged into the highlight box.
                Vector2 p1 = Vector2.Scale(w.pivotOffset, size);
                Vector2 p2 = p1;
                p1.x += size.x;
                p1.y -= size.y;
                RectUnion(ref rect, w.cachedTransform.TransformPoint(p1));
                RectUnion(ref rect, w.cachedTransform.TransformPoint(p2));
            }
        }
        rect.width = Mathf.Max(rect.width, 0.0f);
        rect.height = Mathf.Max(rect.height, 0.0f);
        // A mark is made only when the box is smaller than the whole 2048 area. With a zero-size
        // box, CreateMark still lays the dark cover but places it away from the screen.
        if (rect.width < 2048.0f || rect.height < 2048.0f)
        {
            mark = CreateMark(rect.center.x, rect.center.y, rect.width, rect.height);
        }

        UISprite comment = null;
        if (tutorialData.pParams[2] != string.Empty)
        {
            // The comment goes on the opposite half of the screen from the highlight, 200 units
            // beyond its edge. It is centred instead when there is no highlight or when the
            // highlight is taller than 800.
            if (rect.width <= 0.0f || rect.height <= 0.0f)
            {
                comment = CreateComment(0.0f, 0.0f, tutorialData.pParams[2], "NLfight");
            }
            else if (rect.center.y > 0.0f)
            {
                comment = CreateComment(0.0f, rect.yMin - 200.0f, tutorialData.pParams[2], "NLfight");
            }
            else if (rect.height > 800.0f)
            {
                comment = CreateComment(0.0f, 0.0f, tutorialData.pParams[2], "NLfight");
            }
            else
            {
                comment = CreateComment(0.0f, rect.yMax + 200.0f, tutorialData.pParams[2], "NLfight");
            }
        }
    }

    IEnumerator UpdateDataAssignClick(_TUTORIALDATA_ tutorialData)
    {
        SetCamera(false);

        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // Find Button
        TutorialMsg button = null;
        // Polls every frame, so pre-messages that open a window in a coroutine have time to add
        // the TutorialMsg this step looks for.
        while ((button = FindMsg(tutorialData.pParams[0])) == null)
        {
            yield return null;
        }

        // Wait Switching
        while (MainScreenControll.g_Lock || (MarkSwitching.g_Instance != null && MarkSwitching.g_Instance.m_Mark.enabled))
        {
            yield return null;
        }

        // Set Function
        m_HoverFunc = (bool isOver) =>
            {
                // Hover and press go straight to the button, so it shows its usual feedback even
                // though the blocker receives the event.
                button.gameObject.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
            };
        m_PressFunc = (bool isPressed) =>
            {
                button.gameObject.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
            };
        m_ClickFunc = () =>
            {
                // A configured post message takes the place of the button's own OnClick. Then only
                // FinishStep runs, and it dispatches the post message with the button as its
                // parameter.
                if (tutorialData.pPostMsg == string.Empty)
                {
                    button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                FinishStep(button);
            };

        // Set Block Mark
        UISprite mark = null;
        // The window's collider is moved to the button's world position and sized by the button's
        // lossy scale, so only input over the button reaches the handlers above. The mark adds 15
        // units of padding on each axis. If the button has no collider, the blocker stays
        // full-screen and no mark is made.
        Collider c = button.GetComponent<Collider>();
        if (c == null)
        {
        }
        else if (c is BoxCollider)
        {
            (collider as BoxCollider).center = button.transform.position + (c as BoxCollider).center;
            (collider as BoxCollider).size = Vector3.Scale(button.transform.lossyScale, (c as BoxCollider).size);
            mark = CreateMark((collider as BoxCollider).center.x, (collider as BoxCollider).center.y, (collider as BoxCollider).size.x + 15.0f, (collider as BoxCollider).size.y + 15.0f);
        }
        else if (c is SphereCollider)
        {
            (collider as BoxCollider).center = button.transform.position + (c as SphereCollider).center;
            (collider as BoxCollider).size = Vector3.Scale(button.transform.lossyScale, Vector3.one);
            // In this branch the blocker size is the button's lossy scale times one on each axis.
            mark = CreateMark((collider as BoxCollider).center.x, (collider as BoxCollider).center.y, (collider as BoxCollider).size.x + 15.0f, (collider as BoxCollider).size.y + 15.0f);
        }

        // Set Comment
        UISprite comment = null;
        if (tutorialData.pParams[2] != string.Empty)
        {
            // Picks one of two speaker animations at random for each comment.
            string prefix = TELRELIN.Utility.GetRandomInt(2) == 0 ? "NLsmile" : "NLnosmile";
            if (mark == null)
            {
                comment = CreateComment(0.0f, 0.0f, tutorialData.pParams[2], prefix);
            }
            else if (mark.transform.localPosition.y > 0.0f)
            {
                comment = CreateComment(0.0f, mark.transform.localPosition.y - mark.transform.localScale.y / 2.0f - 200.0f, tutorialData.pParams[2], prefix);
            }
            else if (mark.transform.localScale.y > 800.0f)
            {
                // A mark below the centre line and taller than 800 gets a centred comment with the
                // fixed NLfight animation instead of the random prefix.
                comment = CreateComment(0.0f, 0.0f, tutorialData.pParams[2], "NLfight");
            }
            else
            {
                comment = CreateComment(0.0f, mark.transform.localPosition.y + mark.transform.localScale.y / 2.0f + 200.0f, tutorialData.pParams[2], prefix);
            }
        }
    }

    /// <summary>
    /// Runs a drag step. The named widget receives hover, click, drag and press, an arrow can show
    /// the path to drag along, and releasing the press finishes the step.
    /// </summary>
    IEnumerator UpdateDataAssignDrag(_TUTORIALDATA_ tutorialData)
    {
        // Camera objects stay active but do not render.
        SetCamera(true, false);

        foreach (string msg in tutorialData.pPreMsg)
        {
            SendMessage(msg);
        }

        // Find Button
        TutorialMsg button = null;
        while ((button = FindMsg(tutorialData.pParams[0])) == null)
        {
            yield return null;
        }

        // Wait Switching
        while (MainScreenControll.g_Lock || Switching.g_Instance != null)
        {
            yield return null;
        }

        // Set Arrow
        UISprite arrow = null;
        // Start time of the arrow's cycle. Each press or release resets it, so the animation
        // restarts from the first point. Unlike the click steps, the wait above is on Switching
        // rather than MarkSwitching.
        float arrowTime = Time.realtimeSinceStartup;

        // Set Function
        bool canRelease = false;
        m_HoverFunc = (bool isOver) =>
            {
                button.gameObject.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
            };
        m_ClickFunc = () =>
        {
            button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        };
        m_DragFunc = (Vector2 delta) =>
            {
                button.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            };
        // The first release is ignored until a press has been seen, so a release that began before
        // this step cannot finish it. After that, a press hides the arrow and a release shows it
        // again and restarts its cycle.
        m_PressFunc = (bool isPressed) =>
            {
                if (!canRelease && !isPressed)
                {
                    return;
                }
                canRelease = true;
                if (arrow != null)
                {
                    arrow.gameObject.SetActive(!isPressed);
                }
                arrowTime = Time.realtimeSinceStartup;
                // When a post message is set, the release is not forwarded to the button. The post
                // message handler, such as _EliminateRune, is then responsible for sending OnPress
                // false itself.
                if (isPressed || tutorialData.pPostMsg == string.Empty)
                {
                    button.gameObject.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
                }
                if (!isPressed)
                {
                    FinishStep(button);
                }
            };

        // Set Block Mark
        button.GetProjectedCollider(collider as BoxCollider);
        // Before this, the button fills the window's box collider with its projected bounds, and
        // arrowPos[0] later reads that collider's centre. pParams[1] begins with the mark's centre
        // x and y and its width and height, which are passed to CreateMark as they are. Any later
        // entries are arrow waypoints.
        string[] subs = tutorialData.pParams[1].Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        UISprite mark = null;
        if (subs.Length >= 4) // (x, y, w, h)
        {
            mark = CreateMark(float.Parse(subs[0]), float.Parse(subs[1]), float.Parse(subs[2]), float.Parse(subs[3]));
        }

        // Set Comment
        if (tutorialData.pParams[2] != string.Empty)
        {
            string prefix = TELRELIN.Utility.GetRandomInt(2) == 0 ? "NLsmile" : "NLnosmile";
            // Uses the same placement as the click step, with no separate case for marks taller
            // than 800.
            if (mark == null)
            {
                CreateComment(0.0f, 0.0f, tutorialData.pParams[2], prefix);
            }
            else if (mark.transform.localPosition.y > 0.0f)
            {
                CreateComment(0.0f, mark.transform.localPosition.y - mark.transform.localScale.y / 2.0f - 200.0f, tutorialData.pParams[2], prefix);
            }
            else
            {
                CreateComment(0.0f, mark.transform.localPosition.y + mark.transform.localScale.y / 2.0f + 200.0f, tutorialData.pParams[2], prefix);
            }
        }

        // Link Path To Arrow Pos
        Vector3[] arrowPos = null;
        // At least one waypoint pair beyond the box is needed before an arrow is made. With fewer
        // than 6 entries, arrow stays null and the update loop below never runs.
        if (subs.Length >= 6)
        {
            arrow = GameObject.Instantiate(m_CachedArrow) as UISprite;
            arrow.transform.parent = transform;
            m_Garbages.Add(arrow.gameObject);
            // Entries from index 4 on are (x, y) waypoints after the first (x, y, w, h) box.
            // Element 0 is the projected collider centre. With 8 entries this gives (8 - 4) / 2 +
            // 1 = 3 points.
            arrowPos = new Vector3[(subs.Length - 4) / 2 + 1];
            arrowPos[0] = (collider as BoxCollider).center;
            for (int i = 1; i < arrowPos.Length; ++i)
            {
                arrowPos[i] = new Vector3(float.Parse(subs[i * 2 + 2]), float.Parse(subs[i * 2 + 3]), arrow.transform.localPosition.z);
            }
        }

        // Update Arrow
        while (arrow != null)
        {
            // The arrow cycles through arrowPos segment by segment, 0.5 s per segment. With 3
            // points there are 2 segments, so index runs 0, 1, 0, 1. The modulo keeps index + 1
            // inside the array.
            int index = (int)((Time.realtimeSinceStartup - arrowTime) / 0.5f) % (arrowPos.Length - 1);
            // In each 0.5 s segment the arrow holds at the start point for 0.1 s, then eases along
            // the remaining 0.4 s with a cubic curve. At t = 0.3 it has covered (0.2 / 0.4)^3 =
            // 12.5 % of the segment.
            float t = (Time.realtimeSinceStartup - arrowTime) % 0.5f;
            if (t < 0.1f)
            {
                arrow.transform.localPosition = arrowPos[index];
            }
            else
            {
                arrow.transform.localPosition = Vector3.Lerp(arrowPos[index], arrowPos[index + 1], Mathf.Pow((t - 0.1f) / 0.4f, 3));
            }
            yield return null;
        }
    }

    void RectUnion(ref Rect rect, Vector3 point)
    {
        // Grows rect to contain point padded by 7 units on every side.
        if (rect.xMax < point.x + 7.0f)
        {
            rect.xMax = point.x + 7.0f;
        }
        if (rect.xMin > point.x - 7.0f)
        {
            rect.xMin = point.x - 7.0f;
        }
        if (rect.yMax < point.y + 7.0f)
        {
            rect.yMax = point.y + 7.0f;
        }
        if (rect.yMin > point.y - 7.0f)
        {
            rect.yMin = point.y - 7.0f;
        }
    }

    #region CreateObjects
    /// <summary>
    /// Returns the highlight sprite, or null when the size is not positive. Callers treat null as
    /// having no highlight and centre the comment. For example, CreateMark(0, 0, 100, 40) makes a
    /// 100 by 40 highlight at the origin and a 110 by 50 cover behind it.
    /// </summary>
    UISprite CreateMark(float x, float y, float w, float h)
    {
        UISprite go = null;
        // A zero or negative size gives no highlight sprite. The black cover is still created, but
        // at (1600, 1600).
        if (w > 0.0f && h > 0.0f)
        {
            go = GameObject.Instantiate(m_CachedMark) as UISprite;
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(x, y, 0.0f);
            go.transform.localScale = new Vector3(w, h, 1.0f);
            m_Garbages.Add(go.gameObject);
        }
        else
        {
            x = 1600.0f;
            y = 1600.0f;
        }

        UISprite black = GameObject.Instantiate(m_CachedBlackMark) as UISprite;
        black.transform.parent = transform;
        black.transform.localPosition = new Vector3(x, y, 10.0f);
        // The cover is 10 units larger than the highlight on each axis. Its z of 10 puts it behind
        // the highlight.
        black.transform.localScale = new Vector3(w + 10.0f, h + 10.0f, 0.0f);
        m_Garbages.Add(black.gameObject);
        return go;
    }

    /// <summary>
    /// Builds one comment bubble from four templates: text, panel, speaker animation and shadow.
    /// All four are recorded in m_Garbages, and the panel is returned. When the label's scale times
    /// its relative size is 300 by 40, the panel is 480 by 100, the text sits at (x - 60, y - 10)
    /// and the speaker at (x + 150, y - 20).
    /// </summary>
    UISprite CreateComment(float x, float y, string p, string prefix)
    {
        UILabel textLabel = GameObject.Instantiate(m_CachedNormalText) as UILabel;
        textLabel.text = p;
        textLabel.transform.parent = transform;
        textLabel.pivot = UIWidget.Pivot.Center;
        // The position is set while the label is centre-pivoted, then switched to left pivot. The
        // text stays put, and it grows to the right from its left edge.
        textLabel.transform.localPosition = new Vector3(x - 60.0f, y - 10.0f, -10.0f);
        textLabel.pivot = UIWidget.Pivot.Left;
        m_Garbages.Add(textLabel.gameObject);

        UISprite panel = GameObject.Instantiate(m_CachedComment) as UISprite;
        panel.transform.parent = transform;
        // Depth order runs text at -10, speaker at -2, and panel and shadow at -1, so the text
        // draws over the speaker and the speaker over the panel.
        panel.transform.localPosition = new Vector3(x, y, -1.0f);
        // The panel is 180 units wider and 60 units taller than the text. The speaker sprite sits
        // 90 and 30 units in from its lower-right corner.
        panel.transform.localScale = new Vector3(textLabel.transform.localScale.x * textLabel.relativeSize.x + 180.0f, textLabel.transform.localScale.y * textLabel.relativeSize.y + 60.0f, 1.0f);
        m_Garbages.Add(panel.gameObject);

        UISpriteAnimation adventurer = GameObject.Instantiate(m_CachedAdventurer) as UISpriteAnimation;
        adventurer.transform.parent = transform;
        adventurer.transform.localPosition = new Vector3(x + panel.transform.localScale.x / 2.0f - 90.0f, y - panel.transform.localScale.y / 2.0f + 30.0f, -2.0f);
        adventurer.namePrefix = prefix;
        // The frame rate is divided by timeScale so the speaker animates at its normal speed while
        // the game runs faster or slower. The check skips a zero timeScale, which would divide by
        // zero.
        if (Time.timeScale > 0.0)
        {
            adventurer.framesPerSecond = (int)(m_CachedAdventurer.framesPerSecond / Time.timeScale);
        }
        m_Garbages.Add(adventurer.gameObject);

        UISprite shadow = GameObject.Instantiate(m_CachedShadow) as UISprite;
        shadow.transform.parent = transform;
        // One unit further back than the speaker, at the same z as the panel.
        shadow.transform.localPosition = adventurer.transform.localPosition + new Vector3(0.0f, 0.0f, 1.0f);
        m_Garbages.Add(shadow.gameObject);
        return panel;
    }
    #endregion

    #region Find
    /// <summary>
    /// Returns the first TutorialMsg under the main panel whose m_pName equals name, or null.
    /// GetComponentsInChildren without arguments skips inactive objects, so a hidden target counts
    /// as not found and the waiting loops keep polling.
    /// </summary>
    TutorialMsg FindMsg(string name)
    {
        TutorialMsg[] msgs = GData.m_MainPanel.GetComponentsInChildren<TutorialMsg>();
        foreach (TutorialMsg msg in msgs)
        {
            if (msg.m_pName == name)
            {
                return msg;
            }
        }
        return null;
    }
    #endregion

    #region Clear
    /// <summary>
    /// Restores the full-screen 2048 blocker centred on the window and drops every input handler.
    /// Every step starts from this state.
    /// </summary>
    void ResetCollider()
    {
        (collider as BoxCollider).center = Vector3.zero;
        (collider as BoxCollider).size = new Vector3(2048.0f, 2048.0f, 0.0f);
        collider.enabled = true;

        m_HoverFunc = null;
        m_PressFunc = null;
        m_ClickFunc = null;
        m_DragFunc = null;
    }

    /// <summary>
    /// active toggles the camera GameObjects and enable toggles the Camera components.
    /// SetCamera(true, false) keeps the cameras alive but stops them rendering.
    /// </summary>
    void SetCamera(bool active, bool enable)
    {
        GData.m_CameraBackground.gameObject.SetActive(active);
        GData.m_CameraMain.gameObject.SetActive(active);
        GData.m_CameraMap.gameObject.SetActive(active);
        GData.m_CameraBattle.gameObject.SetActive(active);
        GData.m_CameraForeground.gameObject.SetActive(active);
        SetCamera(enable);
    }
    /// <summary>
    /// Switches only the Camera components. The overload above also sets the camera GameObjects
    /// active or inactive.
    /// </summary>
    void SetCamera(bool enable)
    {
        GData.m_CameraBackground.enabled = enable;
        GData.m_CameraMain.enabled = enable;
        GData.m_CameraMap.enabled = enable;
        GData.m_CameraBattle.enabled = enable;
        GData.m_CameraForeground.enabled = enable;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so cleared objects can stay on screen for the
    /// rest of the current frame. The list itself is emptied at once.
    /// </summary>
    void ClearGarbages()
    {
        // Clear GameObjects
        foreach (UnityEngine.Object obj in m_Garbages)
        {
            UnityEngine.Object.Destroy(obj);
        }
        m_Garbages.Clear();
    }

    /// <summary>
    /// OnDestroy frees the material copies made in Awake and turns all game cameras back on, so the
    /// screen is usable after the tutorial ends.
    /// </summary>
    void OnDestroy()
    {
        // Clear Garbages
        ClearGarbages();
        UnityEngine.Object.Destroy(m_CachedMark.material);
        UnityEngine.Object.Destroy(m_CachedBlackMark.material);
        SetCamera(true, true);
        // Frees assets that nothing references any more now that the window's objects are gone.
        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region Check Function
    /// <summary>
    /// NGUI delivers OnHover, OnPress, OnClick and OnDrag to the object whose collider is under the
    /// pointer, so these run only while the blocker catches the input. Each one forwards to the
    /// current step's delegate when one is set.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (m_HoverFunc != null)
        {
            m_HoverFunc(isOver);
        }
    }
    void OnPress(bool isPressed)
    {
        if (m_PressFunc != null)
        {
            m_PressFunc(isPressed);
        }
    }
    void OnClick()
    {
        if (m_ClickFunc != null)
        {
            m_ClickFunc();
        }
    }
    void OnDrag(Vector2 delta)
    {
        if (m_DragFunc != null)
        {
            m_DragFunc(delta);
        }
    }
    #endregion

    #region Step
    private void FinishStep()
    {
        // A fresh object is passed so the post message handler always receives a non-null
        // parameter.
        FinishStep(new object());
    }
    private void FinishStep(object param)
    {
        // A non-empty post message hands control to a method of that name on this object instead
        // of advancing. That method must call NextStep itself, or the tutorial stays on this step.
        if (m_Tutorials[m_Index].pPostMsg != string.Empty)
        {
            SendMessage(m_Tutorials[m_Index].pPostMsg, param);
        }
        else
        {
            NextStep();
        }
    }
    void NextStep()
    {
        // Stops every coroutine of the step being left, including arrow loops and waits. This
        // keeps them from acting on the next step's state.
        StopAllCoroutines();
        // The name of the step being entered is saved per account. Start resumes from it, so a
        // restart reopens at the last named step. Unnamed steps are never saved and never
        // reported.
        if (++m_Index < m_Tutorials.Count)
        {
            if (m_Tutorials[m_Index].pName != string.Empty)
            {
                PlayerPrefs.SetString("Tutorial_" + GData.g_pAccount, m_Tutorials[m_Index].pName);

                //设置新手引导完成
                C2M_Tutorial pro = new C2M_Tutorial();
                pro.name = m_Tutorials[m_Index].pName;
                // NextStep does not wait for this packet. It goes straight on to UpdateData.
                GData.PostMessage(TELRELIN.Tasks.Base.TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, pro);
            }
            UpdateData();
        }
        else
        {
            // Past the last step the window destroys itself. OnDestroy then clears the step
            // objects and turns the cameras back on.
            Destroy(gameObject);
        }
    }
    void TutorialEnd()
    {
        // Destroy is deferred, so the lines below still run in this call.
        Destroy(gameObject);
        // Ends the tutorial and closes the current window, leaving no window loaded.
        Destroy(MainScreenControll.g_Instance.m_NowWnd.gameObject);
        MainScreenControll.g_Instance.LoadNextWnd(null);
    }
    #endregion

    #region Opermation
    /// <summary>
    /// Resets the shown player stats to a fresh level 1 state with no exp, money, tickets,
    /// reputation or points. Unlike the later LoadResources methods, it does not call UpdatePlayer.
    /// </summary>
    void LoadResources1()
    {
        GData.PlayerParams.SetLevel(1);
        GData.PlayerParams.SetExp(0);
        GData.PlayerParams.m_lMoney = 0;
        GData.PlayerParams.m_lTicket = 0;
        GData.PlayerParams.SetReputation(0);
        GData.PlayerParams.SetPoints(0);
        GData.PlayerParams.SetFreePoints(0);
    }
    /// <summary>
    /// Returns at once if the current window is already a VestigesWndControll, so repeating the
    /// step does not reopen it.
    /// </summary>
    IEnumerator OpenVestigesWnd()
    {
        VestigesWndControll w = MainScreenControll.g_Instance.m_NowWnd as VestigesWndControll;
        if (w != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        // This is the shared window switch used by the Open* steps. It locks input, clears the
        // stack and asks the current window to leave, then waits on the local copy of that window.
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        // The local reference compares equal to null once Unity has destroyed the window object,
        // which is how this loop notices that Leave has finished.
        while (NowWnd != null)
        {
            yield return null;
        }
        w = VestigesWndControll.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
    }
    /// <summary>
    /// Caches the point record fetched with GetData(101) and fetches it again when the cached one
    /// is no longer Valid. _GetTutorialPoint2 does the same with GetData(102).
    /// </summary>
    _POINTDATA_ _GetTutorialPoint()
    {
        if (m_TutorialPoint == null || !m_TutorialPoint.Valid)
        {
            m_TutorialPoint = _POINTDATA_.GetData(101);
        }
        return m_TutorialPoint;
    }
    _POINTDATA_ _GetTutorialPoint2()
    {
        if (m_TutorialPoint2 == null || !m_TutorialPoint2.Valid)
        {
            m_TutorialPoint2 = _POINTDATA_.GetData(102);
        }
        return m_TutorialPoint2;
    }
    /// <summary>
    /// Opens the map window as type MAP while the map group holds only the tutorial point and the
    /// player has no point records.
    /// </summary>
    IEnumerator OpenVestigesMap()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        // The global map group and point records are swapped for tutorial-only data just while the
        // window is built. They are restored at the end, so the player's real data is not altered.
        SortedList<uint, _POINTDATA_> points = _POINTDATA_.g_MapGroup;
        _POINTDATA_.g_MapGroup = new SortedList<uint, _POINTDATA_>();
        _POINTDATA_.g_MapGroup.Add(_GetTutorialPoint().id, _GetTutorialPoint());
        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();

        VestigesMapControll w = VestigesMapControll.Create();
        w.m_NowType = VestigesMapControll.Type.MAP;
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        MapSet map = MainScreenControll.g_Instance.m_NowWnd.GetComponentInChildren<MapSet>();
        if (map != null)
        {
            // The TutorialMsg added here, named VestigesMap, is the target a later click step
            // finds through FindMsg. If the window has no MapSet, no target is added, and a click
            // step naming it keeps polling.
            btn = map.gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "VestigesMap";
        }

        _POINTDATA_.g_MapGroup = points;
        GData.PlayerParams.m_PointRecords = records;
    }
    /// <summary>
    /// Works like OpenVestigesMap, but the window opens as type ACTIVE and its map is tagged
    /// ActiveMap.
    /// </summary>
    IEnumerator OpenVestigesActive()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, _POINTDATA_> points = _POINTDATA_.g_MapGroup;
        _POINTDATA_.g_MapGroup = new SortedList<uint, _POINTDATA_>();
        _POINTDATA_.g_MapGroup.Add(_GetTutorialPoint().id, _GetTutorialPoint());
        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();

        VestigesMapControll w = VestigesMapControll.Create();
        w.m_NowType = VestigesMapControll.Type.ACTIVE;
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        MapSet map = MainScreenControll.g_Instance.m_NowWnd.GetComponentInChildren<MapSet>();
        if (map != null)
        {
            btn = map.gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "ActiveMap";
        }

        _POINTDATA_.g_MapGroup = points;
        GData.PlayerParams.m_PointRecords = records;
    }
    /// <summary>
    /// Only the map group is swapped here. The chapter window is set to the tutorial point, and the
    /// first child of its ChapterSet is tagged VestigesChapter.
    /// </summary>
    IEnumerator OpenVestigesChapter()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, _POINTDATA_> points = _POINTDATA_.g_MapGroup;
        _POINTDATA_.g_MapGroup = new SortedList<uint, _POINTDATA_>();
        _POINTDATA_.g_MapGroup.Add(_GetTutorialPoint().id, _GetTutorialPoint());

        VestigesChapterControl w = VestigesChapterControl.Create();
        w.SetData(_GetTutorialPoint().id);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        ChapterSet set = MainScreenControll.g_Instance.m_NowWnd.GetComponentInChildren<ChapterSet>();
        if (set != null)
        {
            btn = set.transform.GetChild(0).gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "VestigesChapter";
        }

        _POINTDATA_.g_MapGroup = points;
    }
    /// <summary>
    /// Opens the point list for the tutorial point's chapter while point records and heroes are
    /// empty. The first child of the PointSet is tagged VestigesPoint.
    /// </summary>
    IEnumerator OpenVestigesPoint()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        VestigesPointControll w = VestigesPointControll.Create();
        w.SetData(_GetTutorialPoint().id, _GetTutorialPoint().ChapterName);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        PointSet set = MainScreenControll.g_Instance.m_NowWnd.GetComponentInChildren<PointSet>();
        if (set != null)
        {
            btn = set.transform.GetChild(0).gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "VestigesPoint";
        }

        GData.PlayerParams.m_PointRecords = records;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Builds a one-entry mate request shaped like a server reply: a name from the string table, no
    /// invite id, level 1, type 1, a last login one hour before server time, the tutorial mate
    /// leader as its hero and no friends. RequestMate and SetStanger store it, and the mate window
    /// is then opened with it in place.
    /// </summary>
    IEnumerator OpenMateSelect()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        M2C_RequestMate proc = new M2C_RequestMate();
        proc.pName = new string[] { _STRINGDATA_.GetData(163).pString };
        proc.pInviteID = new string[] { string.Empty };
        proc.cLevel = new byte[] { 1 };
        proc.cType = new byte[] { 1 };
        proc.lLoginTime = new long[] { GData.ServerTime.AddHours(-1.0).Ticks };
        proc.HeroData = new DB_HERO_DATA[] { _CreateTutorialHeros()[3] };
        proc.Friends = new M2C_DB_FRIEND_DATA[0];
        GData.PlayerParams.RequestMate(proc);
        GData.PlayerParams.SetStanger(proc);

        MateSelectControl window = MateSelectControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(window);

        TutorialMsg msg = null;
        MateSelect mate = window.GetComponentInChildren<MateSelect>();
        if (mate != null)
        {
            msg = mate.transform.GetChild(0).gameObject.AddComponent<TutorialMsg>();
        }
        if (msg != null)
        {
            msg.m_pName = "Mate";
        }
    }
    DB_HERO_DATA[] _CreateTutorialHeros()
    {
        if (m_TutorialHeros == null)
        {
            // The heroes are created once and reused, so their uniqID values stay the same across
            // steps. Element 3 is the mate leader, and 0 to 2 are the player's team.
            m_TutorialHeros = new DB_HERO_DATA[]{
                DB_HERO_DATA.CreateHero(2015, string.Empty),
                DB_HERO_DATA.CreateHero(3000, string.Empty),
                DB_HERO_DATA.CreateHero(3001, string.Empty),
                DB_HERO_DATA.CreateHero(2026, string.Empty)
            };
        }
        return m_TutorialHeros;
    }
    IEnumerator OpenTeamSelect()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        // The team and hero list are swapped for the scripted heroes, and the real ones are put
        // back after the window has loaded them.
        long[] team = GData.PlayerParams.m_Team;
        // A fresh array of 32 slots, of which only the first three are filled below.
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        // The first three cached heroes fill team slots 0 to 2 and the hero list. Element 3 goes
        // in only as the mate's leader.
        for (int i = 0; i < 3; ++i)
        {
            GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        M2C_DB_FRIEND_DATA mate = new M2C_DB_FRIEND_DATA();
        mate.Leader = tutorial_heros[3];
        TeamSelectControl window = TeamSelectControl.Create();
        window.SetData(_GetTutorialPoint().id, mate, false, null);
        MainScreenControll.g_Instance.LoadNextWnd(window);

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    private void _CreateTutorialBattle(int order)
    {
        // Returns early if a tutorial battle is already showing. Without this, re-entering a step
        // would stack a second scripted battle on top of the first.
        if (MainScreenControll.g_Instance.m_NowWnd is BattleWnd && (MainScreenControll.g_Instance.m_NowWnd as BattleWnd).m_BattleAI is TutorialBattle)
        {
            return;
        }
        // The battle request is filled like a server reply: the tutorial point, seed 0, no friend,
        // the four cached heroes, rates of 100 and five zero feeling values.
        M2C_CreateTutorialBattle proc = new M2C_CreateTutorialBattle();
        proc.point = _GetTutorialPoint().id;
        proc.seed = 0;
        proc.FriendID = string.Empty;
        proc.heros = _CreateTutorialHeros();
        proc.rate_exp = 100;
        proc.rate_money = 100;
        proc.rate_drop = 100;
        proc.feeling = new short[5];
        // The saved seed and battle order are overwritten only while M2C_CreateBattle runs. They
        // are put back afterwards, so the player's own stored values survive the scripted battle.
        int seed = PlayerPrefs.GetInt("BattleSeed", 0);
        PlayerPrefs.SetInt("BattleSeed", proc.seed);
        // Each tutorial battle stage replays only the first `order` entries of this list, by
        // passing `order` as the count to ArrayToString. For example, TutorialBattle4 passes 4, so
        // entries 0 to 3 are stored. CreateBattle passes 0, so an empty order is stored.
        short[] orders = new short[] { 64, -28668, 320, -28671, 64, -28669, 64, 161, 321, -24575, -13 };
        string battleOrder = PlayerPrefs.GetString("BattleOrder", string.Empty);
        PlayerPrefs.SetString("BattleOrder", ProtocolBase.ArrayToString(orders, 0, order));
        // BeforeDialog is zeroed while the battle is created and restored afterwards. The point
        // data itself is never left changed, but the scripted battle is built without that dialog.
        uint beforeDialog = _GetTutorialPoint().BeforeDialog;
        _GetTutorialPoint().BeforeDialog = 0u;
        // The main task handles this fake reply as it would a real one. Without that task no
        // battle is created, but the saved values below are still restored.
        MainTask task = GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask) as MainTask;
        if (task != null)
        {
            task.M2C_CreateBattle(proc);
        }
        MainScreenControll.g_Instance.StackClear();
        PlayerPrefs.SetInt("BattleSeed", seed);
        PlayerPrefs.SetString("BattleOrder", battleOrder);
        _GetTutorialPoint().BeforeDialog = beforeDialog;
    }
    /// <summary>
    /// Creates the battle at once when a battle window is already current. Otherwise it starts a
    /// transition and passes CreateBattle as its callback.
    /// </summary>
    void OpenTutorialBattle()
    {
        if (MainScreenControll.g_Instance.m_NowWnd is BattleWnd)
        {
            CreateBattle();
        }
        else
        {
            MarkSwitching.CreateSwitching(CreateBattle, false);
        }
    }
    /// <summary>
    /// First battle stage, with no replayed orders.
    /// </summary>
    void CreateBattle()
    {
        _CreateTutorialBattle(0);
        // Only the runes listed for each stage keep their colliders enabled, which restricts which
        // runes the player can use.
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 1);
        }
    }
    IEnumerator _WaitBattleEffect(ClickFunc func)
    {
        BattleWnd w = MainScreenControll.g_Instance.m_NowWnd as BattleWnd;
        // Waits twice, with one frame between, because a new effect can start on the frame right
        // after the previous one ends.
        while (w.HasEffect() || w.HasElementEffect() || SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || AdventurerControll.Casting || w.m_Winning)
        {
            yield return null;
        }
        yield return null;
        while (w.HasEffect() || w.HasElementEffect() || SkillOrderSet.g_Eliminating || SkillOrderSet.g_Changing || AdventurerControll.Casting || w.m_Winning)
        {
            yield return null;
        }

        if (func != null)
        {
            func();
        }
    }
    void _EliminateRune(object param, short order)
    {
        // The drag must end on a hero head whose current rune order matches the expected value.
        // Otherwise the link is reset and the step stays open for another try.
        int front = SkillOrderSet.RaycastHeroHead();
        if (front < 0)
        {
            SkillOrderSet.ResetLinkRune();
            return;
        }
        if (SkillOrderSet.GetCurrentRuneOrder(front, AdventurerControll.g_Target) != order)
        {
            SkillOrderSet.ResetLinkRune();
            return;
        }
        (param as TutorialMsg).gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        // Before this, the press on param, the TutorialMsg that FinishStep passed from the drag
        // step, is released, standing in for the release the drag step held back. Handlers and
        // step objects are then cleared, so input during the battle effects hits the blocker with
        // no handler.
        ResetCollider();
        ClearGarbages();
        // NextStep runs only after the effects have settled, so the next step does not start
        // mid-animation.
        StartCoroutine(_WaitBattleEffect(NextStep));
    }
    /// <summary>
    /// Post-message target that accepts the drag only when the hero's current rune order is 64.
    /// </summary>
    void EliminateRune64(object param)
    {
        _EliminateRune(param, 64);
    }
    /// <summary>
    /// Replays the first two stored orders, then leaves only runes 1 and 3 usable.
    /// </summary>
    void TutorialBattle2()
    {
        _CreateTutorialBattle(2);
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 1) || (i == 3);
        }
    }
    /// <summary>
    /// Same check as EliminateRune64, with an expected order of 320.
    /// </summary>
    void EliminateRune320(object param)
    {
        _EliminateRune(param, 320);
    }
    /// <summary>
    /// Replays four orders and leaves only rune 1 usable.
    /// </summary>
    void TutorialBattle4()
    {
        _CreateTutorialBattle(4);
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 1);
        }
    }
    /// <summary>
    /// Replays six orders and leaves only rune 1 usable.
    /// </summary>
    void TutorialBattle6()
    {
        _CreateTutorialBattle(6);
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 1);
        }
    }
    /// <summary>
    /// Replays seven orders and leaves runes 0 and 2 usable.
    /// </summary>
    void TutorialBattle7()
    {
        _CreateTutorialBattle(7);
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 0) || (i == 2);
        }
    }
    /// <summary>
    /// Same check as EliminateRune64, with an expected order of 160.
    /// </summary>
    void EliminateRune160(object param)
    {
        _EliminateRune(param, 160);
    }
    /// <summary>
    /// Replays eight orders and leaves runes 1 and 3 usable.
    /// </summary>
    void TutorialBattle8()
    {
        _CreateTutorialBattle(8);
        for (int i = 0; i < SkillOrderSet.g_Runes.Length; ++i)
        {
            SkillOrderSet.g_Runes[i].collider.enabled = (i == 1) || (i == 3);
        }
    }
    /// <summary>
    /// Replays nine orders without changing any rune collider.
    /// </summary>
    void TutorialBattle9()
    {
        _CreateTutorialBattle(9);
    }
    /// <summary>
    /// Replays ten orders without changing any rune collider.
    /// </summary>
    void TutorialBattle10()
    {
        _CreateTutorialBattle(10);
    }
    /// <summary>
    /// Replays all eleven orders. The screen stays locked until the battle effects finish, and then
    /// the lock is cleared.
    /// </summary>
    void TutorialBattle11()
    {
        _CreateTutorialBattle(11);
        MainScreenControll.g_Lock = true;
        StartCoroutine(_WaitBattleEffect(() =>
            {
                MainScreenControll.g_Lock = false;
            }));
    }
    /// <summary>
    /// Sets the stats shown after the first battle: level 1 with the tutorial point's exp and
    /// money. It then refreshes the player display.
    /// </summary>
    void LoadResources2()
    {
        GData.PlayerParams.SetLevel(1);
        GData.PlayerParams.SetExp(_GetTutorialPoint().Exp);
        GData.PlayerParams.m_lMoney = _GetTutorialPoint().Money;
        GData.PlayerParams.m_lTicket = 0;
        GData.PlayerParams.SetReputation(0);
        GData.PlayerParams.SetPoints(0);
        GData.PlayerParams.SetFreePoints(0);
        MainScreenControll.g_Instance.UpdatePlayer();
    }
    /// <summary>
    /// Applies a scripted battle result for the tutorial point. If no battle window is current, a
    /// battle with ten replayed orders is created first.
    /// </summary>
    void Calculation()
    {
        if (MainScreenControll.g_Instance.m_NowWnd as BattleWnd == null)
        {
            _CreateTutorialBattle(10);
        }
        M2C_BattleResult proc = new M2C_BattleResult();
        proc.point = _GetTutorialPoint().id;
        proc.money = _GetTutorialPoint().Money;
        proc.exp = _GetTutorialPoint().Exp;
        proc.HeroExp = _GetTutorialPoint().HeroExp;
        proc.resources = GData.PlayerParams.GetResources();
        proc.point_record = null;
        proc.UpdateHeros = _CreateTutorialHeros();
        proc.Friend = null;
        // Resized to 4 so the mate leader, element 3, is included in the updated heroes.
        Array.Resize(ref proc.UpdateHeros, 4);

        // The hero list holds only the four tutorial heroes while the result is applied. Then the
        // player's own list is put back.
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();
        foreach (DB_HERO_DATA hd in proc.UpdateHeros)
        {
            GData.PlayerParams.m_Heros.Add(hd.uniqID, hd);
        }

        MainTask task = GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask) as MainTask;
        if (task != null)
        {
            task.M2C_BattleResult(proc);
        }
        GData.PlayerParams.m_Heros = heros;
    }
    IEnumerator CalculationEnd()
    {
        SetCamera(true);
        // The window collider is turned off so input reaches the results window directly.
        collider.enabled = false;
        // AfterDialog is zeroed while the results window is open, so no dialogue starts from it,
        // and is restored once the window closes.
        uint dialog = _GetTutorialPoint().AfterDialog;
        _GetTutorialPoint().AfterDialog = 0u;
        while (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd is CalculationWnd)
        {
            yield return null;
        }
        _GetTutorialPoint().AfterDialog = dialog;
        NextStep();
    }

    /// <summary>
    /// Opens the point list while the only point record is the tutorial point with a count of 1.
    /// With a single entry, Values[0] is that record.
    /// </summary>
    IEnumerator OpenVestigesPoint2()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();
        GData.PlayerParams.m_PointRecords.Add(_GetTutorialPoint().id, new DB_POINT_RECORD());
        GData.PlayerParams.m_PointRecords.Values[0].point = _GetTutorialPoint().id;
        GData.PlayerParams.m_PointRecords.Values[0].count = 1;
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        VestigesPointControll w = VestigesPointControll.Create();
        w.SetData(_GetTutorialPoint().id, _GetTutorialPoint().ChapterName);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        GData.PlayerParams.m_PointRecords = records;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Switches to the hero window in the usual way, unless it is already current.
    /// </summary>
    IEnumerator OpenHeroWnd()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as HeroWndControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }
        HeroWndControl w = HeroWndControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
    }
    /// <summary>
    /// Opens party editing with only hero 0 in the team but heroes 0 to 2 in the list. The HeroSet
    /// showing hero 1 is tagged HeroSet.
    /// </summary>
    IEnumerator OpenPartyEdit()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as PartyEdit != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }
        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        // The i < 1 test fills only team slot 0, while the loop still adds all three heroes to the
        // list.
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 1)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        BaseWnd w = PartyEdit.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg msg = null;
        foreach (HeroSet set in w.GetComponentsInChildren<HeroSet>())
        {
            // Compares with the cached hero object, the same one that was put into m_Heros.
            if (set.m_HeroData == tutorial_heros[1])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "HeroSet";
            }
        }

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    IEnumerator OpenPartyEdit2()
    {
        // An existing PartyEdit is reused and just reloaded from the swapped data. Any other
        // window is replaced.
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as PartyEdit == null)
        {
            MainScreenControll.g_Lock = true;
            MainScreenControll.g_Instance.StackClear();
            BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
            MainScreenControll.g_Instance.m_NowWnd = null;
            if (NowWnd != null)
            {
                NowWnd.Leave(null);
            }
            while (NowWnd != null)
            {
                yield return null;
            }
        }

        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        // Team positions are set on the cached heroes themselves, so they stay set for later
        // steps.
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 2; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        PartyEdit w = MainScreenControll.g_Instance.m_NowWnd as PartyEdit;
        if (w == null)
        {
            w = PartyEdit.Create();
            MainScreenControll.g_Instance.LoadNextWnd(w);
        }
        else
        {
            w.LoadTeam();
            w.LoadHero();
        }

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Two heroes in the team and three in the list. The HeroSet for hero 0 is tagged.
    /// </summary>
    IEnumerator OpenHeroList()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as HeroListControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }
        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        BaseWnd w = HeroListControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg msg = null;
        foreach (HeroSet set in w.GetComponentsInChildren<HeroSet>())
        {
            if (set.m_HeroData == tutorial_heros[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "HeroSet";
            }
        }

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Same data as the hero list, opened in the sell window. The HeroSet for hero 0 is tagged.
    /// </summary>
    IEnumerator OpenHeroSell()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as HeroSellControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        BaseWnd w = HeroSellControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg msg = null;
        foreach (HeroSet set in w.GetComponentsInChildren<HeroSet>())
        {
            if (set.m_HeroData == tutorial_heros[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "HeroSet";
            }
        }

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    void OpenHeroDetail()
    {
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as HeroDetail != null)
        {
            (MainScreenControll.g_Instance.m_NowWnd as HeroDetail).SetData(tutorial_heros[0]);
        }
        else
        {
            if (MainScreenControll.g_Instance.m_NowWnd != null)
            {
                // The current window is destroyed directly rather than left through Leave, so
                // there is no wait here.
                Destroy(MainScreenControll.g_Instance.m_NowWnd.gameObject);
            }
            HeroDetail w = HeroDetail.Create();
            w.SetData(tutorial_heros[0]);
            MainScreenControll.g_Instance.LoadNextWnd(w);
        }
    }
    /// <summary>
    /// One tutorial item, made once and reused so its UniqID stays the same across steps.
    /// </summary>
    DB_ITEM_DATA[] _CreateTutorialItems()
    {
        if (m_TutorialItems == null)
        {
            m_TutorialItems = new DB_ITEM_DATA[]{ 
                DB_ITEM_DATA.CreateItem(10101, string.Empty) 
            };
        }
        return m_TutorialItems;
    }
    /// <summary>
    /// Opens equipping for hero 0 with type 1 while the item list holds only the tutorial item. The
    /// ItemSet showing it is tagged ItemSet, and team and heroes are left unchanged.
    /// </summary>
    IEnumerator OpenItemEquip()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemEquipControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemEquipControl w = ItemEquipControl.Create();
        w.SetHero(tutorial_heros[0]);
        w.SetType(1);
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Transfer window in which both the source slot and the result slot show the tutorial item.
    /// </summary>
    IEnumerator OpenItemTrans()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemTransControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemTransControl w = ItemTransControl.Create();
        w.m_Item.m_ItemData = tutorial_items[0];
        w.m_Next.m_ItemData = tutorial_items[0];
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Upgrade window with the tutorial item as the only item. Its ItemSet is tagged.
    /// </summary>
    IEnumerator OpenItemUpgrade()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemUpgradeControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemUpgradeControl w = ItemUpgradeControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Eat window with the tutorial item set as the eater. Its ItemSet is tagged.
    /// </summary>
    IEnumerator OpenItemEat()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemEatControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemEatControl w = ItemEatControl.Create();
        w.m_ItemEater.m_ItemData = tutorial_items[0];
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Combine window with the tutorial item as the only item. Its ItemSet is tagged.
    /// </summary>
    IEnumerator OpenItemCombine()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemCombineControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemCombineControl w = ItemCombineControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Sell window with the tutorial item as the only item. Its ItemSet is tagged.
    /// </summary>
    IEnumerator OpenItemSell()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as ItemSellControl != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();

        ItemSellControl w = ItemSellControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
        TutorialMsg msg = null;
        foreach (ItemSet set in w.GetComponentsInChildren<ItemSet>())
        {
            if (set.m_ItemData == tutorial_items[0])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "ItemSet";
            }
        }

        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Equips the tutorial item on cached hero 0 in slot 1. This change to the cached hero is kept,
    /// so later steps show the hero equipped. The item list is swapped only while the detail window
    /// is set up.
    /// </summary>
    IEnumerator OpenHeroDetail2()
    {
        DB_ITEM_DATA[] tutorial_items = _CreateTutorialItems();
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].equip1 = tutorial_items[0].UniqID;
        tutorial_heros[0].Equip1Attr = tutorial_items[0].Attr;
        SortedList<long, DB_ITEM_DATA> items = GData.PlayerParams.m_Items;
        GData.PlayerParams.m_Items = new SortedList<long, DB_ITEM_DATA>();
        GData.PlayerParams.m_Items.Add(tutorial_items[0].UniqID, tutorial_items[0]);

        if (MainScreenControll.g_Instance.m_NowWnd != null && MainScreenControll.g_Instance.m_NowWnd as HeroDetail != null)
        {
            (MainScreenControll.g_Instance.m_NowWnd as HeroDetail).SetData(tutorial_heros[0]);
            // The items are restored before this early return, as on the longer path below.
            GData.PlayerParams.m_Items = items;
            yield break;
        }
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }
        HeroDetail w = HeroDetail.Create();
        w.SetData(tutorial_heros[0]);
        MainScreenControll.g_Instance.LoadNextWnd(w);
        GData.PlayerParams.m_Items = items;
    }
    /// <summary>
    /// Reloads a current CombineEaterControl from the swapped data, or switches to a new one. The
    /// HeroSet for hero 1 is then tagged.
    /// </summary>
    IEnumerator OpenCombineEater()
    {
        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        CombineEaterControl w = MainScreenControll.g_Instance.m_NowWnd as CombineEaterControl;
        if (w != null)
        {
            w.Load();
        }
        else
        {
            MainScreenControll.g_Lock = true;
            MainScreenControll.g_Instance.StackClear();
            BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
            MainScreenControll.g_Instance.m_NowWnd = null;
            if (NowWnd != null)
            {
                NowWnd.Leave(null);
            }
            while (NowWnd != null)
            {
                yield return null;
            }

            w = CombineEaterControl.Create();
            MainScreenControll.g_Instance.LoadNextWnd(w);
        }

        TutorialMsg msg = null;
        foreach (HeroSet set in w.GetComponentsInChildren<HeroSet>())
        {
            if (set.m_HeroData == tutorial_heros[1])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "HeroSet";
            }
        }

        GData.PlayerParams.m_Heros = heros;
        GData.PlayerParams.m_Team = team;
    }
    /// <summary>
    /// Opens combining with hero 1 as the target and tags the HeroSet for hero 2, the material.
    /// </summary>
    IEnumerator OpenHeroCombine()
    {
        HeroCombineControl w = MainScreenControll.g_Instance.m_NowWnd as HeroCombineControl;
        if (w != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        w = HeroCombineControl.Create();
        w.SetData(tutorial_heros[1]);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg msg = null;
        foreach (HeroSet set in w.GetComponentsInChildren<HeroSet>())
        {
            if (set.m_HeroData == tutorial_heros[2])
            {
                msg = set.gameObject.AddComponent<TutorialMsg>();
                msg.m_pName = "HeroSet";
            }
        }

        GData.PlayerParams.m_Heros = heros;
        GData.PlayerParams.m_Team = team;
    }
    /// <summary>
    /// Builds a combine window if none is current, but loads it only at the end, after the target
    /// and material are set.
    /// </summary>
    void OpenHeroCombine2()
    {
        HeroCombineControl w = MainScreenControll.g_Instance.m_NowWnd as HeroCombineControl;
        if (w == null)
        {
            w = HeroCombineControl.Create();
        }

        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < GData.PlayerParams.m_Team.Length && i < 3; ++i)
        {
            if (i < 2)
            {
                GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            }
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        w.SetData(tutorial_heros[1]);
        // The material hero is pre-selected. The window is refreshed when it is already current;
        // otherwise it is loaded and the stack is cleared.
        w.m_SelectHeros.Add(tutorial_heros[2]);
        if (w == MainScreenControll.g_Instance.m_NowWnd)
        {
            w.Refresh();
        }
        else
        {
            MainScreenControll.g_Instance.LoadNextWnd(w);
            MainScreenControll.g_Instance.StackClear();
        }

        GData.PlayerParams.m_Heros = heros;
        GData.PlayerParams.m_Team = team;
    }
    /// <summary>
    /// Shows the combine tip for hero 1 with hero 2 as material. It is loaded directly, without the
    /// usual window switch.
    /// </summary>
    void OpenCombineTip()
    {
        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros();
        CombineTipControl w = CombineTipControl.Create();
        w.SetData(tutorial_heros[1], new DB_HERO_DATA[] { tutorial_heros[2] });
        MainScreenControll.g_Instance.LoadNextWnd(w);
    }
    DB_HERO_DATA[] _CreateTutorialHeros2()
    {
        if (m_TutorialHeros2 == null)
        {
            m_TutorialHeros2 = new DB_HERO_DATA[]{
                DB_HERO_DATA.CreateHero(2015, string.Empty),
                DB_HERO_DATA.CreateHero(3000, string.Empty),
                DB_HERO_DATA.CreateHero(2026, string.Empty)
            };
            // The second set is a copy of the first whose middle hero already has the exp and
            // level from combining with the third hero. This matches the result shown in the
            // Combine step.
            m_TutorialHeros2[1].exp = _CreateTutorialHeros()[1].GetCombineExp(m_TutorialHeros2[2].HeroData.Element);
            m_TutorialHeros2[1].level = _EXPDATA_.g_HeroExp.FindLevel(m_TutorialHeros2[1].exp, m_TutorialHeros2[1].HeroData.Rank);
        }
        return m_TutorialHeros2;
    }
    /// <summary>
    /// Closes a combine tip if one is showing and clears the step's handlers and objects. It then
    /// plays the combine from hero 1 of the first set to the combined hero 1 of the second set.
    /// </summary>
    IEnumerator Combine()
    {
        if (MainScreenControll.g_Instance.m_NowWnd as CombineTipControl != null)
        {
            Destroy(MainScreenControll.g_Instance.m_NowWnd.gameObject);
            MainScreenControll.g_Instance.LoadNextWnd(null);
        }
        ResetCollider();
        ClearGarbages();

        HeroCombineControl w = MainScreenControll.g_Instance.m_NowWnd as HeroCombineControl;
        if (w != null)
        {
            MainScreenControll.g_Lock = true;
            w.m_OldHero = _CreateTutorialHeros()[1];
            w.Combine(_CreateTutorialHeros2()[1]);
            m_ClickFunc = () =>
                {
                    if (w.m_Jump.enabled)
                    {
                        w.SendMessage("Jump");
                    }
                };
            // Combine sets g_Lock, and the loop waits until the combine screen clears it.
            // Meanwhile a click triggers Jump while that button is enabled.
            while (MainScreenControll.g_Lock)
            {
                yield return null;
            }
            // Cleared so that a later click does not send Jump after the combine has ended.
            m_ClickFunc = null;
        }

        // If no combine window is current, the step simply advances.
        NextStep();
    }
    void LoadResources3()
    {
        GData.PlayerParams.SetLevel(1);
        GData.PlayerParams.SetExp(_GetTutorialPoint().Exp);
        // The combine cost for level 1 is subtracted, so the money shown matches after the
        // scripted combine.
        GData.PlayerParams.m_lMoney = _GetTutorialPoint().Money - DB_HERO_DATA.GetNeedMoney(1, 1);
        GData.PlayerParams.m_lTicket = 0;
        GData.PlayerParams.SetReputation(0);
        GData.PlayerParams.SetPoints(0);
        GData.PlayerParams.SetFreePoints(0);
        MainScreenControll.g_Instance.UpdatePlayer();
    }

    /// <summary>
    /// Shows the combined hero from the second set as the combine target. Only heroes 0 and 1 of
    /// that set are placed in the team and the list.
    /// </summary>
    void OpenHeroCombine3()
    {
        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros2();
        tutorial_heros[0].SetTeamPos(0, 1);
        tutorial_heros[1].SetTeamPos(0, 2);
        for (int i = 0; i < 2; ++i)
        {
            GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        HeroCombineControl w = MainScreenControll.g_Instance.m_NowWnd as HeroCombineControl;
        if (w != null)
        {
            w.SetData(tutorial_heros[1]);
            w.Refresh();
        }
        else
        {
            w = HeroCombineControl.Create();
            w.SetData(tutorial_heros[1]);
            MainScreenControll.g_Instance.LoadNextWnd(w);
        }

        GData.PlayerParams.m_Heros = heros;
        GData.PlayerParams.m_Team = team;
    }

    /// <summary>
    /// Repeats the chapter step with the same temporary map group.
    /// </summary>
    IEnumerator OpenVestigesChapter2()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, _POINTDATA_> points = _POINTDATA_.g_MapGroup;
        _POINTDATA_.g_MapGroup = new SortedList<uint, _POINTDATA_>();
        _POINTDATA_.g_MapGroup.Add(_GetTutorialPoint().id, _GetTutorialPoint());

        VestigesChapterControl w = VestigesChapterControl.Create();
        w.SetData(_GetTutorialPoint().id);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        ChapterSet set = MainScreenControll.g_Instance.m_NowWnd.GetComponentInChildren<ChapterSet>();
        if (set != null)
        {
            btn = set.transform.GetChild(0).gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "VestigesChapter";
        }

        _POINTDATA_.g_MapGroup = points;
    }
    /// <summary>
    /// The point list gets one record for point 101 with count 1. The first PointSet's first child
    /// is tagged VestigesPoint.
    /// </summary>
    IEnumerator OpenVestigesPoint3()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();
        GData.PlayerParams.m_PointRecords.Add(101, new DB_POINT_RECORD());
        GData.PlayerParams.m_PointRecords.Values[0].point = 101;
        GData.PlayerParams.m_PointRecords.Values[0].count = 1;
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        VestigesPointControll w = VestigesPointControll.Create();
        w.SetData(_GetTutorialPoint().id, _GetTutorialPoint().ChapterName);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        TutorialMsg btn = null;
        PointSet[] sets = MainScreenControll.g_Instance.m_NowWnd.GetComponentsInChildren<PointSet>();
        if (sets.Length > 0)
        {
            btn = sets[0].transform.GetChild(0).gameObject.AddComponent<TutorialMsg>();
        }
        if (btn != null)
        {
            btn.m_pName = "VestigesPoint";
        }

        GData.PlayerParams.m_PointRecords = records;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Uses a team of heroes 0 and 1 from the second set, with that set's last hero as the mate
    /// leader, for the second tutorial point.
    /// </summary>
    IEnumerator OpenTeamSelect2()
    {
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        long[] team = GData.PlayerParams.m_Team;
        GData.PlayerParams.m_Team = new long[32];
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        DB_HERO_DATA[] tutorial_heros = _CreateTutorialHeros2();
        for (int i = 0; i < 2; ++i)
        {
            GData.PlayerParams.m_Team[i] = tutorial_heros[i].uniqID;
            GData.PlayerParams.m_Heros.Add(tutorial_heros[i].uniqID, tutorial_heros[i]);
        }

        M2C_DB_FRIEND_DATA mate = new M2C_DB_FRIEND_DATA();
        mate.Leader = tutorial_heros[tutorial_heros.Length - 1];
        TeamSelectControl window = TeamSelectControl.Create();
        window.SetData(_GetTutorialPoint2().id, mate, false, null);
        MainScreenControll.g_Instance.LoadNextWnd(window);

        GData.PlayerParams.m_Team = team;
        GData.PlayerParams.m_Heros = heros;
    }
    void OpenTutorialBattle2()
    {
        if (MainScreenControll.g_Instance.m_NowWnd as BattleWnd != null && (MainScreenControll.g_Instance.m_NowWnd as BattleWnd).m_BattleAI is TutorialBattle2)
        {
            return;
        }

        // When a transition is already running, the battle is created directly instead of starting
        // a second transition.
        if (MarkSwitching.g_Instance != null)
        {
            CreateBattle2();
        }
        else
        {
            MarkSwitching.CreateSwitching(CreateBattle2, false);
        }
    }
    void CreateBattle2()
    {
        ClearGarbages();
        SetCamera(true);
        // The tutorial's blocker is disabled and cameras resume, so the second battle is played
        // with normal input.
        collider.enabled = false;
        M2C_CreateTutorialBattle2 proc = new M2C_CreateTutorialBattle2();
        proc.point = _GetTutorialPoint2().id;
        proc.seed = 1;
        proc.FriendID = string.Empty;
        proc.heros = _CreateTutorialHeros2();
        proc.rate_exp = 100;
        proc.rate_money = 100;
        proc.rate_drop = 100;
        proc.feeling = new short[5];
        MainTask task = GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask) as MainTask;
        if (task != null)
        {
            task.M2C_CreateBattle(proc);
        }
        MainScreenControll.g_Instance.StackClear();
    }
    IEnumerator WaitBattle()
    {
        while (MarkSwitching.g_Instance != null)
        {
            yield return null;
        }
        BattleWnd w = MainScreenControll.g_Instance.m_NowWnd as BattleWnd;
        // Advances when the battle reports m_Winning2. If the current window is not a battle, it
        // advances at once.
        while (w != null && !w.m_Winning2)
        {
            yield return null;
        }
        NextStep();
    }
    /// <summary>
    /// Stats after both battles: exp and money from both points, less the level 1 combine cost,
    /// with points taken from price entry 2.
    /// </summary>
    void LoadResources4()
    {
        GData.PlayerParams.SetLevel(1);
        GData.PlayerParams.SetExp(_GetTutorialPoint().Exp + _GetTutorialPoint2().Exp);
        GData.PlayerParams.m_lMoney = _GetTutorialPoint().Money - DB_HERO_DATA.GetNeedMoney(1, 1) + _GetTutorialPoint2().Money;
        GData.PlayerParams.m_lTicket = 0;
        GData.PlayerParams.SetReputation(0);
        GData.PlayerParams.SetPoints(_GAMEDATA_<uint, _PRICEDATA_>.GetData(2).Point);
        GData.PlayerParams.SetFreePoints(0);
        MainScreenControll.g_Instance.UpdatePlayer();
    }
    /// <summary>
    /// Applies the second battle's result, running OpenTutorialBattle2 first if no battle window is
    /// current. Money comes from price entry 2's Point, the same value LoadResources4 sets as
    /// points. The hero list holds the second set while the result is applied.
    /// </summary>
    void Calculation2()
    {
        if (MainScreenControll.g_Instance.m_NowWnd as BattleWnd == null)
        {
            OpenTutorialBattle2();
        }
        M2C_BattleResult proc = new M2C_BattleResult();
        proc.point = _GetTutorialPoint2().id;
        proc.money = _GAMEDATA_<uint, _PRICEDATA_>.GetData(2).Point;
        proc.exp = _GetTutorialPoint2().Exp;
        proc.HeroExp = _GetTutorialPoint2().HeroExp;
        proc.resources = GData.PlayerParams.GetResources();
        proc.point_record = null;
        proc.UpdateHeros = _CreateTutorialHeros2();
        proc.Friend = null;

        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();
        foreach (DB_HERO_DATA hd in proc.UpdateHeros)
        {
            GData.PlayerParams.m_Heros.Add(hd.uniqID, hd);
        }

        MainTask task = GData.GetTask(TELRELIN.Tasks.Base.TaskType.MainTask) as MainTask;
        if (task != null)
        {
            task.M2C_BattleResult(proc);
        }
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Adds two records, for points 101 and 102, each with count 1. SortedList keeps its keys in
    /// order, so Values[0] is 101 and Values[1] is 102 when they are filled in.
    /// </summary>
    IEnumerator OpenVestigesPoint4()
    {
        VestigesPointControll w = MainScreenControll.g_Instance.m_NowWnd as VestigesPointControll;
        if (w != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }

        SortedList<uint, DB_POINT_RECORD> records = GData.PlayerParams.m_PointRecords;
        GData.PlayerParams.m_PointRecords = new SortedList<uint, DB_POINT_RECORD>();
        GData.PlayerParams.m_PointRecords.Add(101, new DB_POINT_RECORD());
        GData.PlayerParams.m_PointRecords.Values[0].point = 101;
        GData.PlayerParams.m_PointRecords.Values[0].count = 1;
        GData.PlayerParams.m_PointRecords.Add(102, new DB_POINT_RECORD());
        GData.PlayerParams.m_PointRecords.Values[1].point = 102;
        GData.PlayerParams.m_PointRecords.Values[1].count = 1;
        SortedList<long, DB_HERO_DATA> heros = GData.PlayerParams.m_Heros;
        GData.PlayerParams.m_Heros = new SortedList<long, DB_HERO_DATA>();

        w = VestigesPointControll.Create();
        w.SetData(_GetTutorialPoint().id, _GetTutorialPoint().ChapterName);
        MainScreenControll.g_Instance.LoadNextWnd(w);

        GData.PlayerParams.m_PointRecords = records;
        GData.PlayerParams.m_Heros = heros;
    }
    /// <summary>
    /// Switches to the draw window in the usual way, unless it is already current.
    /// </summary>
    IEnumerator OpenDrawWnd()
    {
        DrawWndControl w = MainScreenControll.g_Instance.m_NowWnd as DrawWndControl;
        if (w != null)
        {
            yield break;
        }

        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.StackClear();
        BaseWnd NowWnd = MainScreenControll.g_Instance.m_NowWnd;
        MainScreenControll.g_Instance.m_NowWnd = null;
        if (NowWnd != null)
        {
            NowWnd.Leave(null);
        }
        while (NowWnd != null)
        {
            yield return null;
        }
        w = DrawWndControl.Create();
        MainScreenControll.g_Instance.LoadNextWnd(w);
    }
    /// <summary>
    /// Asks the current window to leave with the draw page as the next window, or loads the page
    /// directly when no window is current. The page is set to type POINT.
    /// </summary>
    void OpenDrawPage()
    {
        DrawPageControl w = MainScreenControll.g_Instance.m_NowWnd as DrawPageControl;
        if (w != null)
        {
            return;
        }
        w = DrawPageControl.Create();
        w.m_Type = DrawPageControl.Type.POINT;
        if (MainScreenControll.g_Instance.m_NowWnd != null)
        {
            MainScreenControll.g_Instance.m_NowWnd.Leave(w);
        }
        else
        {
            MainScreenControll.g_Instance.LoadNextWnd(w);
        }
        MainScreenControll.g_Lock = true;
    }
    /// <summary>
    /// Proceeds only when no window is current, then shows the draw result in tutorial mode.
    /// </summary>
    void OpenDrawEnd()
    {
        if (MainScreenControll.g_Instance.m_NowWnd != null)
        {
            return;
        }
        DrawShowControl w = MainScreenControll.g_Instance.m_NowWnd as DrawShowControl;
        if (w != null)
        {
            return;
        }
        w = DrawShowControl.Create();
        w.m_Point = true;
        w.m_Tutorial = true;
        // Shows the hero added last to m_Heros, which is expected to be the one granted by the
        // draw.
        w.SetData(new long[]{ GData.PlayerParams.m_Heros.ElementAt(GData.PlayerParams.m_Heros.Count - 1).Key });
        MainScreenControll.g_Lock = true;
        MainScreenControll.g_Instance.LoadNextWnd(w);
    }
    /// <summary>
    /// Sends the tutorial draw request with the blocker off, then waits while the loading screen is
    /// up.
    /// </summary>
    IEnumerator TutorialDraw()
    {
        collider.enabled = false;
        NetworkTask.PostPacket(new C2M_TutorialDraw());
        while (NowLoading.g_Instance != null)
        {
            yield return null;
        }
        // An open prompt after the request means the draw did not go ahead. Input is restored and
        // the step stays open for another try.
        if (CommonAskWnd.AskCount > 0)
        {
            collider.enabled = true;
            yield break;
        }
        ResetCollider();
        ClearGarbages();
        SetCamera(true, true);

        collider.enabled = false;
        DrawShowControl w = MainScreenControll.g_Instance.m_NowWnd as DrawShowControl;
        // Polls every frame until the draw result window becomes current, then waits for it to
        // finish before advancing.
        while (!(w is DrawShowControl))
        {
            w = MainScreenControll.g_Instance.m_NowWnd as DrawShowControl;
            yield return null;
        }
        // The main camera is switched on again for the draw result.
        GData.m_CameraMain.enabled = true;
        while (!w.m_Finish)
        {
            yield return null;
        }
        NextStep();
    }
    /// <summary>
    /// Opens an input window whose texts come from string entries 348 and 349. Its black backdrop
    /// is moved under this window and recorded as step garbage, so it is removed when the step
    /// ends.
    /// </summary>
    IEnumerator InputInviteCode()
    {
        CommonInputWnd input = CommonInputWnd.CreateCommonInputWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(348).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(349).pString,
            InputInviteCodeOK, InputInviteCodeCancel);
        input.name = "InputInviteCode";
        input.m_BlackMark.transform.parent = transform;
        input.m_BlackMark.gameObject.layer = gameObject.layer;
        input.m_BlackMark.transform.localPosition = Vector3.zero;
        m_Garbages.Add(input.m_BlackMark.gameObject);
        // Only the tutorial flag, set by the M2C_FinishTutorial reply, advances this step. The OK and Cancel handlers always
        // return false, so the input window stays open until then.
        while ((GData.PlayerParams.m_uFlag & (uint)(TELRELIN._FlagDefine.FLAG_TUTORIAL)) == 0)
        {
            yield return null;
        }
        NextStep();
    }
    /// <summary>
    /// Does nothing, so sending it as a message has no effect.
    /// </summary>
    void Nothing()
    {
    }
    bool InputInviteCodeOK()
    {
        // Returns false when the named input window is not open.
        CommonInputWnd n = CommonAskWnd.Get("InputInviteCode") as CommonInputWnd;
        if (n == null)
        {
            return false;
        }
        // Text equal to the placeholder string counts as empty input and is rejected with a
        // prompt.
        if (n.m_ContentLabel.text == _GAMEDATA_<uint, _STRINGDATA_>.GetData(349).pString)
        {
            CommonAskWnd.CreateCommonAskWnd(" ", _GAMEDATA_<uint, _STRINGDATA_>.GetData(349).pString);
            return false;
        }
        NetworkTask.PostPacket(new C2M_FinishTutorial {
            pInvite = n.m_ContentLabel.text,
        });
        return false;
    }
    /// <summary>
    /// Asks a yes or no question. Yes finishes the tutorial with no invite code and closes the
    /// question. Returning false keeps the input window open.
    /// </summary>
    bool InputInviteCodeCancel()
    {
        CommonAskWnd.Func f = () =>
        {
            NetworkTask.PostPacket(new C2M_FinishTutorial {
                pInvite = string.Empty
            });
            return true;
        };
        CommonAskWnd.CreateCommonYesNoWnd(_GAMEDATA_<uint, _STRINGDATA_>.GetData(350).pString, f, null);
        return false;
    }
    /// <summary>
    /// Waits until the current battle's boost ends, then advances.
    /// </summary>
    IEnumerator OnBoost()
    {
        BattleWnd battle = MainScreenControll.g_Instance.m_NowWnd as BattleWnd;
        while (battle.m_IsBoost)
        {
            yield return null;
        }
        NextStep();
    }
    IEnumerator CheckMyCard()
    {
        // Waits one frame before checking the account. The step advances only when the check
        // fails; otherwise it stays for a later message.
        yield return null;
        if (!GData.g_pAccount.StartsWith("1758_") || !GData.g_bMyCard)
        {
            NextStep();
        }
    }
    /// <summary>
    /// Advances when government entry 2 is missing or does not show pic 2. Otherwise the step stays
    /// open.
    /// </summary>
    IEnumerator CheckVItem()
    {
        yield return null;
        M2C_DB_GOVERNMENT_DATA vc;
        if (!GData.PlayerParams.m_GovernmentList.TryGetValue(2, out vc) || vc.uPic != 2u)
        {
            NextStep();
        }
    }
    /// <summary>
    /// Advances for accounts whose name starts with either prefix. Other accounts stay on this
    /// step.
    /// </summary>
    IEnumerator CheckInherit()
    {
        yield return null;
        if (GData.g_pAccount.StartsWith("1758_") || GData.g_pAccount.StartsWith("fb_"))
        {
            NextStep();
        }
    }
    void CheckInviteCode()
    {
        M2C_DB_GOVERNMENT_DATA vc;
        // Without government entry 2 showing pic 2, the tutorial is finished with no invite code
        // and the step is skipped.
        if (!GData.PlayerParams.m_GovernmentList.TryGetValue(2, out vc) || vc.uPic != 2u)
        {
            NetworkTask.PostPacket(new C2M_FinishTutorial {
                pInvite = string.Empty,
            });
            NextStep();
        }
    }
    #endregion
}
