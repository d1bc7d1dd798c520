// The start. It does the engine's part: builds the scene that the scripts expect, as the editor
// would have saved it, loads it, runs frames, and turns typed commands into a player's clicks,
// touches and button presses. After each it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Controller;
using NewVersion;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from the console instead of the editor. Every object is built by hand,
/// serialized fields are filled by reflection, and the scripts then run through Engine's frames.
/// </summary>
public static class Example
{
    /// <summary>
    /// The player's rest point. PlayerController gets a Transform placed here, and RunFrames waits
    /// until the ball is back at exactly this position.
    /// </summary>
    private static readonly Vector3 spawn = new Vector3(0, -4);
    /// <summary>
    /// Red, green, blue and yellow, named R, G, B and Y. Letter turns a ball's colour back into
    /// that letter for Screen.
    /// </summary>
    private static Material[] materials;
    private static PointBallController[] nextBalls;
    private static GameObject player;
    private static GameObject[] canvases;
    private static Image soundImage;
    private static Slider musicSlider, popSlider;
    /// <summary>
    /// Keyed by a command's first word. Each action gets the rest of the line, or "" when there is
    /// none.
    /// </summary>
    private static Dictionary<string, Action<string>> commands;

    public static void Main(string[] args)
    {
        Build(args.Contains("--mobile"));
        Console.WriteLine(Screen());
        string line;
        // The loop ends at end of input, when ReadLine gives null and ?. skips Trim, or at the
        // line "quit". A blank line runs nothing but still reprints the screen.
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            Run(line);
            Console.WriteLine(Screen());
        }
        Engine.Quit();
    }

    /// <summary>Builds and loads the scene, then runs its first frames.</summary>
    public static void Build(bool mobile)
    {
        // Drops the objects and frame count of any earlier scene, so Build can run more than once.
        Engine.Clear();
        // Set before Load, so scripts that read the flag in Awake or Start already see it.
        Application.isMobilePlatform = mobile;
        // An orthographic size of 5 shows 5 units above and below the camera, so y runs from -5 to
        // 5 around the origin.
        New<Camera>("Camera").orthographicSize = 5;
        var colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        // The index picks the name: i = 2 gives "B" for (0, 0, 1).
        materials = colors.Select((color, i) => new Material { name = "RGBY".Substring(i, 1), color = color }).ToArray();
        var materialController = Set(New<MaterialController>("Materials"), ("materials", materials));

        // The deconstruction below takes these six by index 0 to 5, so the name order and that
        // line must change together.
        canvases = "Menu Predefined Custom Game Pause End".Split(' ').Select(name => New<Transform>(name).gameObject).ToArray();
        var (menu, predefined, custom, hud, pause, end) = (canvases[0], canvases[1], canvases[2], canvases[3], canvases[4], canvases[5]);
        // With Predefined and Custom under Menu, hiding Menu also hides them for Shown, which
        // checks every parent.
        predefined.transform.parent = custom.transform.parent = menu.transform;
        pause.SetActive(false);
        end.SetActive(false);

        // The template for grid balls. It is left inactive, so Load gives it no Awake or Start and
        // Step ignores its collider.
        var ballPrefab = New<Renderer>("Ball").gameObject;
        ballPrefab.tag = "BallTrigger";
        ballPrefab.AddComponent<PointBallController>();
        ballPrefab.AddComponent<BallTriggerController>();
        var trigger = ballPrefab.AddComponent<CircleCollider2D>();
        // Half the 0.7 spacing. Step lets the player reach a trigger when the player's centre is
        // closer than its own 0.35 radius to the trigger's edge. That happens when the two centres
        // are under 0.7 apart, one slot's spacing.
        trigger.radius = 0.35f;
        trigger.isTrigger = true;
        ballPrefab.SetActive(false);

        nextBalls = Enumerable.Range(0, 8).Select(i => New<Renderer>("Next").gameObject.AddComponent<PointBallController>()).ToArray();
        var nextController = Set(New<PlayerNextBallsController>("Next balls"), ("balls", nextBalls));
        var lineController = Set(New<LineController>("Line"), ("lineRenderer", New<LineRenderer>("Line renderer")));
        player = New<Renderer>("Player", spawn).gameObject;
        var body = player.AddComponent<Rigidbody2D>();
        // With zero gravity Step adds nothing to the velocity, so the ball moves only as
        // PlayerController sets it.
        body.gravityScale = 0;
        player.AddComponent<CircleCollider2D>().radius = 0.35f;
        var playerController = Set(player.AddComponent<PlayerController>(), ("spawnPoint", New<Transform>("Spawn", spawn)), ("maxVelocity", 10f),
            ("rigidbody2D", body), ("playerNextBallsController", nextController), ("materialController", materialController), ("lineController", lineController));
        // The left wall spans x from -4 to -3 and the right one from 3 to 4, each 12 high. The top
        // wall spans y from 5 to 6 across x from -4 to 4. There is no floor.
        New<BoxCollider2D>("Left wall", new Vector3(-3.5f, 0)).size = new Vector2(1, 12);
        New<BoxCollider2D>("Right wall", new Vector3(3.5f, 0)).size = new Vector2(1, 12);
        New<BoxCollider2D>("Top wall", new Vector3(0, 5.5f)).size = new Vector2(8, 1);

        // The four score labels start empty, and Screen leaves empty texts out.
        Set(New<ScoreController>("Score"), ("currentText", Label(hud, "")), ("bestText", Label(hud, "")),
            ("pauseCurrentText", Label(pause, "")), ("endgameCurrentText", Label(end, "")));
        var music = New<AudioSource>("Music");
        music.volume = 0.25f;
        var soundButton = Button(hud);
        soundImage = soundButton.gameObject.AddComponent<Image>();
        musicSlider = Slider(hud, 0, 1, 1);
        popSlider = Slider(hud, 0, 1, 1);
        var sound = Set(New<SoundManager>("Sound"), ("soundOnSprite", new Sprite { name = "on" }), ("muteSprite", new Sprite { name = "muted" }),
            ("button", soundButton), ("soundSlider", musicSlider), ("popSlider", popSlider), ("audioBackground", music), ("audioPop", New<AudioSource>("Pop")));
        // Wired here as the editor would store them; without a listener a button or slider does
        // nothing.
        soundButton.onClick.AddListener(sound.ChangeMusic);
        musicSlider.onValueChanged.AddListener(sound.ChangeSoundVolume);
        popSlider.onValueChanged.AddListener(sound.ChangePopVolume);
        var ads = New<UnityAdsController>("Ads");
        New<GoogleServiceController>("Google services");
        // Slot (0, 0) is at (-2.45, 4.5). With spacing 0.7, column 7 lands at x = 2.45 and row 10
        // at y = -2.5. The 8 by 11 grid therefore sits centred between the walls, above the spawn
        // at y = -4.
        var world = Set(New<WorldController>("World", new Vector3(-2.45f, 4.5f)), ("width", 8), ("height", 11), ("startRows", 4), ("spacing", 0.7f),
            ("ballPrefab", ballPrefab), ("ballsParent", New<Transform>("Balls")), ("playerController", playerController), ("soundManager", sound), ("endGameCanvas", end));

        var modeSlider = Slider(menu, 0, 1, 0);
        // Toggle also adds its own ValueChanged to the slider, so each of these sliders has two
        // listeners: the toggle's and the ModeManager one added below.
        var modeToggle = Toggle(menu, modeSlider, "Predefined", "Custom");
        var diffKindSlider = Slider(predefined, 0, 1, 0);
        var diffKindToggle = Toggle(predefined, diffKindSlider, "Easy", "Hard");
        var limitKindSlider = Slider(predefined, 0, 1, 0);
        var limitKindToggle = Toggle(predefined, limitKindSlider, "Endless", "30 turns");
        var diffSlider = Slider(custom, 0, 1, 0);
        var diffToggle = Toggle(custom, diffSlider, "Easy", "Hard");
        var limitSlider = Slider(custom, 1, 9, 1);
        var livesSlider = Slider(custom, 1, 9, 1);
        var modeManager = Set(New<ModeManager>("Modes"), ("PredefCanvas", predefined), ("CustomCanvas", custom), ("ModeKind", modeSlider),
            ("SliderDiffKind", diffKindSlider), ("SliderLimitKind", limitKindSlider), ("SliderDiff", diffSlider), ("SliderLimit", limitSlider),
            ("SliderLives", livesSlider), ("LimitText", Label(custom, "")), ("LivesText", Label(custom, "")));
        modeSlider.onValueChanged.AddListener(modeManager.SetModeKind);
        // Both difficulty sliders, predefined and custom, feed the same SetDiff.
        diffKindSlider.onValueChanged.AddListener(modeManager.SetDiff);
        limitKindSlider.onValueChanged.AddListener(modeManager.SetPreTurns);
        diffSlider.onValueChanged.AddListener(modeManager.SetDiff);
        limitSlider.onValueChanged.AddListener(modeManager.SetMaxTurns);
        livesSlider.onValueChanged.AddListener(modeManager.SetMaxLive);

        // Listeners run in the order given, so the menu is hidden before StartGame.
        var play = Button(menu, () => menu.SetActive(false), world.StartGame);
        // StartGame hides the end canvas itself, so this button needs no second action.
        var playAgain = Button(end, world.StartGame);
        var pauseButton = Button(hud, playerController.PauseGame, () => pause.SetActive(true));
        var resumeButton = Button(pause, playerController.Unpause, () => pause.SetActive(false));
        commands = new Dictionary<string, Action<string>>()
        {
            ["play"] = value => (menu.activeSelf ? play : playAgain).onClick.Invoke(),
            ["click"] = value => Click(value.Split(' ').Select(float.Parse).ToArray()),
            ["pause"] = value => pauseButton.onClick.Invoke(),
            ["resume"] = value => resumeButton.onClick.Invoke(),
            ["mode"] = value => Pick(modeToggle, value == "custom"),
            ["diff"] = value => Pick(custom.activeSelf ? diffToggle : diffKindToggle, value == "hard"),
            ["limit"] = value => Pick(limitKindToggle, value == "30"),
            ["turns"] = value => limitSlider.value = float.Parse(value),
            ["lives"] = value => livesSlider.value = float.Parse(value),
            ["music"] = value => soundButton.onClick.Invoke(),
            ["volume"] = value => musicSlider.value = float.Parse(value, CultureInfo.InvariantCulture),
            ["pop"] = value => popSlider.value = float.Parse(value, CultureInfo.InvariantCulture),
            ["rewarded"] = value => ads.ShowRewarded(),
        };

        // Load runs Awake on every active object before any Start, so the static Instance fields
        // set in Awake are all in place when Start runs.
        Engine.Load();
        RunFrames();
    }

    /// <summary>Does what a command says, then runs frames until the player's ball rests at its spawn point.</summary>
    public static void Run(string line)
    {
        // With a limit of two parts, "click 1.5 2" gives "click" and "1.5 2". An unknown first
        // word, a blank line included, runs no command and no frames.
        string[] words = line.Split(' ', 2);
        if (commands.TryGetValue(words[0], out var command))
        {
            command(words.Length > 1 ? words[1] : "");
            RunFrames();
        }
    }

    private static void RunFrames()
    {
        var body = player.GetComponent<Rigidbody2D>();
        // At least 0.6 s, so that what a command starts (a sample sound, a delayed load) is seen.
        for (int frame = 0; frame < 500 && (frame < 30 || player.transform.position != spawn || body.velocity != Vector2.zero); frame++)
        {
            Engine.Frame();
        }
    }

    private static void Click(float[] point)
    {
        // The next frame sees the press and a Began touch, and its EndFrame clears them. The
        // release shows in the first frame of RunFrames.
        Input.Press(new Vector2(point[0], point[1]));
        Engine.Frame();
        Input.Release(new Vector2(point[0], point[1]));
    }

    private static void Pick(ToggleController toggle, bool right)
    {
        if (right)
        {
            // True picks the right-hand option (Custom, Hard, 30 turns); false picks the left.
            toggle.RightClicked();
        }
        else
        {
            toggle.LeftClicked();
        }
    }

    /// <summary>The grid (a letter a colour, '.' for empty), the balls, the open canvases and their texts.</summary>
    public static string Screen()
    {
        // Eleven rows of 8 columns, to match the grid's height and width set in Build. A ball
        // outside that range would throw.
        var grid = Enumerable.Range(0, 11).Select(y => new char[] { '.', '.', '.', '.', '.', '.', '.', '.' }).ToArray();
        // Only the ball template and the grid balls made from it carry BallTriggerController, so
        // preview balls and the player stay out of the grid.
        foreach (var ball in UnityEngine.Object.FindObjectsOfType<BallTriggerController>().Select(b => b.GetComponent<PointBallController>()))
        {
            grid[ball.Y][ball.X] = Letter(ball.Color);
        }
        // A disabled player renderer prints '-' for the ball.
        var renderer = player.GetComponent<Renderer>();
        return string.Join("\n", grid.Select(row => new string(row))) +
            $"\nball: {(renderer.enabled ? Letter(renderer.material.color) : '-')}   next: {string.Concat(nextBalls.Where(b => b.Active).Select(b => Letter(b.Color)))}" +
            $"\nopen: {string.Join(", ", canvases.Where(c => Shown(c.transform)).Select(c => c.name))}" +
            $"\n{string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && Shown(t.transform)).Select(t => t.color.a < 1 ? $"({t.text})" : t.text.Replace('\n', ' ')))}" +
            $"\nsound: {soundImage.sprite.name}, music {musicSlider.value}, pop {popSlider.value}";
    }

    /// <summary>
    /// A colour must match a material exactly, or First throws InvalidOperationException.
    /// </summary>
    private static char Letter(Color color) => materials.First(m => m.color == color).name[0];

    /// <summary>
    /// A null transform ends the walk above the root. An object counts as shown only if it and each
    /// parent are activeSelf.
    /// </summary>
    private static bool Shown(Transform transform) => transform == null || (transform.gameObject.activeSelf && Shown(transform.parent));

    private static T New<T>(string name, Vector3 position = default, GameObject parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        gameObject.transform.parent = parent?.transform;
        // A component the new object already has, such as its Transform, is returned instead of
        // being added again.
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>Sets serialized fields, as Unity's loader does.</summary>
    private static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // Only fields declared on T itself are searched. A wrong name makes GetField return
            // null and SetValue throw NullReferenceException, and a value of the wrong type throws
            // ArgumentException.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
        return target;
    }

    private static Text Label(GameObject canvas, string text)
    {
        var label = New<Text>("Text", default, canvas);
        label.text = text;
        return label;
    }

    private static Slider Slider(GameObject canvas, float min, float max, float value)
    {
        var slider = New<Slider>("Slider", default, canvas);
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    private static ToggleController Toggle(GameObject canvas, Slider slider, string left, string right)
    {
        var toggle = Set(New<ToggleController>("Toggle", default, canvas), ("leftText", Label(canvas, left)), ("rightText", Label(canvas, right)), ("slider", slider));
        slider.onValueChanged.AddListener(toggle.ValueChanged);
        return toggle;
    }

    private static Button Button(GameObject canvas, params Action[] onClick)
    {
        var button = New<Button>("Button", default, canvas);
        foreach (var call in onClick)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }
}
