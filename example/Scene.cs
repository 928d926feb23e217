/*
 * Builds the game's scene in code and drives it from text commands, so the game runs with no
 * engine and no player. Launch makes the materials and three prefabs, marked as assets so scene
 * loads keep them. It then passes Build to Host.Start, which calls Build on every scene load, so
 * the public static fields always name the newest scene's objects. Run turns one command into
 * frames with touches, button clicks or contact messages. State returns one line summing up the
 * game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the game's scene as the scene file holds it, and turns commands
/// into frames, touches, physics contacts and button clicks.
/// </summary>
public static class Scene
{
    static readonly Vector2 Middle = new Vector2(540, 960);
    /// <summary>
    /// Maps a swipe word to a unit vector; only its x and y reach the touch position.
    /// </summary>
    static readonly Dictionary<string, Vector3> Directions = new Dictionary<string, Vector3>
    {
        ["up"] = new Vector3(0, 1, 0), ["down"] = new Vector3(0, -1, 0), ["left"] = new Vector3(-1, 0, 0), ["right"] = new Vector3(1, 0, 0)
    };

    public static Material ice, plain;
    public static Camera camera;
    /// <summary>
    /// overlay is not set by Build: Frame takes the active object tagged googlePlayCanvas after
    /// each frame and keeps the last one found.
    /// </summary>
    public static GameObject gameOverCollider, collectible, overlay;
    public static Canvas adCanvas, howToPlay, swipeUpHint;
    public static Button yes, no, close;
    public static TextMeshProUGUI coinCount, hintText;
    static GameObject cubePrefab, coinPrefab, overlayPrefab;

    /// <summary>Makes the assets, then loads the scene.</summary>
    public static void Launch()
    {
        ice = new Material { name = "Ice" };
        plain = new Material { name = "Plain" };
        // The prefab moves at speed 1; the Start block made in Build moves at 0, so it stays put.
        cubePrefab = Block(Host.Asset(new GameObject("Cube")), 1);
        // The coin tag lets the coin command find a spawned copy with FindGameObjectWithTag.
        coinPrefab = Host.Asset(new GameObject("Coin") { tag = "coin" });
        coinPrefab.AddComponent<CoinCollection>();
        coinPrefab.AddComponent<Collider>();
        // The children get these names so InOverlay can find them by name in a copy of this prefab
        // found later.
        overlayPrefab = Host.Asset(new GameObject("GooglePlayCanvas") { tag = "googlePlayCanvas" });
        overlayPrefab.AddComponent<Canvas>();
        GameObject signIn = Child(overlayPrefab, "signInButton");
        signIn.AddComponent<Button>();
        Child(signIn, "Text").AddComponent<Text>().text = "Sign In";
        // The leaderboard button starts inactive, so clicking it reports it not shown until
        // something activates it.
        Child(overlayPrefab, "ldrButton").AddComponent<Button>().gameObject.SetActive(false);
        Child(overlayPrefab, "authStatus").AddComponent<TextMeshProUGUI>().text = "";
        Host.Start(Build);
    }

    static void Build()
    {
        GameObject cameraObject = At(new GameObject("Main Camera"), 2, 2, 2);
        camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        Set(cameraObject.AddComponent<CameraLook>(), "camera", camera);
        // Named Start because MovingCube.Start looks up a block by that name when LastCube is
        // null; speed 0 keeps it still.
        At(Block(new GameObject("Start"), 0), 0, 0.5f, 0);
        gameOverCollider = At(new GameObject("GameOverCollider"), 0, 0, 0);
        gameOverCollider.AddComponent<GameOverTrigger>();
        gameOverCollider.AddComponent<Collider>();
        collectible = At(new GameObject("Collectible"), 0, 1.5f, 0);
        Set(collectible.AddComponent<SpinningInPlace>(), "iceColor", ice);
        collectible.AddComponent<Collider>();
        // The game alternates spawners from the second one found, so Z is made first for X to lead.
        Spawner("SpawnerZ", 0, -1.5f, MoveDirection.Z);
        Spawner("SpawnerX", -1.5f, 0, MoveDirection.X);

        // Canvas() leaves each canvas inactive, so State reports it hidden until the game
        // activates it.
        adCanvas = Canvas("AdCanvas");
        yes = ButtonOn(adCanvas, "Yes");
        no = ButtonOn(adCanvas, "No");
        howToPlay = Canvas("HowToPlayCanvas");
        close = ButtonOn(howToPlay, "Close");
        swipeUpHint = Canvas("SwipeUpHintCanvas");
        coinCount = new GameObject("CoinCount").AddComponent<TextMeshProUGUI>();
        hintText = new GameObject("HintText").AddComponent<TextMeshProUGUI>();
        hintText.text = "Tap to start";
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var managerObject = new GameObject("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        // Each name must match a field of GameManager exactly, private ones included; see Set for
        // what a wrong name does.
        Set(manager, "iceColor", ice, "adCanvas", adCanvas, "yesButton", yes, "noButton", no, "coinCount", coinCount,
            "hintText", hintText, "howToPlayCanvas", howToPlay, "swipeUpHintCanvas", swipeUpHint, "GooglePlayCanvasPrefab", overlayPrefab);
        Set(managerObject.AddComponent<Inventory>(), "coinCount", coinCount, "coinObject", coinPrefab);
        managerObject.AddComponent<GoogleMobileAdsDisplay>();
        Set(managerObject.AddComponent<InitiatePlayGames>(), "GooglePlayCanvasPrefab", overlayPrefab);
        // Close gets its listener here, so a click on it calls manager.DisableButton with the
        // how-to-play canvas object.
        close.onClick.AddListener(() => manager.DisableButton(howToPlay.gameObject));
    }

    /// <summary>
    /// Shared by the cube prefab and the Start block: both are tagged cube, flat, and kinematic
    /// until MovingCube.Stop clears isKinematic.
    /// </summary>
    static GameObject Block(GameObject block, float speed)
    {
        block.tag = "cube";
        block.transform.localScale = new Vector3(1, 0.1f, 1);
        Set(block.AddComponent<MovingCube>(), "moveSpeed", speed);
        block.AddComponent<Rigidbody>().isKinematic = true;
        block.AddComponent<Collider>();
        block.AddComponent<Renderer>().material = plain;
        return block;
    }

    /// <summary>
    /// Each spawner gets the prefab's MovingCube, not its GameObject; cubePrefab must already
    /// exist, so Launch must run first.
    /// </summary>
    static void Spawner(string name, float x, float z, MoveDirection direction) =>
        Set(At(new GameObject(name), x, 0.8f, z).AddComponent<CubeSpawner>(), "cubePrefab", cubePrefab.GetComponent<MovingCube>(),
            "moveDirection", direction, "camera", camera, "gameOverCollider", gameOverCollider, "collectibleObject", collectible);

    static Canvas Canvas(string name)
    {
        var canvas = new GameObject(name);
        canvas.SetActive(false);
        return canvas.AddComponent<Canvas>();
    }

    static Button ButtonOn(Canvas canvas, string name) => Child(canvas.gameObject, name).AddComponent<Button>();

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Setting parent also adds the child to the parent's children list, which Transform.Find
        // and scene loads walk.
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject At(GameObject gameObject, float x, float y, float z)
    {
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    // Serialized fields, private ones too, are set as the engine's scene loader sets them.
    static void Set(object target, params object[] fieldsAndValues)
    {
        // Arguments come in name, value pairs, as in Set(block, "moveSpeed", 1f). A name the type
        // lacks makes GetField return null and throws NullReferenceException; an odd count throws
        // IndexOutOfRangeException.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fieldsAndValues[i + 1]);
        }
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so a blank line gives no words and FirstOrDefault gives null,
        // which the first case skips.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The word at index as an int, or fallback if it is missing or not a number: "hold 5"
        // gives 5, while "hold" and "hold x" give 0.
        int Count(int index, int fallback) => words.Length > index && int.TryParse(words[index], out int n) ? n : fallback;
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "tap":
                Touches(0, Middle, TouchPhase.Stationary, false);
                break;
            case "hold":
                // hold n runs n + 2 frames and prints the state before the release frame.
                Touches(Count(1, 0), Middle, TouchPhase.Stationary, true);
                break;
            case "swipe" when words.Length > 1 && Directions.ContainsKey(words[1]):
                // Three moved frames by default; swipe up ends at (540, 1360).
                Touches(Count(2, 3), Middle + Directions[words[1]] * 400, TouchPhase.Moved, false);
                break;
            case "click":
                Click(words.ElementAtOrDefault(1));
                break;
            case "frames":
                for (int i = Count(1, 1); i > 0; i--)
                {
                    Frame(false);
                }
                break;
            case "fall":
                // Speed defaults to 2 and is used as a downward velocity on the top block; with no
                // top block, only Contact's message is printed.
                float speed = words.Length > 1 && float.TryParse(words[1], out float s) ? s : 2;
                if (MovingCube.LastCube != null)
                {
                    MovingCube.LastCube.GetComponent<Rigidbody>().velocity = new Vector3(0, -speed, 0);
                }
                Contact(gameOverCollider, "OnTriggerExit", MovingCube.LastCube);
                break;
            case "coin":
                Contact(GameObject.FindGameObjectWithTag("coin"), "OnTriggerEnter", MovingCube.CurrentCube);
                break;
            case "gem":
                Contact(collectible, "OnTriggerEnter", MovingCube.CurrentCube);
                break;
            case "state":
                Console.WriteLine(State());
                break;
            default:
                Console.WriteLine("Unknown command, skipped: " + line);
                break;
        }
    }

    /// <summary>A touch begins in the middle of the screen, stays for the frames between, and ends at to.</summary>
    static void Touches(int frames, Vector3 to, TouchPhase between, bool reportBeforeRelease)
    {
        Frame(false, Middle, TouchPhase.Began);
        for (int i = 1; i <= frames; i++)
        {
            // Positions fall evenly strictly between start and end: for frames 3 and to (540,
            // 1360), t is 1/4, 2/4 and 3/4, giving y 1060, 1160 and 1260.
            Frame(false, Vector3.Lerp(Middle, to, (float)i / (frames + 1)), between);
        }
        if (reportBeforeRelease)
        {
            Console.WriteLine("held: " + State());
        }
        Frame(false, to, TouchPhase.Ended);
    }

    static void Frame(bool overUI, Vector3? position = null, TouchPhase phase = TouchPhase.Began)
    {
        Touch[] touches = position is Vector3 p ? new[] { new Touch { position = new Vector2(p.x, p.y), phase = phase } } : null;
        Host.Frame(touches, overUI);
        // Checked after every frame so overlay follows a Google Play canvas once it is active; if
        // none is found, the old one stays.
        GameObject found = GameObject.FindGameObjectWithTag("googlePlayCanvas");
        if (found != null)
        {
            overlay = found;
        }
    }

    /// <summary>A touch over the button; on its release the button is clicked, as the engine's UI does.</summary>
    static void Click(string name)
    {
        // signin and leaderboard are looked up in the overlay, and give null while overlay is
        // null.
        Button button = name switch
        {
            "yes" => yes, "no" => no, "close" => close,
            "signin" => InOverlay<Button>("signInButton"), "leaderboard" => InOverlay<Button>("ldrButton"), _ => null
        };
        if (button == null || !button.isActiveAndEnabled)
        {
            Console.WriteLine("Button not shown, not clicked: " + name);
            return;
        }
        // Both frames run with overUI set, so the touches are reported as over a UI element, and
        // the click lands between them.
        Frame(true, Middle, TouchPhase.Began);
        button.onClick.Invoke();
        Frame(true, Middle, TouchPhase.Ended);
    }

    /// <summary>The physics engine's report of a contact with the given block, in the next frame.</summary>
    static void Contact(GameObject target, string message, MovingCube block)
    {
        if (target == null || block == null)
        {
            Console.WriteLine("Nothing to touch");
            return;
        }
        // Every MonoBehaviour on target gets the message; the following frame lets objects
        // destroyed by the handlers go, since Host removes them at a frame's end.
        target.SendMessage(message, block.GetComponent<Collider>());
        Frame(false);
    }

    public static T InOverlay<T>(string name) where T : Component => overlay?.transform.Find(name).GetComponent<T>();

    static string Shown(Behaviour b) => b != null && b.isActiveAndEnabled ? "shown" : "hidden";

    /// <summary>
    /// A destroyed component compares equal to null, so it too prints a dash.
    /// </summary>
    static string Position(Component c) => c != null ? c.transform.position.ToString() : "-";

    public static string State()
    {
        MovingCube current = MovingCube.CurrentCube;
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("cube");
        return $"coins={PlayerPrefs.GetInt("coins")} coinText={coinCount.text} blocks={blocks.Length} "
            + $"top={Position(MovingCube.LastCube)} current={Position(current)} "
            + $"ice={blocks.Count(b => b.GetComponent<Renderer>().material == ice)} "
            + $"constraints={(current != null ? current.GetComponent<Rigidbody>().constraints.ToString() : "-")} "
            + $"gameOver={MovingCube.gameOver} camera={(camera.orthographic ? "orthographic" : "perspective")} "
            + $"collider={gameOverCollider.transform.position.y:F2} howToPlay={Shown(howToPlay)} hint={Shown(hintText)} "
            + $"swipeUpHint={Shown(swipeUpHint)} adOffer={Shown(adCanvas)} overlay={Shown(overlay?.GetComponent<Canvas>())} "
            + $"signIn=\"{InOverlay<TextMeshProUGUI>("authStatus")?.text}\" leaderboard={Shown(InOverlay<Button>("ldrButton"))} "
            + $"coinsInScene={GameObject.FindGameObjectsWithTag("coin").Length} collectible={Position(collectible.transform)}";
    }
}
