// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members that the project and its start call. The lifecycle
// and the coroutines are run by EngineHost.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) {
            return obj != null && !obj.destroyed;
        }

        // Destroys at once (the engine waits for the end of the frame).
        public static void Destroy(Object obj) {
            GameObject gameObject = (GameObject)obj;
            if (gameObject.activeInHierarchy) {
                EngineHost.Disable(gameObject);
            }
            gameObject.transform.parent = null;
            EngineHost.roots.Remove(gameObject);
            foreach (Transform t in gameObject.transform.GetComponentsInChildren<Transform>(true)) {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
            }
        }

        // A copy of the object, its components and its children, named Name(Clone), under parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            GameObject copy = Copy((GameObject)(Object)original, parent);
            copy.name = original.name + "(Clone)";
            return (T)(Object)copy;
        }

        private static GameObject Copy(GameObject original, Transform parent) {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            foreach (Component c in original.components.Where(c => !(c is Transform))) {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name) : this(name, true) { }

        // A prefab lies outside the scene.
        internal GameObject(string name, bool inScene) {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) {
                EngineHost.roots.Add(this);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value) {
            if (!value && activeInHierarchy) {
                EngineHost.Disable(this);
            }
            active = value;
        }

        // Finds an active object by name.
        public static GameObject Find(string name) {
            return EngineHost.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) {
                return;
            }
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) {
                Collect(child, includeInactive, found);
            }
        }
    }

    public class Behaviour : Component {
        private bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled && !value && this is MonoBehaviour && gameObject.activeInHierarchy) {
                    EngineHost.Call((MonoBehaviour)this, "OnDisable");
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() {
            EngineHost.StopCoroutines(this);
        }

        public static void print(object message) {
            Debug.Log(message);
        }
    }

    public class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal bool done;
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                else {
                    EngineHost.roots.Remove(gameObject);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add(this);
                }
                else {
                    EngineHost.roots.Add(gameObject);
                }
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) {
            return children[index];
        }

        // Finds a child by name or by a path such as "A/B", inactive ones too.
        public Transform Find(string path) {
            Transform found = this;
            foreach (string part in path.Split('/')) {
                found = found.children.FirstOrDefault(c => c.gameObject.name == part);
                if (found == null) {
                    return null;
                }
            }
            return found;
        }
    }
}
