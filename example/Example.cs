// Plays the engine's part: builds the scene in code, then feeds the player's input from stdin.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.Examples;

/// <summary>
/// Holds the scene's main parts so that Run and Screen can reach them after Build returns.
/// </summary>
public class Example
{
    public ButtonEvent Menu;
    public PlayerCtrl Ball;
    public CubeSpawn Spawner;
    public ChangeTex Shop;
    public BuyTexButton[] Skins;

    /// <summary>
    /// Returns the T that the new object already has, or else a new one. The stub's GameObject
    /// always starts with a Transform, so Add&lt;Transform&gt; returns that one rather than adding
    /// a second.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }
    /// <summary>
    /// The name is all an asset holds here. The stub prints a played clip by its name, and Screen
    /// shows the skin texture's name.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    // Trigger boxes at tile height that only tiles the ball has left behind can enter.
    static void Killer(Transform ball, Vector3 localPosition, Vector3 size)
    {
        // As a child of the ball, the box moves with it. For example, the first box sits at offset
        // (-55, -2.75, 45) and is sized 100 by 1 by 100, so it spans x from -105 to -5 and z from
        // -5 to 95 around the ball.
        var killer = Add<Collider>("Killer", ball);
        killer.isTrigger = true;
        killer.gameObject.AddComponent<CubeKiller>();
        (killer.transform.localPosition, killer.transform.localScale) = (localPosition, size);
    }

    public static Example Build()
    {
        // Kills every object left from an earlier Build, so a second call starts from an empty
        // scene.
        Engine.Clear();
        var e = new Example();
        // Prefabs stay out of play, their copies play.
        var prefabs = new GameObject("Prefabs");
        // Children of an inactive object count as inactive, so prefabs get no messages and
        // FindObjectsOfType never finds them. Instantiate sets a copy's parent to null, so the
        // copy is active.
        prefabs.SetActive(false);

        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        var rig = camera.gameObject.AddComponent<CameraSync>();
        (rig.Stime, rig.Timer) = (10, 5);
        rig.cs = new Color[] { new(0.9f, 0.6f, 0.5f, 1), new(0.5f, 0.7f, 0.9f, 1) };

        var ball = e.Ball = Add<PlayerCtrl>("Ball");
        ball.gameObject.tag = "Player";
        // Engine.Frame moves the ball by this body's velocity unless isKinematic is set.
        ball.gameObject.AddComponent<Rigidbody>();
        ball.gameObject.AddComponent<Collider>();
        (ball.cs, ball.rAS, ball.sound) = (rig, 0.1f, Art<AudioClip>("turn"));
        Killer(ball.transform, new(-55, -2.75f, 45), new(100, 1, 100));
        Killer(ball.transform, new(0, -2.75f, -55), new(200, 1, 100));

        var tile = Add<cube>("Cube", prefabs.transform);
        tile.LerpSpeed = 0.1f;
        tile.transform.localScale = new(2, 4.5f, 2);
        tile.gameObject.AddComponent<Collider>();
        var gem = Add<Diamond>("Diamond", prefabs.transform);
        gem.Sound = Art<AudioClip>("gem");
        gem.gameObject.AddComponent<Collider>().isTrigger = true;
        gem.gameObject.AddComponent<ActRotatorExample>().speed = 90;
        // Quad is a child of the gem, so each copy of the gem gets its own Quad and the copied
        // field points to it. Effect sits under Prefabs instead, so every copy keeps referring to
        // the one inactive Effect.
        gem.Quad = Add<Transform>("Quad", gem.transform);
        gem.Effect = Add<Transform>("Effect", prefabs.transform).gameObject;

        var spawner = e.Spawner = Add<CubeSpawn>("Spawner");
        (spawner.Cube, spawner.Diamond) = (tile.gameObject, gem.gameObject);
        (spawner.MaxCount, spawner.Timer, spawner.DiaRia) = (15, 0.05f, 3);

        var m = e.Menu = Add<ButtonEvent>("Canvas");
        (m.pc, m.cs, m.StartAudio) = (ball, spawner, Art<AudioClip>("start"));
        // The stub prints a clip only while some active AudioListener is enabled, so muting comes
        // down to this flag, which Screen shows.
        m.al = camera.gameObject.AddComponent<AudioListener>();
        (m.Startmuen, m.DeadMuen, m.ShipMeun) = (new GameObject("Start"), new GameObject("Death"), new GameObject("Shop"));
        m.ShipMeun.transform.rotation = Quaternion.Euler(0, 90, 0);
        m.StartT = Add<Text>("Start text", m.Startmuen.transform);
        m.PlayTime = Add<Text>("Play time");
        m.O = m.PlayTime.gameObject.AddComponent<Outline>();
        m.BakcImage = Add<Image>("Overlay");
        m.Sound = Add<Button>("Sound", m.Startmuen.transform);
        m.Sounds = new[] { Art<Sprite>("sound on"), Art<Sprite>("sound off") };
        // The stub's Button starts with no image, so one is added and linked here before any
        // sprite is set on it.
        m.Sound.image = m.Sound.gameObject.AddComponent<Image>();

        var shop = e.Shop = m.ShipMeun.AddComponent<ChangeTex>();
        (shop.m, shop.Sound) = (Art<Material>("Ball"), Art<AudioClip>("choose"));
        shop.ts = Enumerable.Range(0, 4).Select(i => Art<Texture>("skin" + i)).ToArray();
        shop.co = Add<Text>("Balance", m.ShipMeun.transform);
        e.Skins = new BuyTexButton[4];
        // Count runs 0, 5, 10, 15. The shop test starts with 12 gems, fails on button 3 and
        // expects 2 left after buying with button 2.
        for (int i = 0; i < 4; i++)
        {
            var skin = e.Skins[i] = Add<BuyTexButton>("Buy", m.ShipMeun.transform);
            (skin.index, skin.Count, skin.WorkSound, skin.FiledSound) = (i, i * 5, Art<AudioClip>("work"), Art<AudioClip>("failed"));
        }
        return e;
    }

    // Does what a touch or a button's wiring would; false for a line it doesn't know.
    public bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // n is the second word as an integer when the line has exactly two words, and -1
        // otherwise. So "frames" with no count, a bad count or extra words fails its guard and
        // falls to default, and "skin 9" fails the length guard.
        int n = words.Length == 2 && int.TryParse(words[1], out var v) ? v : -1;
        switch (words.FirstOrDefault())
        {
            case "frames" when n >= 0: for (int i = 0; i < n; i++) Engine.Frame(); break;
            // Engine.Frame clears the press at its end, so the tap is seen for one frame only.
            case "tap": Engine.Click(); Engine.Frame(); break;
            case "start": Menu.OnStartClick(); break;
            case "restart": Menu.ReSet(); break;
            case "sound": Menu.SoundLis(); break;
            case "shop": Menu.ShopOpen(); Shop.ReF(); break;
            // The first matching case wins. An active buy button buys; an inactive one, as for a
            // skin already owned in the tests, selects the skin instead.
            case "skin" when n >= 0 && n < Skins.Length && Skins[n].gameObject.activeSelf: Skins[n].Buy(); Shop.ReF(); break;
            case "skin" when n >= 0 && n < Skins.Length: Shop.OnbuttonIndex(n); break;
            default: return false;
        }
        return true;
    }

    public string Screen() =>
        $"start {Menu.Startmuen.activeSelf}, death {Menu.DeadMuen.activeSelf}, shop {Menu.ShipMeun.activeSelf}, time {Menu.PlayTime.text}, " +
        $"outline {Menu.O.enabled}, overlay {Menu.BakcImage.fillAmount:0.00}, ball {Ball.transform.position} right {Ball.Right} dead {Ball.Dead}, " +
        $"tiles {string.Join(" ", CubeSpawn.cs.Select(t => t.transform.position))}, gems {UnityEngine.Object.FindObjectsOfType<Diamond>().Length}, " +
        $"balance {Shop.co.text}, skin {Shop.m.mainTexture?.name}, sound {Menu.al.enabled}, background {Camera.main.backgroundColor}";

    public static void Main()
    {
        var game = Build();
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(game.Run(line) ? game.Screen() : "commands: frames N, tap, start, restart, sound, shop, skin I");
    }
}
