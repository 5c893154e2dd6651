// The start: does the engine's part for the game and no more. The engine's level files are not
// here, so each level's objects are built in code; it runs 60 frames a second, feeds keys,
// gamepad and mouse from standard input and prints what the screen shows and what is played.
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;

// The level named by the first argument is built before any frame runs, so the first input line
// already steps a built level.
Host.Load(args.Length > 0 ? args[0] : "Menu");
string line;
// Input ends at end of stream or after a frame that asked to quit; Run handles each line whole and
// prints one status line for it.
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    Host.Run(line);
}

public static class Host
{
    /// <summary>
    /// Names of the children of _SoundController; SoundController.Any looks sources up by child
    /// name, so a sound is found only under one of these names. Each gets a 0.3-second clip.
    /// </summary>
    private static readonly string[] Sounds = { "attackStart", "attackOnIdle", "attackOnAttack", "dashStart", "dashIntoIdle", "dashIntoDash", "dashIntoBlock", "footsteps", "fall" };
    /// <summary>
    /// The object last sent OnMouseEnter, so the next hover can send it OnMouseExit first.
    /// </summary>
    private static GameObject hovered;

    /// <summary>
    /// Destroys the level and builds the named one.
    /// </summary>
    public static void Load(string level)
    {
        // Every object and component of the old level is marked destroyed and its behaviours and
        // coroutines are dropped, so nothing of it runs in the next Step.
        Engine.Clear();
        hovered = null;
        Application.loadedLevelName = level;
        Console.WriteLine("level: " + level);
        switch (level)
        {
            case "Menu":
                GameObject menu = new GameObject("Menu");
                menu.AddComponent<MenuControllerInput>();
                menu.AddComponent<MenuControler>();
                break;
            case "Options":
                new GameObject("Options").AddComponent<menuGUI>();
                break;
            case "Credits":
                GameObject back = new GameObject("Back to Menu");
                back.AddComponent<SpriteRenderer>();
                back.AddComponent<AudioSource>();
                // Status lists the credits button by this name.
                back.AddComponent<CreditController>().name = "Back to Menu";
                break;
            case "Play":
                BuildPlay();
                break;
            // An unknown name leaves an empty level, because Clear has already run.
            default:
                Console.WriteLine("no level named " + level);
                break;
        }
    }

    /// <summary>
    /// One input line: "frames [word...]"; keys and the stick are held for the line, gamepad buttons,
    /// clicks and hovers happen in its first frame. A hover= or click= word takes the rest of the line.
    /// </summary>
    public static void Run(string line)
    {
        // For "30 w d action1", the line runs 30 frames with w and d held in each one and action1
        // pressed only in the first.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames;
        // A line without a leading integer runs no frame and prints no status.
        if (words.Length == 0 || !int.TryParse(words[0], out frames))
        {
            Console.WriteLine("expected: <frames> [word...]");
            return;
        }
        List<string> keys = new List<string>();
        float stick = 0;
        string mouse = null;
        // The loop stops once a mouse word is found, because that word takes the rest of the line
        // with its spaces: "1 hover=Back to Menu" gives "hover=Back to Menu".
        for (int i = 1; i < words.Length && mouse == null; i++)
        {
            if (words[i].StartsWith("stick="))
            {
                // The stick's Y value is held for every frame of the line; a later stick= word
                // replaces an earlier one.
                stick = float.Parse(words[i].Substring(6));
            }
            else if (words[i].StartsWith("hover=") || words[i].StartsWith("click="))
            {
                mouse = string.Join(" ", words.Skip(i));
            }
            else
            {
                keys.Add(words[i]);
            }
        }

        for (int frame = 0; frame < frames && !Engine.QuitRequested; frame++)
        {
            bool first = frame == 0;
            // action1 and start are gamepad buttons, so they stay out of the key set. SetKeys
            // counts a key as down only in a frame where it was not held in the frame before, so a
            // key held across lines is never down again.
            Engine.SetKeys(keys.Where(k => k != "action1" && k != "start"));
            InputManager.ActiveDevice.LeftStick.Y = stick;
            // True only in the first frame, so one line gives one press of each button.
            InputManager.ActiveDevice.Action1.WasPressed = first && keys.Contains("action1");
            InputManager.ActiveDevice.MenuWasPressed = first && keys.Contains("start");
            // Cleared every frame, so a click reaches the GUI only in the frame that fed it.
            Engine.Click = null;
            if (first && mouse != null)
            {
                // Both prefixes have five letters, so the first part is "hover" or "click" and
                // Substring(6) skips the '='.
                Mouse(mouse.Substring(0, 5), mouse.Substring(6));
            }
            // Step multiplies the 1/60 by Time.timeScale, so less game time passes while the game
            // is paused.
            Engine.Step(1 / 60f);
            // Printed in order and then cleared, so each frame prints only its own events.
            Engine.Events.ForEach(Console.WriteLine);
            Engine.Events.Clear();
            if (Engine.QuitRequested)
            {
                Console.WriteLine("quit");
            }
            else if (Engine.LevelToLoad != null)
            {
                // LevelToLoad is cleared before Load so the load is not repeated. The new level is
                // built between frames, and its Starts run at the next Step.
                string level = Engine.LevelToLoad;
                Engine.LevelToLoad = null;
                Load(level);
            }
        }
        // Printed once per line after its last frame, also after a quit.
        Console.WriteLine(Status());
    }

    /// <summary>
    /// A click at a screen point for GUI buttons, or the engine's mouse calls to the named object.
    /// </summary>
    private static void Mouse(string action, string target)
    {
        // "click=120,40" becomes the screen point (120, 40) for GUI buttons; any other target is
        // taken as an object name.
        string[] point = target.Split(',');
        float x, y;
        if (action == "click" && point.Length == 2 && float.TryParse(point[0], out x) && float.TryParse(point[1], out y))
        {
            Engine.Click = new Vector2(x, y);
            return;
        }
        GameObject o = GameObject.Find(target);
        if (o == null)
        {
            Console.WriteLine("no object named " + target);
        }
        else if (action == "click")
        {
            // A click on an object arrives only as OnMouseUp; DontRequireReceiver lets objects
            // without that method ignore it.
            o.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Null after each Load, so the first hover of a level sends no OnMouseExit.
            if (hovered)
            {
                hovered.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
            }
            // Hovering the same object twice sends it OnMouseExit and then OnMouseEnter.
            hovered = o;
            o.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The level, in "Play" the match and the players, what OnGUI drew and the buttons shown, the
    /// highlighted ones marked with *.
    /// </summary>
    public static string Status()
    {
        List<string> parts = new List<string> { Application.loadedLevelName };
        Mechanics mechanics = UnityEngine.Object.FindObjectsOfType<Mechanics>().FirstOrDefault();
        if (mechanics != null)
        {
            // " paused" is added while Time.timeScale is below 1.
            parts.Add(mechanics.gameState + " floor " + mechanics.currentFloorIdx + (Time.timeScale < 1 ? " paused" : ""));
        }
        // A level loaded in the last frame has had no Start yet.
        foreach (ActionController ac in UnityEngine.Object.FindObjectsOfType<ActionController>().Where(ac => ac.Action != null))
        {
            parts.Add(ac.name + " " + ac.transform.position + " " + ac.Action.GetType().Name + (ac.IsStunned() ? " stunned" : ""));
        }
        if (Engine.Drawn.Count > 0)
        {
            parts.Add("gui: " + string.Join(", ", Engine.Drawn));
        }
        // Buttons of both kinds are listed together; an active button is marked with a leading
        // "*".
        IEnumerable<string> buttons = UnityEngine.Object.FindObjectsOfType<ButtonControler>().Select(b => (b.isActive() ? "*" : "") + b.name)
            .Concat(UnityEngine.Object.FindObjectsOfType<CreditController>().Select(b => (b.isActive() ? "*" : "") + b.name));
        if (buttons.Any())
        {
            parts.Add("buttons: " + string.Join(", ", buttons));
        }
        return string.Join(" | ", parts);
    }

    /// <summary>
    /// The tag matters: ActionController and Mechanics find players with
    /// FindGameObjectWithTag("P1") and ("P2").
    /// </summary>
    private static GameObject Child(string name, GameObject parent, string tag = "Untagged")
    {
        GameObject child = new GameObject(name);
        child.tag = tag;
        child.transform.parent = parent.transform;
        return child;
    }

    private static void PauseButton(string name, GameObject parent)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<SpriteRenderer>();
        button.AddComponent<TextMesh>();
        button.AddComponent<AudioSource>();
        button.AddComponent<ButtonControler>().name = name;
    }

    private static void BuildPlay()
    {
        // Seven floors 30 apart, at x -90 to 90. Mechanics starts on floors.Length / 2 = 3, the
        // floor at x 0, which is the only one left on the Default layer.
        GameObject[] floors = new GameObject[7];
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i] = new GameObject("floor" + i);
            floors[i].transform.position = new Vector3((i - 3) * 30, 0, 0);
            floors[i].AddComponent<BoxCollider>().size = new Vector3(20, 1, 8);
            floors[i].AddComponent<Renderer>();
            if (i != 3)
            {
                floors[i].layer = LayerMask.NameToLayer("PlayerTinted");
            }
        }

        GameObject gm = new GameObject("_GM");
        // Mechanics gets the floors before any Start runs, because its Start reads floors.Length.
        gm.AddComponent<Mechanics>().floors = floors;
        gm.AddComponent<AfterFightScreen>().blood = new Texture { name = "blood", width = 200, height = 100 };
        gm.AddComponent<ColorManager>();
        // The players are children of _GM so that ActionController's transform.parent finds this
        // ColorManager; they stand at x -2 and 2 until StartFight moves them.
        Player("P1", gm, -2);
        Player("P2", gm, 2);

        GameObject sounds = new GameObject("_SoundController");
        sounds.AddComponent<SoundController>();
        foreach (string sound in Sounds)
        {
            // Each child is named by its sound, which is how SoundController.Any finds it.
            Child(sound, sounds).AddComponent<AudioSource>().clip = new AudioClip { length = 0.3f };
        }

        GameObject sparks = new GameObject("sparks");
        Child("sparkParticles", sparks).AddComponent<ParticleSystem>();
        Child("sparkParticles_block", sparks).AddComponent<ParticleSystem>();
        Child("sparkLight", sparks);
        Child("sparkLight_block", sparks);

        // The pause buttons come before their MenuControllerInput, which MenuButtonDeAndActivator
        // tells of them once every Start has run.
        GameObject gui = new GameObject("GUI");
        GameObject hud = Child("ArenaHUD", gui);
        for (int i = 0; i < floors.Length; i++)
        {
            // One marker per floor.
            Child("marker" + i, hud).AddComponent<Renderer>();
        }
        GameObject guiCamera = Child("_GUI_Camera", gui);
        PauseButton("Resume Game", guiCamera);
        PauseButton("Back to Menu", guiCamera);
        PauseButton("Quit", guiCamera);
        guiCamera.AddComponent<MenuControllerInput>();
        guiCamera.AddComponent<MenuButtonDeAndActivator>();
        gui.AddComponent<gameGUI>();
        new GameObject("ArenaHUDCam");
        new GameObject("arrows");

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, -15);
        // Tagged MainCamera, so it is the scene's main camera.
        camera.AddComponent<Camera>();

        GameObject crate = new GameObject("crate");
        // A rigidbody object tagged "LevelObject"; Step moves each rigidbody by its velocity every
        // frame.
        crate.tag = "LevelObject";
        crate.transform.position = new Vector3(-2, 0.5f, 2);
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<CapsuleCollider>();

        GameObject flame = new GameObject("flame");
        flame.transform.position = new Vector3(5, 1.5f, 3.5f);
        flame.AddComponent<Renderer>();
        flame.AddComponent<FlameBehavior>();
    }

    private static void Player(string tag, GameObject gm, float x)
    {
        // The tag is both name and tag: Mechanics.PlayerDied compares the name with "P1", and
        // PlayerInput picks its keys by the tag.
        GameObject player = Child(tag, gm, tag);
        player.transform.position = new Vector3(x, 0, 0);
        player.AddComponent<CharacterController>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerInput>();
        player.AddComponent<ActionController>();
        player.AddComponent<Movement>();
        player.AddComponent<Idle>();
        player.AddComponent<Attack>();
        // Kept so its shield object can be handed over below.
        Block block = player.AddComponent<Block>();
        player.AddComponent<Dash>();
        player.AddComponent<LevelObjectInteraction>();

        Child("TrailAnchor", player);
        // Child tags are built from the player's tag, such as "P1Color" or "P2Spear".
        Child("body", player, tag + "Color").AddComponent<Renderer>();
        block.blockCyl = Child("shield", player);
        block.blockCyl.AddComponent<Renderer>();
        // transform.position is in world space, so the spear is raised 1 and moved 0.3 along z
        // from the player's position.
        Child("spear", player, tag + "Spear").transform.position += new Vector3(0, 1, 0.3f);
        Child("leftWrist", player, tag + "LeftWrist").transform.position += new Vector3(0, 1, 0);
        MoveTrailController trail = Child("moveTrail", player).AddComponent<MoveTrailController>();
        trail.gameObject.AddComponent<TrailRenderer>();
        trail.maxWidth = 0.5f;
        trail.minWidth = 0.1f;
    }
}
