// The example does the engine's part for the game's scripts, and no more: it registers the scenes they load,
// builds each one (there are no scene files here; missing art and sound are blank placeholders), loads the
// scene named on the command line (Level1 when none) and reads one command a line, printing a status line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Gathers the scene builders, handed to PlayerLoop by name, and the console driver; each command
/// becomes engine input or a direct call, then the loop advances and the state is printed.
/// </summary>
public static class Program
{
    /// <summary>
    /// Level1 makes one object per tag here, named and tagged alike, each with a Collider at z=30;
    /// these are the tags the enter command can find.
    /// </summary>
    static readonly string[] triggerTags = { "PlayerFall", "EndZone", "FlyTrigger", "RampStop", "LevitateZone", "Collect",
        "DeadStop", "TutorialSlomo", "TutorialStop", "TutorialCompleted", "Portal", "GravityZone", "SplitZone" };

    public static void Main(string[] args)
    {
        Register();
        PlayerLoop.Start(args.Length > 0 ? args[0] : "Level1");
        Console.WriteLine(Status());
        string line;
        // Runs until standard input ends, when ReadLine gives null; a blank line splits to no
        // words and answers Unknown command.
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Command(line));
    }

    /// <summary>The scenes the scripts load, in build order.</summary>
    public static void Register()
    {
        // Splash holds only an untagged Loader object and MainMenu builds nothing;
        // Application.LoadLevel picks among these by index, so the order here matters.
        PlayerLoop.Register("Splash", () => Make("Loader", null, null, typeof(Loader)));
        PlayerLoop.Register("MainMenu", () => { });
        PlayerLoop.Register("Level1", Level1);
        PlayerLoop.Register("Infinity", Infinity);
    }

    /// <summary>Carries out one command, then runs a frame (wait: that many seconds of frames), and gives the status line.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // One-word lines leave arg null; for send, that null reaches Type.GetMethod, whose
        // ArgumentNullException the catch below turns into Unknown command.
        string arg = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words.FirstOrDefault())
            {
                // Picked up by GetKeyDown during the single Frame() call at the end of this
                // method.
                case "space": Input.keyDown = "space"; break;
                // tap x y adds one Began touch at that point, so tap 960 540 is the centre of the
                // 1920x1080 screen; a missing or non-numeric coordinate is answered as Unknown
                // command.
                case "tap": Input.touches = new[] { new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Began } }; break;
                // wait returns here, skipping the extra Frame() below, since Run already advances
                // the loop; a missing number makes float.Parse throw ArgumentNullException.
                case "wait": PlayerLoop.Run(Number(arg)); return Status();
                case "enter":
                    // Takes the first object found with the tag and needs a Collider on it;
                    // OnTriggerEnter then goes to every Player-tagged object the search finds,
                    // clones included.
                    Collider trigger = GameObject.FindGameObjectWithTag(arg)?.GetComponent<Collider>();
                    if (trigger == null) return "There is no trigger tagged " + arg;
                    foreach (GameObject runner in GameObject.FindGameObjectsWithTag("Player")) runner.SendMessage("OnTriggerEnter", trigger);
                    break;
                case "click":
                    Button button = GameObject.FindGameObjectWithTag(arg)?.GetComponent<Button>();
                    if (button == null) return "There is no active button tagged " + arg;
                    // The listeners added to onClick run at once, with no pointer event behind
                    // them.
                    button.onClick.Invoke();
                    break;
                // Targets the original runner only, never a clone, and reaches private methods
                // too, since SendMessage looks them up with NonPublic binding.
                case "send": Runner().SendMessage(arg); break;
                case "record": Everyplay.StartRecording(); break;
                case "stop": Everyplay.StopRecording(); break;
                // The load is requested now and done when the Frame() below ends, so the status
                // returned names the new scene.
                case "scene": SceneManager.LoadScene(arg); break;
                default: return "Unknown command: " + line;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentNullException || e is IndexOutOfRangeException)
        {
            // Only these three exception types become Unknown command; others propagate out of
            // Command.
            return "Unknown command: " + line;
        }
        // Each command other than wait runs exactly one frame here, so a key, tap or message is
        // processed before the status is read.
        PlayerLoop.Frame();
        return Status();
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The level's runner: the original, not a clone.</summary>
    public static GameObject Runner() =>
        GameObject.FindGameObjectsWithTag("Player").FirstOrDefault(g => g.GetComponent<CharacterMovement>()?.isClone != true);

    /// <summary>
    /// Time and scene always; Level1 adds runner pose, camera, UI and saved progress, Infinity just
    /// pose and camera.
    /// </summary>
    public static string Status()
    {
        string scene = SceneManager.GetActiveScene().name;
        string status = $"t={Time.realtimeSinceStartup:0.00} scene={scene}";
        // Runner() is null in a scene without one, hence ?.; the branches below read runner
        // unchecked, relying on Level1 and Infinity each building one.
        Transform runner = Runner()?.transform;
        if (scene == "Level1")
        {
            var ui = GameObject.Find("UIScreenController").GetComponent<UIScreenController>();
            Transform holder = runner.GetComponent<CharacterMovement>().cameraHolder;
            // Names every GameObject field of UIScreenController whose object is activeSelf;
            // endStars, an array, is left to stars below. Right after Level1 is built,
            // levelStartScreen and levelArtPanel are the active ones.
            string screens = string.Join(",", typeof(UIScreenController).GetFields()
                .Where(f => f.FieldType == typeof(GameObject) && ((GameObject)f.GetValue(ui)).activeSelf).Select(f => f.Name));
            // fov and focus come from the first Camera and DepthOfField under the holder; stars
            // shows * per active end star and - per hidden one, *-- as built; PlayerPrefs keys
            // read 0 until saved.
            status += $" runners={GameObject.FindGameObjectsWithTag("Player").Length} pos={runner.position} facing={runner.forward} up={runner.up}"
                + $" cam={holder.position} fov={holder.GetComponentInChildren<Camera>().fieldOfView:0.0}"
                + $" focus={holder.GetComponentInChildren<DepthOfField>().focalTransform?.name} timeScale={Time.timeScale:0.00}"
                + $" fade={GUI.color.a:0.00} volume={AudioListener.volume:0.00} screens={screens}"
                + $" stars={string.Concat(ui.endStars.Select(s => s.activeSelf ? '*' : '-'))} Level1Score={PlayerPrefs.GetFloat("Level1Score")}"
                + $" Level1Rating={PlayerPrefs.GetInt("Level1Rating")} ActivatedLevels={PlayerPrefs.GetInt("ActivatedLevels")}";
        }
        if (scene == "Infinity")
            status += $" pos={runner.position} facing={runner.forward} cam={GameObject.Find("CameraHolder").transform.position}";
        return status;
    }

    /// <summary>
    /// Every scene builder creates objects through this: a null tag becomes Untagged, a null parent
    /// leaves the object at root.
    /// </summary>
    static GameObject Make(string name, GameObject parent, string tag, params Type[] types)
    {
        var made = new GameObject(name, types) { tag = tag ?? "Untagged" };
        // SetParent keeps world position, so a child starts at world (0, 0, 0) whatever its
        // parent's place: Camera under CameraHolder at (0, 3, -6) gets local position (0, -3, 6).
        made.transform.SetParent(parent?.transform);
        return made;
    }

    static GameObject Place(GameObject made, float x, float y, float z)
    {
        made.transform.position = new Vector3(x, y, z);
        return made;
    }

    public static void Level1()
    {
        var ui = Make("UIScreenController", null, null, typeof(UIScreenController)).GetComponent<UIScreenController>();
        GameObject canvas = ui.gameObject;
        ui.levelStartScreen = Make("LevelStartScreen", canvas, null);
        Make("TapToStartPulse", ui.levelStartScreen, null, typeof(RectTransform), typeof(CanvasGroup), typeof(GrowAndFadeUI));
        Make("TapToStartHint", ui.levelStartScreen, null, typeof(HideIfTVOS));
        ui.gameOverlayScreen = Make("GameOverlayScreen", canvas, null);
        // Buttons are tagged with their role, which is what the click command finds them by; the
        // skip and unlock buttons below have no tag.
        Make("PauseButton", ui.gameOverlayScreen, "GamePauseButton", typeof(Button));
        ui.pauseScreen = Make("PauseScreen", canvas, null);
        foreach (string tag in new[] { "PauseExitButton", "PauseResumeButton", "PauseRestartButton" })
            Make(tag, ui.pauseScreen, tag, typeof(Button));
        var skip = Make("SkipLevelController", null, null, typeof(SkipLevelController)).GetComponent<SkipLevelController>();
        skip.skipLevelButton = Make("SkipLevelButton", ui.pauseScreen, null, typeof(Button));
        skip.unlockLevelsButton = Make("UnlockLevelsButton", ui.pauseScreen, null, typeof(Button));
        ui.circularProgress = Make("CircularProgress", canvas, null, typeof(Image));
        ui.endScreen = Make("EndScreen", canvas, null, typeof(CanvasGroup));
        ui.endStars = new[] { Make("Star1", ui.endScreen, null), Make("Star2", ui.endScreen, null), Make("Star3", ui.endScreen, null) };
        foreach (string tag in new[] { "EndContinueButton", "EndRestartButton", "EndPictureButton" })
            Make(tag, ui.endScreen, tag, typeof(Button));
        ui.loadScreen = Make("LoadScreen", canvas, null, typeof(CanvasGroup));
        ui.screenshotScreen = Make("ScreenshotScreen", canvas, null, typeof(CanvasGroup));
        ui.levelArtPanel = Make("LevelArtPanel", canvas, null, typeof(CanvasGroup), typeof(LevelArtPanelControl));
        var art = ui.levelArtPanel.GetComponent<LevelArtPanelControl>();
        art.screenshotHolder = Make("ScreenshotHolder", ui.levelArtPanel, null, typeof(RectTransform), typeof(Image), typeof(EveryplayThumbnailSprite));
        art.videoPlayButton = Make("VideoPlayButton", ui.levelArtPanel, "VideoPlayButton", typeof(Button));
        foreach (GameObject hidden in new[] { ui.gameOverlayScreen, ui.pauseScreen, ui.circularProgress, ui.endScreen,
            ui.endStars[1], ui.endStars[2], ui.loadScreen, ui.screenshotScreen })
            hidden.SetActive(false);

        Make("EventSystem", null, null);
        Place(Make("EndCube", null, "EndCube"), 0, 0, 60);
        // CharacterMovement gets this holder through cameraHolder; it starts 3 up and 6 back from
        // the runner, which is made at the origin.
        GameObject holder = Place(Make("CameraHolder", null, null), 0, 3, -6);
        GameObject camera = Make("Camera", holder, null, typeof(Camera), typeof(DepthOfField), typeof(GameCameraControl), typeof(FxPro));
        camera.GetComponent<GameCameraControl>().shutterSound = Make("Shutter Sound", camera, null, typeof(AudioSource)).GetComponent<AudioSource>();
        Make("TutorialScreen", null, "TutorialScreen", typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
        Make("Portal Sound", null, "PortalSound", typeof(AudioSource));
        Make("Gravity Sound", null, "GravitySound", typeof(AudioSource));
        Make("Button Sound", null, null, typeof(AudioSource));
        Make("Button Sound 2", null, null, typeof(AudioSource));
        for (int z = 0; z <= 40; z += 20)
            Place(Make("Block", null, "SafeGround"), 0, -1, z);
        Make("Background", null, null, typeof(MeshFilter), typeof(MainBGColor)).GetComponent<MeshFilter>().mesh.vertices = new Vector3[4];
        Make("LocalizationTesting", null, null, typeof(LocalizationTesting));

        // Later clones share the Player tag, which is why Runner() tells the original apart by
        // isClone.
        GameObject runner = Make("Runner", null, "Player", typeof(Animator), typeof(Rigidbody), typeof(CharacterMovement));
        var movement = runner.GetComponent<CharacterMovement>();
        movement.cameraHolder = holder.transform;
        movement.runTrail = Make("RunTrail", runner, null, typeof(ParticleSystem), typeof(CFX_ShurikenThreadFix)).transform;
        Make("RunTrailSparks", movement.runTrail.gameObject, null, typeof(ParticleSystem));
        movement.pathTrail = Place(Make("PathTrail", runner, null), 0, 0.1f, 0).transform;
        movement.blackTexture = new Texture2D(1, 1);
        movement.footStepSound = Make("Foot Step Sound", runner, null, typeof(AudioSource)).GetComponent<AudioSource>();
        movement.turnSound = Make("Turn Sound", runner, null, typeof(AudioSource)).GetComponent<AudioSource>();
        movement.coinCollectionSound = Make("Coin Sound", runner, null, typeof(AudioSource)).GetComponent<AudioSource>();
        movement.deathSound = Make("Death Sound", runner, null, typeof(AudioSource)).GetComponent<AudioSource>();

        foreach (string tag in triggerTags)
            Place(Make(tag, null, tag, typeof(Collider)), 0, 0, 30);
        // GravityZone alone is turned, 90 degrees about z, which points its up axis along -x.
        GameObject.FindGameObjectWithTag("GravityZone").transform.rotation = Quaternion.Euler(0, 0, 90);
    }

    /// <summary>
    /// Infinity needs only the camera rig, a runner driven by InfinityCharacterScript and a
    /// PlayerFall collider, left at the origin.
    /// </summary>
    public static void Infinity()
    {
        GameObject holder = Place(Make("CameraHolder", null, null), 0, 3, -6);
        Make("Runner", null, "Player", typeof(Animator), typeof(Rigidbody), typeof(InfinityCharacterScript))
            .GetComponent<InfinityCharacterScript>().cameraHolder = holder.transform;
        Make("PlayerFall", null, "PlayerFall", typeof(Collider));
    }
}
