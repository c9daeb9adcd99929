// The start: does the host's part of Unity for the game and reads typed commands, one a line.
using System;
using System.IO;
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

    /// <summary>Makes the first scene's object with GameMgr, then runs the commands until quit or the input ends.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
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
            // The manager with its editor camera, grid, background and test-run holder, the camera for the
            // level pictures, and the workshop panel.
            GameObject go = new GameObject("CustomEditorLevelManager");
            go.SetActive(false);
            CustomEditorLevelManager manager = go.AddComponent<CustomEditorLevelManager>();
            GameObject cam = new GameObject("EditorCamera");
            cam.tag = "MainCamera";
            manager.wordCame = cam.AddComponent<Camera>();
            manager.wordCame.orthographic = true;
            manager.followCamera = cam.AddComponent<FollowCamera>();
            manager.gridRend = new GameObject("Grid").AddComponent<SpriteRenderer>();
            manager.gridRend.transform.SetParent(new GameObject("GridRoot").transform);
            manager.backGround = new GameObject("BackGround").AddComponent<BackGroundCtrl>();
            manager.betaRun = go.AddComponent<BetaRunManager>();
            new GameObject("CustomEditorLevelCamera").AddComponent<CustomEditorLevelCamera>();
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
            case "wait": EngineLoop.Seconds(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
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
                bool flag;
                if (w.Length > 3) Find(w[1]).SendMessage(w[2], bool.TryParse(w[3], out flag) ? (object)flag : w[3]); else Find(w[1]).SendMessage(w[2]);
                EngineLoop.Frame();
                break;
            case "key":
                // Keys named together are held in the same frame (key LeftControl A).
                for (int i = 1; i < w.Length; i++) EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[i]));
                EngineLoop.Frame();
                break;
            case "input":
                UIInput field = Find(w[1]).GetComponent<UIInput>();
                field.value = w.Length > 3 ? w[2] + " " + w[3] : w[2];
                field.Submit();
                EngineLoop.Frame();
                break;
            case "tree": Tree(w.Length > 1 ? Find(w[1]).transform : null, output); break;
            default: output.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            throw new ArgumentException("no active object " + path);
        }
        return go;
    }

    static void Tree(Transform top, TextWriter output)
    {
        if (top != null)
        {
            Print(top, 0, output);
            return;
        }
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                Print(t, 0, output);
            }
        }
    }

    static void Print(Transform t, int depth, TextWriter output)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        UILabel label = t.GetComponent<UILabel>();
        output.WriteLine(new string(' ', depth * 2) + t.name + (label != null ? " \"" + label.text + "\"" : ""));
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, output);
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
