// Stand-in for the Unity engine's small types and services that the project calls: Vector3, Time,
// Input, Mathf, Debug, the inspector attributes, Caching, Application (set by the host), PlayerPrefs
// (kept in a file under persistentDataPath) and the components AudioSource, Renderer and Collider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public override string ToString() {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public static class Time {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Space }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) {
            return EngineHost.keysDown.Contains(key);
        }
    }

    public static class Mathf {
        public static float Clamp01(float value) {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    // The player's log; Console's writers are thread-safe, and the download threads log too.
    public static class Debug {
        public static void Log(object message) {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.Error.WriteLine("ERROR " + message);
        }
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }

    public class HideInInspector : Attribute { }

    public static class Caching {
        public static bool ready { get { return true; } }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // Set by the host.
    public static class Application {
        public static string persistentDataPath;
        public static string dataPath;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    // One "key=value" line a key, in persistentDataPath/PlayerPrefs.txt, so a second start sees them.
    public static class PlayerPrefs {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Read() {
            if (!File.Exists(FilePath)) {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static bool HasKey(string key) {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key) {
            string value;
            return Read().TryGetValue(key, out value) ? value : "";
        }

        public static int GetInt(string key) {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : 0;
        }

        public static void SetString(string key, string value) {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetInt(string key, int value) {
            SetString(key, value.ToString());
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        // No sound here: the log says what would be heard.
        public void Play() {
            Debug.Log(gameObject.name + " plays " + (clip ? clip.name : "nothing"));
        }
    }

    public class Renderer : Behaviour { }

    public class Collider : Behaviour { }
}
