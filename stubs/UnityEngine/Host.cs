// Stand-in for the Unity engine's player loop and scene loading. Its public members are for the
// host that plays the engine's part (the example and the tests); the game's scripts never call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static Action buildScene;
        static int loading;
        internal static bool loadPending, overUI;

        /// <summary>Registers the scene's builder and loads the scene.</summary>
        public static void Start(Action sceneBuilder)
        {
            buildScene = sceneBuilder;
            LoadScene();
        }

        /// <summary>Makes an object an asset: never found, updated, started or unloaded.</summary>
        public static GameObject Asset(GameObject gameObject)
        {
            gameObject.asset = true;
            return gameObject;
        }

        /// <summary>Runs one frame with these touches, over a UI element or not.</summary>
        public static void Frame(Touch[] touches = null, bool overUI = false)
        {
            Input.touches = touches ?? new Touch[0];
            Host.overUI = overUI;
            var running = coroutines.ToList();
            var behaviours = ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            // Only Start and Update are sent; FixedUpdate and LateUpdate, which Unity's player
            // loop also calls, never run here.
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
            {
                Send(b, "Update");
            }
            // Each routine moves one step per frame whatever it yields, so WaitForSeconds or any
            // other wait lasts one frame here, unlike in Unity; a routine whose owner was
            // destroyed is dropped without a step.
            foreach (var c in running.Where(c => !c.owner || !c.routine.MoveNext()))
            {
                coroutines.Remove(c);
            }
            foreach (Object o in destroying.ToList())
            {
                Kill(o);
            }
            destroying.Clear();
            if (loadPending)
            {
                LoadScene();
            }
        }

        public static void LoadPrefs(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] pair = line.Split('=');
                PlayerPrefs.values[pair[0]] = int.Parse(pair[1]);
            }
        }

        public static void SavePrefs(string path) => File.WriteAllLines(path, PlayerPrefs.values.Select(p => p.Key + "=" + p.Value));

        /// <summary>A fresh launch of the app: no objects, prefs, ad or Play Games state.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            destroying.Clear();
            coroutines.Clear();
            loadPending = false;
            PlayerPrefs.values.Clear();
            RewardBasedVideoAd.instance = new RewardBasedVideoAd();
            PlayGamesPlatform.instance = null;
            Social.Active = null;
            Random.source = new System.Random();
        }

        static void LoadScene()
        {
            loadPending = false;
            objects.Where(g => !Root(g).persistent && !Root(g).asset).ToList().ForEach(Kill);
            int first = objects.Count;
            loading++;
            buildScene();
            loading--;
            objects.Skip(first).Where(g => g.transform.parent is null).ToList().ForEach(Wake);
        }

        static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);

        static bool InScene(GameObject g) => !g.destroyed && !Root(g).asset;

        internal static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => InScene(g) && g.activeInHierarchy);

        internal static IEnumerable<Component> ActiveComponents() => ActiveObjects().SelectMany(g => g.components);

        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                g.transform.children.ToList().ForEach(c => Kill(c.gameObject));
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            o.destroyed = true;
        }

        /// <summary>Awake and OnEnable for the behaviours of an object in the scene, once it is active.</summary>
        internal static void Wake(GameObject g)
        {
            g.components.OfType<MonoBehaviour>().ToList().ForEach(Wake);
            g.transform.children.ToList().ForEach(c => Wake(c.gameObject));
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (loading > 0 || !InScene(b.gameObject) || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, Members)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine));
            }
        }

        /// <summary>
        /// Copies an object with its children and components; fields the engine serializes (public or
        /// [SerializeField]) are copied, references into the copied hierarchy pointing at the copy.
        /// </summary>
        internal static T Clone<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject copy = Copy(GameObjectOf(original), map);
            foreach (var pair in map)
            {
                for (Type t = pair.Key.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object inCopy) ? inCopy : value);
                    }
                }
            }
            loading--;
            copy.name += "(Clone)";
            Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }
    }
}
