// The start: does the host's part of Unity for the game and reads typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : FindRoot();
        Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(root, "example", "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        Run(Console.In, Console.Out);
        return 0;
    }

    // The object that NGUI took the press on (the one hovered when the button went down), and whether it is dragged.
    static GameObject s_pressed;
    static bool s_dragged;

    /// <summary>Makes the first scene's object with GameMgr, then runs the commands until quit, the game's
    /// Application.Quit or the input ends.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        s_pressed = UICamera.hoveredObject = null;
        SceneManager.sceneLoaded += (scene, mode) => AddSceneObjects(scene.name);
        new GameObject("GameMgr").AddComponent<GameMgr>();
        EngineLoop.Frame();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Command(words, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            if (Application.quitRequested)
            {
                output.WriteLine("the game quit (Application.Quit)");
                return;
            }
        }
        // The app closes: scripts get OnApplicationQuit.
        Application.Quit();
    }

    /// <summary>What each scene itself would hold.</summary>
    public static void AddSceneObjects(string scene)
    {
        if (scene == "Level")
        {
            new GameObject("LevelLifeTime").AddComponent<LevelLifeTime>();
        }
        else if (scene == "rlevel")
        {
            // The manager with its editor camera (which also centres on the map and takes the level pictures),
            // grid, background and test-run holder, and the workshop panel.
            GameObject go = new GameObject("CustomEditorLevelManager");
            go.SetActive(false);
            CustomEditorLevelManager manager = go.AddComponent<CustomEditorLevelManager>();
            GameObject cam = new GameObject("EditorCamera");
            cam.tag = "MainCamera";
            manager.wordCame = cam.AddComponent<Camera>();
            manager.wordCame.orthographic = true;
            manager.followCamera = cam.AddComponent<FollowCamera>();
            cam.AddComponent<CustomEditorLevelCamera>();
            manager.gridRend = new GameObject("Grid").AddComponent<SpriteRenderer>();
            manager.gridRend.transform.SetParent(new GameObject("GridRoot").transform);
            manager.backGround = new GameObject("BackGround").AddComponent<BackGroundCtrl>();
            manager.betaRun = go.AddComponent<BetaRunManager>();
            go.SetActive(true);
            EditorLevelPanel.OpenEditorLevelPanel(panel => CustomEditorLevelManager.instance.StartEL(panel));
        }
        else if (scene == "0")
        {
            // Build index 0, the first scene (GameMgr.ResetGame loads it): the start again.
            new GameObject("GameMgr").AddComponent<GameMgr>();
        }
    }

    static void Command(string[] w, TextWriter output)
    {
        switch (w[0])
        {
            case "frames": EngineLoop.Frames(int.Parse(w[1])); break;
            case "wait":
                // Frames at the pace of real time, so that work on other threads (ZipTool's unzip) gets its time.
                Stopwatch clock = Stopwatch.StartNew();
                int frames = (int)Math.Round(Number(w[1]) / Time.unscaledDeltaTime);
                for (int i = 1; i <= frames; i++)
                {
                    EngineLoop.Frame();
                    Thread.Sleep(Math.Max(0, (int)(i * Time.unscaledDeltaTime * 1000) - (int)clock.ElapsedMilliseconds));
                }
                break;
            case "click":
                if (UICamera.ignoreAllEvents)
                {
                    output.WriteLine("input is blocked (UICamera.ignoreAllEvents)");
                    break;
                }
                Find(w[1]).SendMessage("OnClick");
                EngineLoop.Frame();
                break;
            case "send":
                bool asBool;
                if (w.Length > 3) Find(w[1]).SendMessage(w[2], bool.TryParse(w[3], out asBool) ? (object)asBool : w[3]); else Find(w[1]).SendMessage(w[2]);
                EngineLoop.Frame();
                break;
            case "key":
                // Keys named together are held in the same frame (key LeftControl A).
                for (int i = 1; i < w.Length; i++) EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[i]));
                EngineLoop.Frame();
                break;
            case "input":
                UIInput field = Find(w[1]).GetComponent<UIInput>();
                field.value = w.Length > 3 ? w[2] + " " + w[3] : w.Length > 2 ? w[2] : string.Empty;
                field.Submit();
                EngineLoop.Frame();
                break;
            case "pointer":
                // Over a world point as the main camera shows it, or over an object as its camera shows it.
                float x = 0f, y = 0f;
                bool world = w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                GameObject hovered = world ? null : Find(Rest(w));
                Vector3 screen = world ? Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)) : ScreenPoint(hovered);
                // NGUI hovers a UI object under the pointer, none over the world.
                if (hovered != null && Seeing(hovered).GetComponent<UICamera>() == null) hovered = null;
                if (s_pressed != null && !s_dragged)
                {
                    // NGUI: a pointer that moves while pressed drags the pressed object.
                    s_dragged = true;
                    s_pressed.SendMessage("OnDragStart");
                }
                Vector2 delta = screen - Input.mousePosition;
                EngineLoop.SetPointer(screen);
                UICamera.hoveredObject = hovered;
                if (s_dragged) s_pressed.SendMessage("OnDrag", delta);
                EngineLoop.Frame();
                break;
            case "press":
                s_pressed = UICamera.hoveredObject;
                s_dragged = false;
                EngineLoop.HoldKey(KeyCode.Mouse0, true);
                EngineLoop.Frame();
                break;
            case "release":
                if (s_dragged) s_pressed.SendMessage("OnDragEnd");
                s_pressed = null;
                s_dragged = false;
                EngineLoop.HoldKey(KeyCode.Mouse0, false);
                EngineLoop.Frame();
                break;
            case "where":
                GameObject target = Find(Rest(w));
                output.WriteLine(Rest(w) + " world " + target.transform.position + " screen " + ScreenPoint(target));
                break;
            case "pause":
                // The app goes to the background and comes back.
                EngineLoop.ApplicationPause(true);
                EngineLoop.ApplicationPause(false);
                EngineLoop.Frame();
                break;
            case "tree": Tree(w.Length > 1 ? Find(Rest(w)).transform : null, output); break;
            default: output.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // The words after the command, as one path (names may hold spaces).
    static string Rest(string[] w)
    {
        return string.Join(" ", w, 1, w.Length - 1);
    }

    static GameObject Find(string path)
    {
        GameObject go = path.Contains("#") ? FindNth(path) : GameObject.Find(path);
        if (go == null)
        {
            throw new ArgumentException("no active object " + path);
        }
        return go;
    }

    /// <summary>The active object at the path from a root; a name ending in #N is the Nth active child of that name (as tree shows it).</summary>
    static GameObject FindNth(string path)
    {
        Transform at = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            int hash = part.LastIndexOf('#');
            int n = hash < 0 ? 1 : int.Parse(part.Substring(hash + 1));
            string name = hash < 0 ? part : part.Substring(0, hash);
            Transform next = null;
            foreach (Transform t in Children(at))
            {
                if (t.name == name && t.gameObject.activeSelf && --n == 0)
                {
                    next = t;
                    break;
                }
            }
            if (next == null)
            {
                return null;
            }
            at = next;
        }
        return at.gameObject;
    }

    static List<Transform> Children(Transform parent)
    {
        List<Transform> list = new List<Transform>();
        if (parent == null)
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null)
                {
                    list.Add(t);
                }
            }
        }
        else
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                list.Add(parent.GetChild(i));
            }
        }
        return list;
    }

    /// <summary>The camera that shows the object: a UI camera above it, else the main camera.</summary>
    static Camera Seeing(GameObject go)
    {
        Camera cam = go.transform.GetComponentInParent<Camera>();
        return cam != null ? cam : Camera.main;
    }

    static Vector3 ScreenPoint(GameObject go)
    {
        return Seeing(go).WorldToScreenPoint(go.transform.position);
    }

    static void Tree(Transform top, TextWriter output)
    {
        if (top != null)
        {
            Print(top, "", 0, output);
            return;
        }
        PrintChildren(null, 0, output);
    }

    static void Print(Transform t, string nth, int depth, TextWriter output)
    {
        UILabel label = t.GetComponent<UILabel>();
        output.WriteLine(new string(' ', depth * 2) + t.name + nth + (label != null ? " \"" + label.text + "\"" : ""));
        PrintChildren(t, depth + 1, output);
    }

    // The active children; the second and later of a name get #N, as Find takes them.
    static void PrintChildren(Transform parent, int depth, TextWriter output)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (Transform t in Children(parent))
        {
            if (t.gameObject.activeSelf)
            {
                int n;
                seen.TryGetValue(t.name, out n);
                seen[t.name] = ++n;
                Print(t, n > 1 ? "#" + n : "", depth, output);
            }
        }
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        return dir ?? Directory.GetCurrentDirectory();
    }
}
