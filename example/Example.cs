// The start: does the engine's part for the app. It builds in code the scene that the app's scene
// would hold, runs frames and turns typed commands, one a line, into what a person, the camera or
// the phone would do, until "quit" or the end of input.
// Usage: dotnet run --project example -- DATA_DIR [mobile]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Example {
    public static readonly string[] imageTargets = { "Chunjie", "Yuanxiao", "Qingming" };

    private static readonly Type[] festivals = {
        typeof(Chunfen), typeof(Chunjie), typeof(CommonScript), typeof(Dahan), typeof(Fengmian), typeof(Jingzhe), typeof(Lichun),
        typeof(Qingming), typeof(ShowSnow), typeof(SmokeFx), typeof(Xiaocaishen), typeof(Xiaohan), typeof(Yuanxiao), typeof(Yushui)
    };

    public static void Main(string[] args) {
        Build(args[0], args.Length > 1 && args[1] == "mobile");
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        string command;
        while (!lines.IsCompleted) {
            if (lines.TryTake(out command, 16) && !Execute(command)) {
                break;
            }
            EngineHost.Frame();
        }
        EngineHost.Quit();
    }

    // The scene: Canvas with its panels, progress bar and download button; the AR camera; the game
    // controller; the image targets (the last has no prefab in the bundles; a Reflash lies two levels
    // below the second); each festival component with its AudioSource, clips and child objects.
    public static void Build(string dataDir, bool mobile) {
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Application.dataPath = AppContext.BaseDirectory;
        Application.internetReachability = mobile ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;

        Transform canvas = Add("Canvas", null).transform;
        Add("Text", Add("HintPanel", canvas, false).transform).AddComponent<Text>();
        Add("Text (1)", Add("WifiHintPanel", canvas, false).transform).AddComponent<Text>();
        Add("CoomingSoonPanel", canvas, false);
        Add("ScanPanel", canvas);
        GameObject bar = Add("ProgressBar", canvas, false);
        ProgressBar progressBar = bar.AddComponent<ProgressBar>();
        progressBar.bar = Add("Bar", bar.transform).AddComponent<Image>();
        progressBar.text = Add("Text", bar.transform).AddComponent<Text>();
        GameObject button = Add("DownloadButton", canvas);
        Add("Text", button.transform).AddComponent<Text>().text = "下载";

        Add("ARCamera", null).AddComponent<Autofocus>();

        Transform[] targets = imageTargets.Select(name => {
            GameObject target = Add(name, null);
            target.AddComponent<TrackableBehaviour>();
            target.AddComponent<DalletiaTrackableEventHandler>();
            target.AddComponent<ForImageTarget>();
            target.AddComponent<Renderer>();
            target.AddComponent<Collider>();
            return target.transform;
        }).ToArray();
        Add("Reflash", Add("Content", targets[1]).transform).AddComponent<Reflash>();

        GameObject game = Add("GameController", null);
        GameController controller = game.AddComponent<GameController>();
        controller.progressBar = bar;
        controller.imageTargetTrans = targets;
        game.AddComponent<Version>();
        AssetBundleDownloader downloader = game.AddComponent<AssetBundleDownloader>();
        downloader.progressBar = progressBar;
        downloader.downloadButton = button.AddComponent<Button>();

        Transform parent = Add("Festivals", null).transform;
        Add("Changjing", parent);
        foreach (Type type in festivals) {
            GameObject go = Add(type.Name, parent);
            AudioSource audio = go.AddComponent<AudioSource>();
            object script = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
            foreach (FieldInfo field in type.GetFields()) {
                object value = FieldValue(field, go, audio);
                if (value != null) {
                    field.SetValue(script, value);
                }
            }
        }
    }

    private static object FieldValue(FieldInfo field, GameObject go, AudioSource audio) {
        Type type = field.FieldType;
        if (type == typeof(AudioSource)) {
            return audio;
        }
        if (type == typeof(AudioClip)) {
            return new AudioClip { name = go.name + "." + field.Name };
        }
        if (type == typeof(AudioClip[])) {
            return Enumerable.Range(0, 7).Select(i => new AudioClip { name = go.name + "." + field.Name + i }).ToArray();
        }
        if (type == typeof(GameObject)) {
            return Add(field.Name, go.transform, false);
        }
        if (type == typeof(GameObject[])) {
            return Enumerable.Range(0, 3).Select(i => Add(field.Name + i, go.transform, false)).ToArray();
        }
        if (type == typeof(Transform)) {
            Transform t = Add(field.Name, go.transform).transform;
            t.position = new Vector3(0, 1, 2);
            return t;
        }
        if (type == typeof(Renderer)) {
            return Add(field.Name, go.transform).AddComponent<Renderer>();
        }
        if (type == typeof(List<Renderer>)) {
            return Enumerable.Range(0, 2).Select(i => Add(field.Name + i, go.transform).AddComponent<Renderer>()).ToList();
        }
        return null;
    }

    private static GameObject Add(string name, Transform parent, bool active = true) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    // Finds an object by its path from a root, inactive ones too.
    public static GameObject Find(string path) {
        string[] parts = path.Split('/', 2);
        GameObject root = EngineHost.roots.First(r => r.name == parts[0]);
        return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
    }

    // Runs one command; false for quit.
    public static bool Execute(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (words.FirstOrDefault()) {
                case null:
                    break;
                case "found":
                    Find(words[1]).GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
                    break;
                case "lost":
                    Find(words[1]).GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
                    break;
                case "tap":
                    string[] call = words[2].Split('.');
                    Component component = Components(Find(words[1])).First(c => c.GetType().Name == call[0]);
                    component.GetType().GetMethod(call[1]).Invoke(component, words.Length > 3 ? new object[] { int.Parse(words[3]) } : null);
                    break;
                case "key":
                    EngineHost.PressKey(KeyCode.Space);
                    break;
                case "pause":
                    EngineHost.Pause(true);
                    break;
                case "resume":
                    EngineHost.Pause(false);
                    break;
                case "wait":
                    Stopwatch clock = Stopwatch.StartNew();
                    while (clock.Elapsed.TotalSeconds < double.Parse(words[1])) {
                        EngineHost.Frame();
                        Thread.Sleep(16);
                    }
                    break;
                case "tree":
                    Console.WriteLine("time scale " + Time.timeScale + ", camera " + CameraDevice.Instance.focusMode);
                    foreach (GameObject go in words.Length > 1 ? new List<GameObject> { Find(words[1]) } : EngineHost.roots) {
                        Print(go, "");
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) {
            Console.WriteLine(line + ": " + (e.InnerException ?? e).Message);
        }
        return true;
    }

    private static IEnumerable<Component> Components(GameObject go) {
        return go.transform.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
    }

    // What a person would see of an object, then its children.
    private static void Print(GameObject go, string indent) {
        List<string> seen = new List<string> { indent + go.name + (go.activeSelf ? "" : " (inactive)") };
        foreach (Component c in Components(go)) {
            switch (c) {
                case Text text:
                    seen.Add("\"" + text.text + "\"");
                    break;
                case Button b:
                    seen.Add(b.interactable ? "button" : "button (not interactable)");
                    break;
                case Image image:
                    seen.Add("fill " + image.fillAmount.ToString("0.00"));
                    break;
                case Renderer r:
                    seen.Add("renderer " + (r.enabled ? "on" : "off"));
                    break;
                case Collider col:
                    seen.Add("collider " + (col.enabled ? "on" : "off"));
                    break;
                case AudioSource audio:
                    seen.Add("audio " + (audio.clip ? audio.clip.name : "none"));
                    break;
                case Transform t:
                    if (!t.localScale.Equals(Vector3.one)) {
                        seen.Add("scale " + t.localScale);
                    }
                    break;
            }
        }
        Console.WriteLine(string.Join("  ", seen));
        for (int i = 0; i < go.transform.childCount; i++) {
            Print(go.transform.GetChild(i).gameObject, indent + "  ");
        }
    }
}
