/*
 * Opens a library window from a prefab and moves from it to a preview or hero-book window. Create
 * and Resume both load the prefab and keep the object in m_Instance. Preview and HeroBook take
 * MainScreenControll.g_Lock, create the next window hidden and pass it to Leave, which hands it to
 * the main screen and destroys this one. Start shows a tutorial while bit 65536 of the player
 * flags is clear, then sets that bit.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Tasks.Base;

public class LibraryWndControll : BaseWnd
{
    static private string m_Path = "THSGUIEx/HeroWnd/LibraryWnd";

    protected override void Start()
    {
        bool tutorialDone = (GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0;
        // The bit is set in the local flags as well as sent to the server, so a later Start in
        // this session skips the tutorial without waiting for a reply.
        if (GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 65536u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(14);

            C2M_ModifyFlag info = new C2M_ModifyFlag();
            info.add = 65536u;
            GData.PostMessage(TaskType.NetworkTask, TELRELIN.NetworkTasks.NetworkTask.MessageHandle_SendPacketBackground, info);
            GData.PlayerParams.m_uFlag |= 65536u;
        }
    }

    static public LibraryWndControll Create()
    {
        GameObject gameObject = Instantiate(Resources.Load(m_Path)) as GameObject;
        LibraryWndControll pgaeAboutFate = gameObject.GetComponent<LibraryWndControll>();
        pgaeAboutFate.m_Instance = pgaeAboutFate.gameObject;

        return pgaeAboutFate;
    }

    public override BaseWnd Resume()
    {
        // Unity's == null is also true for a destroyed object, so the prefab is loaded again only
        // when the earlier instance is gone.
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }
        LibraryWndControll pgaeAboutFate = m_Instance.GetComponent<LibraryWndControll>();
        pgaeAboutFate.m_Instance = m_Instance;

        return pgaeAboutFate;
    }

    private void Preview()
    {
        // While the shared lock is held the call does nothing, so a second tap during a transition
        // does not create a second window.
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;

        PreviewWndControll pageOfPreview = PreviewWndControll.Create();
        pageOfPreview.gameObject.SetActive(false);

        Leave(pageOfPreview);
    }

    private void HeroBook()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;

        HeroBookControl pageOfHeroBook = HeroBookControl.Create();
        pageOfHeroBook.gameObject.SetActive(false);

        Leave(pageOfHeroBook);
    }

    public override void Leave(BaseWnd Next)
    {
        // With no next window, this one is handed to the main screen as m_DelWnd instead of being
        // destroyed here.
        if (Next == null)
        {
            StopAllCoroutines();
            m_MainScreenControll.m_DelWnd = this.gameObject;
            m_MainScreenControll.AddMarkEffect(Next);
            return;
        }

        m_MainScreenControll.LoadNextWnd(Next);

        Destroy(this.gameObject);
    }
}
