using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's scripts. It builds the objects that the scripts look
/// up or bind, loads scene 0, then reads a line, carries it out, runs one frame and prints the screen,
/// until the input ends. Lines: "&lt;object&gt; &lt;method&gt; [&lt;argument&gt;]" (a button or a contact) and "wait &lt;seconds&gt;".
/// </summary>
public static class Program
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main()
    {
        Start();
        Print();
        for (string line; (line = Console.ReadLine()) != null; Print())
            Do(line);
    }

    // Registers the scene builders, loads the menu and runs its first frame.
    public static void Start()
    {
        SceneManager.Register(0, BuildMenu);
        for (int i = 1; i <= 3; i++)
            SceneManager.Register(i, BuildGame);
        SceneManager.LoadScene(0);
        SceneManager.Frame();
    }

    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        if (words.Length == 2 && words[0] == "wait")
            frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60f);
        else if (words.Length > 1)
            Call(words[0], words[1], words.Skip(2).FirstOrDefault());
        for (; frames > 0; frames--)
            SceneManager.Frame();
    }

    // A button's listener or a physics contact: the method on the object's first component that has it, else on the object.
    static void Call(string objectName, string methodName, string argument)
    {
        var target = Named(objectName);
        if (target == null)
        {
            Console.WriteLine("no object " + objectName);
            return;
        }
        var (owner, method) = target.GetComponents<Component>().Cast<object>().Append(target)
            .Select(o => (o, o.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1))))
            .FirstOrDefault(p => p.Item2 != null);
        if (method == null)
        {
            Console.WriteLine(objectName + " has no " + methodName);
            return;
        }
        var args = argument == null ? null : new[] { Argument(argument, method.GetParameters()[0].ParameterType) };
        try
        {
            method.Invoke(owner, args);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("Error: " + e.InnerException);
        }
    }

    // A whole number, true/false, or another object's name handed as its Collider or a Collision with it.
    static object Argument(string word, Type type)
    {
        if (int.TryParse(word, out int number))
            return number;
        if (bool.TryParse(word, out bool flag))
            return flag;
        var collider = Named(word)?.GetComponent<Collider>();
        return type == typeof(Collision) ? new Collision { collider = collider } : collider;
    }

    // The scene object of that name, active or not.
    static GameObject Named(string name) => Scene().Select(p => p.Item1).FirstOrDefault(g => g.name == name);

    static IEnumerable<(GameObject, int)> Scene() =>
        UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).SelectMany(g => Tree(g.transform, 0));

    static IEnumerable<(GameObject, int)> Tree(Transform transform, int depth) =>
        transform.Cast<Transform>().SelectMany(child => Tree(child, depth + 1)).Prepend((transform.gameObject, depth));

    // Every active object, indented by depth, with its text, position and rotation where not zero.
    static void Print()
    {
        Console.WriteLine("--");
        foreach (var (g, depth) in Scene().Where(p => p.Item1.activeInHierarchy))
        {
            var text = g.GetComponent<Text>();
            var position = g.transform.position;
            var rotation = g.transform.rotation;
            Console.WriteLine(new string(' ', 2 * depth) + g.name
                + (text == null ? "" : " \"" + text.text + "\"")
                + (position.x == 0 && position.y == 0 && position.z == 0 ? "" : " at " + position)
                + (rotation.x == 0 && rotation.y == 0 && rotation.z == 0 ? "" : " turned " + rotation));
        }
    }

    static GameObject Make(string name, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    static Text Label(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    // An inspector value that the script keeps private.
    static void Set(object component, string field, object value) => component.GetType().GetField(field, Members).SetValue(component, value);

    static void BuildMenu()
    {
        var ui = Make("Canvas").AddComponent<UIManager>();
        var canvas = ui.transform;
        ui._MainMenu = Make("MainMenu", canvas);
        ui._CarSelectionMenu = Shop("CarSelectionMenu", "Car_", "CarUI", canvas, out ui.CarSelectionCashText);
        ui._EnvironmentSelectionMenu = Shop("EnvironmentSelectionMenu", "Env_", "EnvUI", canvas, out ui.EnvironmentSelectionCashText);
        ui._ResurrectMenu = Make("ResurrectMenu", canvas, false);
        ui._Loading = Make("Loading", canvas, false);
        ui._Loading.AddComponent<Loading>();
        ui._PauseMenu = Make("PauseMenu", canvas, false);
        ui._GameOverMenu = Make("GameOverMenu", canvas, false);
        ui.moreGamesWindow = Make("MoreGames", canvas, false);
        ui._AdvertMenu = Make("AdvertMenu", canvas, false);
        ui.AdvertCashText = Label("Cash", ui._AdvertMenu.transform);
        ui._SettingScreen = Make("SettingScreen", canvas, false);
        ui.CarPrices = new[] { 0, 250, 1000 };
        ui.EnvironmentPrices = new[] { 0, 200, 800 };
        Set(Make("AdsManager").AddComponent<AdsManager>(), "videoReward", 100);
        Set(Make("RateUs").AddComponent<RateUs>(), "androidAppID", "com.example.racer");
        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.menuBG = Make("MenuBG", audio.transform).AddComponent<AudioSource>();
        audio.buttonClick = Make("ButtonClick", audio.transform).AddComponent<AudioSource>();
    }

    // A shop panel, shut at start: three items tagged itemTag, each with an Image holding its price, and a cash Text.
    static GameObject Shop(string name, string item, string itemTag, Transform parent, out Text cash)
    {
        var panel = Make(name, parent, false);
        for (int i = 1; i <= 3; i++)
            Label("Image", Make(item + i, panel.transform, true, itemTag).transform);
        cash = Label("Cash", panel.transform);
        return panel;
    }

    static void BuildGame()
    {
        var controller = Make("Controller");
        var game = controller.AddComponent<GameController>();
        game.isGameRunning = true;
        game.CarPrefabs = Enumerable.Range(1, 3).Select(i => GameObject.Prefab("Racer_" + i)).ToArray();
        foreach (var car in game.CarPrefabs)
        {
            car.tag = "Player";
            car.AddComponent<Collider>();
            car.AddComponent<EVP.VehicleDamage>();
        }
        controller.AddComponent<EVP.VehicleManager>();
        float[] lanes = { Constants.Lane1, Constants.Lane2, Constants.Lane3, Constants.Lane4 };
        for (int i = 0; i < lanes.Length; i++)
        {
            var traffic = Make("TrafficCar" + (i + 1));
            traffic.transform.position = new Vector3(lanes[i], 0f, -180f + 30f * i);
            traffic.AddComponent<Collider>();
            traffic.AddComponent<TransformCarControllerAI>().MaxSpeed = 10f;
        }
        var road = Make("Road");
        road.transform.position = new Vector3(0f, -4.7f, 0f);
        var patcher = Make("Patcher", road.transform);
        patcher.AddComponent<Collider>();
        patcher.AddComponent<EnvPatcher>();
        Make("Spawner", null, true, "Spawner").AddComponent<Collider>();
        var builder = Make("RoadBuilder").AddComponent<EnvironmentCreator>();
        Set(builder, "roadPatchSize", 40f);
        Set(builder, "roadPatch", GameObject.Prefab("RoadPatch"));
        Set(builder, "intersectionPatch", GameObject.Prefab("IntersectionPatch"));
        Set(builder, "floorPatch", GameObject.Prefab("FloorPatch"));
    }
}
