// The console host: it does Unity's part. It builds the scene that holds GameMainObject, runs frames
// through the Unity stand-in and passes typed lines to the game as touches:
//   click NAME        touch the active object of that name (or the clickable one showing that text);
//                     NAME#N is the Nth of several such (the screen lists them so: Hero(Clone)#2),
//                     here and in type and drag
//   type NAME TEXT    type TEXT into the UIInput on (or under) that object and submit it
//   drag NAME TARGET  drag the active object NAME onto the active object TARGET
//   wait N            run N frames
//   quit
// After each input it runs frames until the game settles (a ticking countdown aside), then prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public static class Program
{
    const int QuietFrames = 20, FrameCap = 1800;
    static readonly Regex Countdown = new Regex(@"\d+(:\d\d)+");   // a ticking time (4:59, 00:04:59)
    static UIPanel mainPanel;
    static readonly HashSet<GameObject> sceneRoots = new HashSet<GameObject>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double nextFrame;

    public static int Main(string[] args)
    {
        string repo = FindRepo();
        Application.persistentDataPath = Path.Combine(repo, "host", "run");
        Directory.CreateDirectory(Application.persistentDataPath);
        Resources.RootPath = Path.Combine(repo, "Resources");
        BuildScene();
        Settle();
        Console.Write(ScreenText());
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            int n;
            if (words[0] == "quit") break;
            else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out n)) Run(n);
            else if ((words[0] == "click" && words.Length >= 2) || ((words[0] == "type" || words[0] == "drag") && words.Length == 3))
            {
                if (words[0] == "click") words = new[] { "click", string.Join(" ", words.Skip(1)) };   // a caption may hold spaces
                GameObject target = FindActive(words[1]), drop = words[0] == "drag" ? FindActive(words[2]) : null;
                if (target == null || (words[0] == "drag" && drop == null)) { Console.WriteLine("no active object named " + (target == null ? words[1] : words[2])); continue; }
                if (words[0] == "click") UICamera.Touch(target); else if (words[0] == "drag") UICamera.Drag(target, drop); else UICamera.Type(target, words[2]);
                Settle();
            }
            else { Console.WriteLine("commands: click NAME | type NAME TEXT | drag NAME TARGET | wait N | quit"); continue; }
            Console.Write(ScreenText());
        }
        return 0;
    }

    static string FindRepo()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "Resources", "setting")) && File.Exists(Path.Combine(dir, "TELRELIN.csproj"))) return dir;
        throw new DirectoryNotFoundException("no Resources/setting folder above " + Directory.GetCurrentDirectory());
    }

    // The scene: GameMainObject with DataLoadManager beside it, the cameras and the main UIPanel
    // that its inspector fields point at, and the inspector values this build uses.
    public static GameMainObject BuildScene()
    {
        var uiRoot = new GameObject("UI Root");
        GameObject game = new GameObject("GameMainObject");
        game.SetActive(false);
        GameMainObject main = game.AddComponent<GameMainObject>();
        game.AddComponent<DataLoadManager>();
        main.m_CameraClear = Cam(uiRoot, "CameraClear");
        main.m_CameraShadow = Cam(uiRoot, "CameraShadow");
        main.m_CameraBackground = UICam(uiRoot, "CameraBackground");
        main.m_CameraMain = UICam(uiRoot, "CameraMain");
        main.m_CameraMap = UICam(uiRoot, "CameraMap");
        main.m_CameraShadow.gameObject.AddComponent<CameraControll>();   // the battle orbits these two around the map
        main.m_CameraMap.gameObject.AddComponent<CameraControll>();
        main.m_CameraBattle = UICam(uiRoot, "CameraBattle");
        main.m_CameraForeground = UICam(uiRoot, "CameraForeground");
        main.m_CameraTalk = UICam(uiRoot, "CameraTalk");
        main.m_CameraPopup = UICam(uiRoot, "CameraPopup");
        var panel = new GameObject("MainPanel");
        panel.transform.parent = uiRoot.transform;   // beside the cameras: the night talk turns CameraMain off and stays shown
        main.m_MainPanel = mainPanel = panel.AddComponent<UIPanel>();
        main.g_ServerType = GData.SERVERTYPE.LOCAL;
        main.g_SettingType = GData.SettingType.LOCAL_TW;
        main.m_bNormalLogin = true;
        main.m_bNormalPurchase = true;   // the store build: the shop offers points from the app store (Native)
        main.m_bNight = true;   // the night build: the hubs offer the night talk (nothing in the game sets it)
        main.m_bTutorial = true;   // the build with the guided tutorial: each screen's first visit shows its part
        main.m_bLoginSign = true;   // the daily login calendar: the first screen of a day stamps it (nothing in the game sets it)
        sceneRoots.Add(uiRoot);
        sceneRoots.Add(game);
        game.SetActive(true);
        return main;
    }

    static Camera Cam(GameObject root, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = root.transform;
        return go.AddComponent<Camera>();
    }

    static UICamera UICam(GameObject root, string name) { return Cam(root, name).gameObject.AddComponent<UICamera>(); }

    // Frames run at the game's pace (1/30 s each), so network replies and timeouts keep real time.
    static void Run(int n)
    {
        for (int i = 0; i < n && !Application.isQuitting; i++)
        {
            EngineLoop.Step();
            // A frame is due 1/30 s after the last; time spent waiting for input or on a slow frame is not made up.
            long now = clock.ElapsedMilliseconds;
            nextFrame = Math.Max(nextFrame + 1000 / 30.0, now);
            if (nextFrame > now) Thread.Sleep((int)(nextFrame - now));
        }
    }

    // Runs frames until nothing waits on the network, no one-shot tween plays and the screen has
    // stayed the same, but for its countdowns, for a short while (or the frame cap is reached).
    public static void Settle()
    {
        string last = null;
        for (int i = 0, quiet = 0; i < FrameCap && quiet < QuietFrames && !Application.isQuitting; i++)
        {
            Run(1);
            string now = Countdown.Replace(ScreenText(), "0:00");
            quiet = now == last && !Busy() ? quiet + 1 : 0;
            last = now;
        }
    }

    public static bool Busy()
    {
        if (NowLoading.g_Instance != null || MarkSwitching.g_Instance != null) return true;
        return UnityEngine.Object.FindObjectsOfType<UITweener>().Any(t => t.enabled && t.style == UITweener.Style.Once);
    }

    // Windows are the UI objects on the main panel (and any other UI root the game made), active in hierarchy.
    static IEnumerable<GameObject> Windows()
    {
        var list = new List<GameObject>();
        if (mainPanel != null)
            foreach (Transform child in mainPanel.transform)
                if (child.gameObject.activeInHierarchy) list.Add(child.gameObject);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null && !sceneRoots.Contains(t.gameObject) && t.GetComponentInChildren<UIWidget>() != null) list.Add(t.gameObject);
        return list;
    }

    static IEnumerable<GameObject> Subtree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf)
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
    }

    public static string ScreenText()
    {
        var sb = new StringBuilder();
        // Same-named ones are numbered as FindActive counts them; those showing no text are listed once, as NAME#1..N.
        var named = Searched().Where(Clickable).GroupBy(g => g.name).Where(s => s.Count() > 1)
            .SelectMany(s => s.Select((g, i) => new { g, nth = Caption(g) != null ? "#" + (i + 1) : "#1.." + s.Count() })).ToDictionary(x => x.g, x => x.nth);
        sb.AppendLine("---- screen ----");
        foreach (GameObject window in Windows())
        {
            sb.AppendLine("[" + window.name + "]");
            var clickable = new List<string>();
            foreach (GameObject go in Subtree(window))
            {
                foreach (UILabel label in go.GetComponents<UILabel>())
                    if (label.enabled && label.alpha > 0f && !string.IsNullOrEmpty(label.text))
                        sb.AppendLine("  " + go.name + ": " + label.text.Replace("\n", " / "));
                string nth;
                if (Clickable(go)) clickable.Add(go.name + (named.TryGetValue(go, out nth) ? nth : "") + (Caption(go) != null ? " \"" + Caption(go) + "\"" : ""));
            }
            if (clickable.Count > 0) sb.AppendLine("  click: " + string.Join(", ", clickable.Distinct()));
        }
        return sb.ToString();
    }

    static bool Clickable(GameObject go)
    {
        if (!UICamera.Reaches(go)) return false;   // a button greyed out by its disabled collider
        if (go.GetComponent<Collider>() != null || go.GetComponent<UIEventListener>() != null) return true;
        return go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.StartsWith("UIButton") ||
            c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    // The text a clickable object shows (its first visible label), if any.
    static string Caption(GameObject go)
    {
        UILabel label = go.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.enabled && l.alpha > 0f && !string.IsNullOrEmpty(l.text));
        return label != null ? label.text : null;
    }

    static List<GameObject> Searched() { return Windows().Reverse().SelectMany(Subtree).ToList(); }

    // The active object of that name (a clickable one first, the newest window first), else the
    // clickable object showing that text. "NAME#N" takes the Nth of them instead of the first.
    public static GameObject FindActive(string name)
    {
        var all = Searched();
        int hash = name.LastIndexOf('#'), n;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash); else n = 1;
        var found = all.Where(g => g.name == name).ToList();
        var shown = all.Where(g => Clickable(g) && Caption(g) == name).ToList();   // by the text it shows
        var clickable = found.Where(Clickable).ToList();
        return (clickable.Count > 0 ? clickable : found.Count > 0 ? found : shown).Skip(n - 1).FirstOrDefault();
    }
}
