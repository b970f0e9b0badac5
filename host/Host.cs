// The start: does Unity's part for the game's scripts. It builds the scene, runs the frames at about 30 a second
// and takes each line of standard input as a button press: Component Method [argument].
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    // The scene that Unity would load, its objects wired as in the editor.
    public static void Build(string sceneName)
    {
        // LoadScene comes first because it drops every object not kept by DontDestroyOnLoad, so a
        // second Build starts from the kept objects alone instead of adding a second copy of
        // everything.
        SceneManager.LoadScene(sceneName);
        // AddComponent calls Awake at once, before the fields below are filled in; Start runs only
        // in the first RunFrame, after all wiring is done.
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("Ads").AddComponent<GoogleMobileAdsDemoScript>();
        new GameObject("Play Games").AddComponent<PlayGamesHandler>();
        Purchaser purchaser = new GameObject("Shop").AddComponent<Purchaser>();
        purchaser.id10000 = Label("Price 10000");
        purchaser.id30000 = Label("Price 30000");
        purchaser.id60000 = Label("Price 60000");
        purchaser.id100000 = Label("Price 100000");
        purchaser.id200000 = Label("Price 200000");
        purchaser.id300000 = Label("Price 300000");
        purchaser.idRemoveAds = Label("Price Remove Ads");
        MainUtility utility = new GameObject("Main Utility").AddComponent<MainUtility>();
        utility.watchVideoPanel = Hidden("Watch Video Panel");
        utility.watchVideoPanel_loader = Hidden("Watch Video Panel Loader");
        utility.watchVideoBtn = Hidden("Watch Video Button");
        utility.videoMsg = Label("Video Message");
        utility.Video_loader = new GameObject("Video Loader Icon").AddComponent<Rotate>();
        utility.MoneyPartical = new GameObject("Money Particle");
        Message message = new GameObject("Message").AddComponent<Message>();
        message.messageText = Label("Message Text");
        // Hidden only after Awake has set Message.Instent; Show makes it active again.
        message.gameObject.SetActive(false);
        new GameObject("Money").AddComponent<T_Money>().moneyText = Label("Money Text");
        InputSystem input = new GameObject("Input System").AddComponent<InputSystem>();
        input.levelFailedPanel = Hidden("Level Failed Panel");
        input.car = new GameObject("Car").transform;
        input.savePoint = new GameObject("Save Point").transform;
    }

    /// <summary>
    /// The object's name prefixes each text the label prints, as in "Money Text: 1000".
    /// </summary>
    static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    static GameObject Hidden(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    // Calls a public method on a component, as a Unity Button's OnClick does.
    static void Press(string line)
    {
        // For "T_Money SetMoney 500" the type is found by name in the assembly holding Rotate, the
        // first component of it in the scene is the target, and "500" is converted to SetMoney's
        // int parameter.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Type type = words.Length < 2 ? null : typeof(Rotate).Assembly.GetType(words[0]);
        Object target = type == null ? null : Object.FindObjectsOfType(type).FirstOrDefault();
        var method = target?.GetType().GetMethod(words[1]);
        var parameters = method?.GetParameters();
        // One word, an unknown type or method, no live component or a wrong argument count all
        // lead to the log line; parameters is null in all but the last, and null never equals a
        // number.
        if (parameters?.Length == words.Length - 2)
        {
            method.Invoke(target, parameters.Select((p, i) => Convert.ChangeType(words[i + 2], p.ParameterType)).ToArray());
        }
        else
        {
            Debug.Log("No button: " + line);
        }
    }

    static void Main(string[] args)
    {
        // One frame runs before any input so each Start has run. ReadLine waits on a worker task
        // so frames go on meanwhile, and the loop stops when it returns null at end of input. Game
        // time moves a fixed 1/30 s a frame, whatever real time passes.
        Build(args.Length > 0 ? args[0] : "Garage");
        MonoBehaviour.RunFrame(1f / 30);
        Task<string> press = Task.Run(Console.ReadLine);
        while (!press.IsCompleted || press.Result != null)
        {
            if (press.IsCompleted)
            {
                Press(press.Result);
                press = Task.Run(Console.ReadLine);
            }
            Thread.Sleep(33);
            MonoBehaviour.RunFrame(1f / 30);
        }
    }
}
