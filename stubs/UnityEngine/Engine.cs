// Stand-in for the Unity engine (4.x API): the frame loop and the engine services that the game
// calls (time, keys, levels, log, screen, resources, layers). Not Unity's code.
// Engine is the host's side: the start and the tests run frames and feed input through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        /// <summary>What OnGUI drew in the last frame: label and button texts, window titles, textures.</summary>
        public static List<string> Drawn = new List<string>();
        /// <summary>Sounds played, log lines, errors and the quit, in order; the host reads and clears it.</summary>
        public static List<string> Events = new List<string>();
        /// <summary>A mouse click at a screen point in this frame, for GUI buttons.</summary>
        public static Vector2? Click;
        public static string LevelToLoad;
        public static bool QuitRequested;

        public static void SetKeys(IEnumerable<string> keys)
        {
            HashSet<string> now = new HashSet<string>(keys);
            Input.down = new HashSet<string>(now.Except(Input.held));
            Input.held = now;
        }

        /// <summary>
        /// Destroys every object of the level.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            Drawn.Clear();
            behaviours.Clear();
            coroutines.Clear();
        }

        /// <summary>
        /// One frame: Start for new behaviours, then FixedUpdate, the rigidbodies' motion, Update,
        /// coroutines and OnGUI, for behaviours of active objects.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> fresh;
            while ((fresh = behaviours.Where(b => !b.hadStart && b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.hadStart = true;
                    Call(b, "Start", null);
                }
            }
            CallAll("FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            CallAll("Update");
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToList())
            {
                if (c.Key.gameObject.activeInHierarchy && !c.Value.MoveNext())
                {
                    coroutines.Remove(c);
                }
            }
            Drawn.Clear();
            CallAll("OnGUI");
        }

        private static void CallAll(string methodName)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Call(b, methodName, null);
                }
            }
        }

        internal static MethodInfo Method(object target, string methodName)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
        }

        /// <summary>
        /// Calls the named method if the behaviour has one; as in the engine, an exception is logged
        /// and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour target, string methodName, object value)
        {
            MethodInfo method = Method(target, methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Events.Add("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>();

        public static bool GetKey(string name)
        {
            return held.Contains(name);
        }

        public static bool GetKeyDown(string name)
        {
            return down.Contains(name);
        }
    }

    public static class Application
    {
        public static string loadedLevelName = "";

        /// <summary>
        /// The host builds the named level after this frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.LevelToLoad = name;
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Events.Add("log: " + message);
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    /// <summary>
    /// The game's art is not here: every load gives a blank placeholder of the asked kind.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type type)
        {
            if (type != typeof(GameObject))
            {
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = path;
                return asset;
            }
            GameObject prefab = new GameObject(path);
            prefab.AddComponent<Renderer>();
            Engine.objects.Remove(prefab);
            return prefab;
        }
    }

    public static class LayerMask
    {
        private static List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string name)
        {
            if (!layers.Contains(name))
            {
                layers.Add(name);
            }
            return layers.IndexOf(name);
        }
    }

    public static class Shader
    {
        /// <summary>
        /// Nothing is rendered here, so a global shader colour has no reader.
        /// </summary>
        public static void SetGlobalColor(string name, Color color)
        {
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum TextAnchor
    {
        MiddleCenter
    }
}
