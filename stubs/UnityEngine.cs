// Stand-in for Unity's engine (UnityEngine): objects, the frame loop with coroutines, PlayerPrefs and WWW; what a player would see is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal static List<GameObject> scene = new List<GameObject>();

        public static void Destroy(Object obj)
        {
            // Removes at once and only a GameObject, any other Object failing the cast, where
            // Unity also destroys components and waits for the frame's end.
            scene.Remove((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        // A copy of a prefab object: the placeholder prefabs carry no components of their own.
        public static GameObject Instantiate(GameObject original)
        {
            return new GameObject(original.name + "(Clone)");
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Inactive objects are found too, unlike Unity, which leaves them out.
            return scene.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Debug.Log(name + (value ? " shown" : " hidden"));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component
    {
        static List<(MonoBehaviour owner, IEnumerator body, Func<bool> ready)> routines = new List<(MonoBehaviour, IEnumerator, Func<bool>)>();
        static float time;
        bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Run(this, routine);
        }

        // Runs a routine up to its next yield; the stand-ins pass no owner for their own.
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                // Any yield other than WaitForSeconds or WWW, a nested coroutine too, waits just
                // one frame here, where Unity waits for a nested coroutine to finish.
                float until = time + (body.Current is WaitForSeconds wait ? wait.seconds : 0f);
                WWW www = body.Current as WWW;
                routines.Add((owner, body, () => www != null ? www.isDone : time >= until));
            }
        }

        // Unity's player loop, for the host: one frame of deltaTime seconds.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            // Inactive objects still get Start and Update here; Unity skips them.
            MonoBehaviour[] live = scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in live)
            {
                behaviour.Call("Update");
            }
            routines.RemoveAll(r => r.owner != null && !scene.Contains(r.owner.gameObject));
            foreach (var routine in routines.Where(r => r.ready()).ToArray())
            {
                routines.Remove(routine);
                Run(routine.owner, routine.body);
            }
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;
        public Vector3 localPosition;
        public Quaternion rotation;

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Vector3 angles = rotation.eulerAngles;
            rotation = Quaternion.Euler(angles.x + xAngle, angles.y + yAngle, angles.z + zAngle);
        }
    }

    public record struct Vector3(float x, float y, float z);

    // Kept as Euler angles: turns add up angle by angle.
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(new Vector3(x, y, z));
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first Camera found, with no tag check, where Unity takes the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType(typeof(Camera)).FirstOrDefault() as Camera;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WWW : IDisposable
    {
        static HttpClient client = new HttpClient();
        Task request;
        public string error;
        public bool isDone => request.IsCompleted;

        public WWW(string url)
        {
            request = client.GetStringAsync(url).ContinueWith(task => error = task.Exception?.GetBaseException().Message);
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    // Kept as key=value lines in PlayerPrefs.txt in the working folder, or in the file that PLAYERPREFS_FILE names.
    public static class PlayerPrefs
    {
        static object gate = new object();
        static Dictionary<string, string> values;
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Values => values ??= File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        static string Get(string key)
        {
            lock (gate)
            {
                return Values.GetValueOrDefault(key);
            }
        }

        static void Set(string key, string value)
        {
            lock (gate)
            {
                Values[key] = value;
                // Every set rewrites the whole file at once, where Unity writes on Save or quit;
                // one table serves all types, so GetInt parses a number saved by SetString, which
                // Unity would answer with the default.
                File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Get(key), out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string active;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        // Makes sceneName the active scene; what DontDestroyOnLoad did not keep is unloaded.
        public static void LoadScene(string sceneName)
        {
            active = sceneName;
            // This happens within the call, where Unity finishes LoadScene in the next frame.
            Object.scene.RemoveAll(g => !g.kept);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Debug.Log(gameObject.name + ": " + value);
            }
        }
    }
}
