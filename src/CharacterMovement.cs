/*
 * Runs a tap-to-turn runner: the first tap or Space starts a forward run, and each later one turns
 * the character 90 degrees, alternating left and right. Update moves the character and the
 * following camera. Trigger tags drive falls and respawns, coins and score, slow motion, a
 * tutorial pause, gravity zones and splitting into clones. The end zone leads to levitation, a
 * star rating saved to PlayerPrefs and the end screen. OnGUI draws a full-screen fade and ramps
 * AudioListener.volume. The pause, restart and menu coroutines use unscaled or real time, because
 * Time.timeScale may be 0 or slowed while they run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterMovement : MonoBehaviour
{
    /// <summary>
    /// Target forward speed in units per second; runSpeedActive ramps up to it and it also sets the
    /// run animation speed.
    /// </summary>
    public float runSpeed = 8f;
    public Transform cameraHolder;
    public Transform runTrail;
    public Transform pathTrail;

    /// <summary>
    /// Set by the first tap or Space; until then taps only dismiss the start screen and start the
    /// run.
    /// </summary>
    private bool gameActive;
    private bool goingLeft;
    private bool touched;
    private bool inTheEndZone;
    private bool isPaused;
    private bool userInteractionBlocked;
    private bool endZoneLevitation;
    private bool inTutorial;
    private bool tutorialDone;

    /// <summary>
    /// Speed actually applied each frame; it ramps toward runSpeed, is zeroed by DeadStop and
    /// stopCharacter, and decays in rampSpeedDown.
    /// </summary>
    private float runSpeedActive;
    /// <summary>
    /// Start records these as character position minus camera holder position, and Update keeps the
    /// holder at that same offset.
    /// </summary>
    private float initialCameraZ;
    private float initialCameraY;
    private float initialCameraX;
    /// <summary>
    /// Time.fixedDeltaTime and Time.maximumDeltaTime are static and outlive scene loads, so every
    /// exit from slow motion and every scene change writes these values back.
    /// </summary>
    private float originalFixedDeltaTime;
    private float originalMaximumDeltaTime;
    /// <summary>
    /// Starts at maxScore; each coin adds 1 and each fall takes 2, so it can go above 12 or below
    /// 0.
    /// </summary>
    private float currentScore;
    private float maxScore = 12f;
    private float originalCameraFOV;

    private Vector3 startPosition;
    private Vector3 initialCameraHolderPosition;
    private int travelOrientation;
    private Quaternion startRotation;
    private Animator theAnimator;
    private UnityStandardAssets.ImageEffects.DepthOfField dof;
    private bool switchingScenes;
    /// <summary>
    /// Alpha of the OnGUI overlay: it falls toward 0 to fade in and rises toward 1 while scenes
    /// switch.
    /// </summary>
    private float fadeAlpha = 1f;
    public Texture2D blackTexture;

    private GameObject screenControllerObject;
    private GameObject levelStartScreen;
    private GameObject gameOverlayScreen;
    private GameObject pauseScreen;
    private GameObject circularProgress;
    private GameObject endScreen;
    private GameObject loadScreen;
    private GameObject levelArtPanel;
    private GameObject[] endStars;
    private GameObject skipLevelButton;
    private GameObject unlockLevelsButton;

    public AudioSource footStepSound;
    private bool footStepsActive;
    public AudioSource turnSound;
    public AudioSource coinCollectionSound;
    public AudioSource deathSound;

    private bool whiteFade;
    private AudioSource generalSound;
    /// <summary>
    /// Set in Awake, so it points at whichever copy woke last, and that includes clones made by
    /// Instantiate.
    /// </summary>
    public static CharacterMovement instance;
    /// <summary>
    /// True only on copies made at a SplitZone; clones skip the camera, fade and scoring work, and
    /// PlayerFall destroys them.
    /// </summary>
    public bool isClone;
    /// <summary>
    /// Lets a clone split again at a later SplitZone once removeKinematic has run; the original's
    /// is set false when it splits.
    /// </summary>
    private bool allowSecondSplit;
    /// <summary>
    /// While set, a scene switch fades only the audio and leaves the overlay alpha where it is.
    /// </summary>
    private bool audioFadeOnly;

    /// <summary>
    /// While true, FixedUpdate replaces world gravity with a pull along the character's local down.
    /// </summary>
    private bool gravityShift = true;
    private bool onActionBox;
    private int keySoundIndex = 1;
    /// <summary>
    /// Read from the MusicActive pref; when it is 1, OnGUI holds AudioListener.volume at 0 and
    /// never raises it.
    /// </summary>
    private int musicActive;
    /// <summary>
    /// Index of the next entry of thumbnailTextures that animateEndLevelArt will show.
    /// </summary>
    private int currentThumbIndex;
    private int deathCount;
    public List<Texture2D> thumbnailTextures { get; set; }


    /// <summary>
    /// Runs before Start on every copy, clones included, so the screen references are set before
    /// retrieveAndAssignUIButtons uses them. It needs a GameObject named UIScreenController that
    /// carries a UIScreenController component.
    /// </summary>
    void Awake()
    {
        instance = this;
        thumbnailTextures = new List<Texture2D>();
        musicActive = PlayerPrefs.GetInt("MusicActive");
        screenControllerObject = GameObject.Find("UIScreenController");
        UIScreenController uiSc = screenControllerObject.GetComponent<UIScreenController>();
        levelStartScreen = uiSc.levelStartScreen;
        gameOverlayScreen = uiSc.gameOverlayScreen;
        pauseScreen = uiSc.pauseScreen;
        circularProgress = uiSc.circularProgress;
        endScreen = uiSc.endScreen;
        loadScreen = uiSc.loadScreen;
        levelArtPanel = uiSc.levelArtPanel;
        endStars = uiSc.endStars;
    }

    /// <summary>
    /// Draws a full-screen overlay on each repaint, for the original runner only, so clones never
    /// stack a second one. fadeAlpha starts at 1, fully black.
    /// </summary>
    void OnGUI()
    {
        // OnGUI runs for several events a frame; the fades step once, on the repaint.
        if (Event.current.type != EventType.Repaint) return;
        // Nothing is drawn for clones, so the overlay exists only once.
        if (!isClone)
        {
            // Fade in: with unscaled time the alpha drops 0.15 per real second, so going from 1 to
            // 0 takes about 6.7 s, and the fade goes on even while paused at timeScale 0.
            if (!switchingScenes)
            {
                if (fadeAlpha > 0.0f && !audioFadeOnly)
                {
                    fadeAlpha -= 0.15f * Time.unscaledDeltaTime;
                    fadeAlpha = Mathf.Clamp01(fadeAlpha);
                    // Volume rises at the same rate as the fade, so from 0 it reaches 1 in about
                    // 6.7 s; Start sets it to 0 for this reason.
                    if (AudioListener.volume < 1 && musicActive == 0)
                    AudioListener.volume +=  0.15f * Time.unscaledDeltaTime;
                }
                GUI.color = new Color(0, 0, 0, fadeAlpha);
            }
            else
            {
                // if we are trying to switch scenes
                if (fadeAlpha < 1 && !audioFadeOnly)
                {
                    // Fade out: alpha rises 0.4 per second, so going from 0 to 1 takes 2.5 s,
                    // while the volume falls 1 per second.
                    fadeAlpha += 0.4f * Time.unscaledDeltaTime;
                    fadeAlpha = Mathf.Clamp01(fadeAlpha);
                    AudioListener.volume -= 1f * Time.unscaledDeltaTime;
                }
                // goToMainMenu sets audioFadeOnly, so there only the sound fades and its load
                // screen stays visible under the white overlay.
                if (audioFadeOnly && musicActive == 0)
                {
                    AudioListener.volume -= 1f * Time.unscaledDeltaTime;
                }
                if (musicActive == 1)
                    AudioListener.volume = 0;
                if (whiteFade)
                GUI.color = new Color(1f, 1f, 1f, fadeAlpha);
                else
                GUI.color = new Color(0, 0, 0, fadeAlpha);
            }
            // Drawn every repaint, even at alpha 0; GUI.color tints blackTexture black or white.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
        }
    }

    /// <summary>
    /// Clones get their setup from Cloney instead, so only the original runs this block. Both still
    /// wire the UI buttons at the end.
    /// </summary>
    void Start()
    {
        Debug.Log("Start Level: " + Time.time);
        musicActive = PlayerPrefs.GetInt("MusicActive");

        if (!isClone)
        {
            if (musicActive == 1)
                AudioListener.volume = 0;

            // Each level starts with full marks; falls take 2 each and coins add 1.
            currentScore = maxScore;

            theAnimator = GetComponent<Animator>();
            // Offsets are taken before the camera is moved to the EndCube, so they describe the
            // scene's own camera placement.
            initialCameraZ = this.transform.position.z - cameraHolder.transform.position.z;
            initialCameraX = this.transform.position.x - cameraHolder.transform.position.x;
            initialCameraY = this.transform.position.y - cameraHolder.transform.position.y;
            // Saved before any slow motion so the later restores return to the scene's own time
            // step.
            originalFixedDeltaTime = Time.fixedDeltaTime;
            originalMaximumDeltaTime = Time.maximumDeltaTime;
            Time.timeScale = 1;
            startPosition = transform.position;
            startRotation = transform.rotation;
            initialCameraHolderPosition = cameraHolder.transform.position;
            GameObject ec = GameObject.FindGameObjectWithTag("EndCube");
            // Opening view: the camera sits 4 units above and 10 behind the EndCube, the depth of
            // field focuses on it, and moveCameraToHome later returns it. A scene with no object
            // tagged EndCube fails here.
            cameraHolder.transform.position = new Vector3(ec.transform.position.x, (ec.transform.position.y + 4), (ec.transform.position.z - 10f));

            dof = cameraHolder.GetComponentInChildren<UnityStandardAssets.ImageEffects.DepthOfField>();
            dof.focalTransform = ec.transform;
            StartCoroutine("moveCameraToHome");

            Camera cam = cameraHolder.GetComponentInChildren<Camera>();
            originalCameraFOV = cam.fieldOfView;


            // A private AudioSource for one-off clips such as the level-start sound.
            generalSound = gameObject.AddComponent<AudioSource>();

            gameOverlayScreen.SetActive(false);

            // Volume starts silent every time; OnGUI then raises it along with the fade in.
            AudioListener.volume = 0;
        }

        retrieveAndAssignUIButtons();
    }

    /// <summary>
    /// Reads input into the touched flag, acts on a tap or Space, then, once the run is on, moves
    /// the character, sets the end-zone camera and has the camera follow.
    /// </summary>
    void Update()
    {
        // Only the first touch counts, and only when it begins; held or moving fingers do nothing.
        if (Input.touchCount > 0 && !inTheEndZone && !userInteractionBlocked)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                // Touch y counts up from the bottom, so the top fifth of the screen is ignored.
                // With a 1000 px tall screen, only touches below y = 800 count.
                if (touch.position.y < Screen.height - (Screen.height / 5) && !isPaused)
                {
                    if (!gameActive)
                    {
                        touched = true;
                    }
                    else
                    {
                        touched = true;
                    }
                }
            }
        }

        // && binds tighter than ||, so this reads as (Space and not end zone and not paused) or
        // (touched and not end zone and not paused).
        if (Input.GetKeyDown("space") && !inTheEndZone && !isPaused || (touched && !inTheEndZone && !isPaused))
        {
            levelStartScreen.SetActive(false);
            touched = false;
            gameOverlayScreen.SetActive(true);

            if (!gameActive)
            {
                levelStartScreen.SetActive(false);
                gameOverlayScreen.SetActive(true);
                gameActive = true;
                footStepsActive = true;
                theAnimator.SetTrigger("Run");
                // Run animation speed scales linearly with runSpeed; at the default 8 it is (8 +
                // 5.5) / 14 ≈ 0.96.
                float animationSpeed = (1f / 14f) * runSpeed + 5.5f / 14f;
                theAnimator.speed = animationSpeed;

                if (dof.focalTransform != transform)
                    dof.focalTransform = transform;

                // level start sound
                string soundPath = "Sound/Sound FX/Sitar";
                generalSound.clip = Resources.Load(soundPath) as AudioClip;
                generalSound.Play();

                // UNITY/GOOGLE ANALYTICS
                Analytics.gua.sendEventHit("game-interaction", SceneManager.GetActiveScene().name.ToLower(), "level-start", -1);

                UnityEngine.Analytics.Analytics.CustomEvent("game-interaction",
                    new Dictionary<string, object>
                {
                    {"Level",SceneManager.GetActiveScene().name.ToLower() },
                    {"Action Type", "level-start"}
                });
            }
            else
            {
                // A tap during the tutorial slow motion ends it as well as turning.
                if (inTutorial)
                {
                    stopActiveTutorial();
                }
                // change orientation or reverse orientation
                if (!goingLeft)
                {
                    // The world-up rotations alternate -90 and +90, so successive taps make a
                    // zigzag and the heading returns after every two turns.
                    transform.Rotate(Vector3.up * -90, Space.World);
                    goingLeft = true;
                }
                else
                {
                    transform.Rotate(Vector3.up * 90, Space.World);
                    goingLeft = false;
                }
                turnSound.Play();
            }
        }

        if (gameActive)
        {
            // Stopped by name each active frame, which cancels the opening camera move once the
            // player starts; stopping by string works only because Start started it by string.
            StopCoroutine("moveCameraToHome");

            // In the end zone the camera stays where it is and turns toward the character,
            // narrowing its field of view toward 35 for the end screen.
            if (inTheEndZone)
            {
                Camera cameraInScene = cameraHolder.GetComponentInChildren<Camera>();
                Vector3 targetDirection = transform.position - cameraInScene.transform.position;
                float singleStep = Time.deltaTime * 2;
                Vector3 newDirection = Vector3.RotateTowards(cameraInScene.transform.forward, targetDirection, singleStep, 0.0f);

                // Calculate a rotation a step closer to the target and applies rotation to this object
                Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
                // Lerp at a 1.75 × deltaTime factor gives an eased turn that slows near the target
                // rotation.
                cameraInScene.transform.rotation = Quaternion.Lerp(cameraInScene.transform.rotation, targetRotation, Time.deltaTime * 1.75f);
                // this is just to zoom the camera out for the end screen...
                // Change the field of view of this camera to view the target
                cameraInScene.fieldOfView = Mathf.Lerp(cameraInScene.fieldOfView, 35, Time.deltaTime);
            }

            // speed up the player until it reaches the run speed
            if (!inTheEndZone)
            {
                // Speed grows 15 units per second, so going from 0 to the default 8 takes about
                // 0.53 s.
                if (runSpeedActive < runSpeed)
                {
                    runSpeedActive += Time.deltaTime * 15f;
                }
                else
                {
                    runSpeedActive = runSpeed;
                }
                // Clones skip the ramp and always run at full speed.
                if (isClone)
                {
                    runSpeedActive = runSpeed;
                }
            }
            // Movement is along the character's own forward, so the turns and the gravity-zone
            // rotations steer it.
            transform.Translate(Vector3.forward * Time.deltaTime * runSpeedActive);


            // reset the path trail effect
            if(!inTheEndZone)
                pathTrail.localPosition = Vector3.Lerp(pathTrail.localPosition, new Vector3(0.0f, 0.1f, 0.0f), Time.deltaTime * 16f);

            if (!isClone)
            {
                // The camera holder eases toward the character minus the offsets recorded in
                // Start; a factor of 6 × deltaTime makes it trail behind quick turns.
                cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, new Vector3(transform.position.x - initialCameraX, transform.position.y - initialCameraY, (transform.position.z - initialCameraZ)), Time.deltaTime * 6f);
            }
        }
    }

    /// <summary>
    /// Pulls the body toward its own local down with the strength of world gravity: first a force
    /// cancelling Physics.gravity × mass, then one of the same size along -transform.up. Gravity
    /// zones rotate the character, and that rotation changes which way it falls.
    /// </summary>
    void FixedUpdate()
    {
        // code for maintaining gravity shifts
        if (gravityShift)
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            Vector3 downF = (Physics.gravity * rb.mass);
            rb.AddForce(-downF);
            Vector3 localUp = this.transform.up;
            Vector3 desiredUpF = localUp * -downF.magnitude;
            rb.AddForce(desiredUpF);
        }
    }

    /// <summary>
    /// Each tag is checked in a separate if, so a GravityZone runs both of its blocks, first the
    /// sound and then the snap.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerFall"))
        {
            // With the shift off, FixedUpdate adds nothing; it stays off until a GravityZone
            // trigger sets it true again.
            gravityShift = false;
            if (isClone)
            {
                Destroy(gameObject);
            }
            else
            {
                // A fall from the end zone first undoes the slow motion so the respawned run is at
                // normal speed.
                if (inTheEndZone)
                {
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = originalFixedDeltaTime;
                    Time.maximumDeltaTime = originalMaximumDeltaTime;
                    inTheEndZone = false;
                }
                // A fall costs 2 points, so with maxScore 12 two falls leave 8, which still earns
                // two stars.
                currentScore--;
                currentScore--;
                deathCount++;
                // Started by name; the respawn runs after the next physics step.
                StartCoroutine("movePlayerBackHome");
            }
        }

        if (other.CompareTag("EndZone"))
        {
            // Unparenting the path trail leaves it in place while the character goes on alone.
            pathTrail.parent = null;
            gameOverlayScreen.SetActive(false);
            // Slows time to 0.3 and scales the physics time step with it.
            startSlowMotion(0.3f);
            inTheEndZone = true;

            Analytics.gua.sendEventHit("game-event", SceneManager.GetActiveScene().name.ToLower(), "level-complete", -1);

            UnityEngine.Analytics.Analytics.CustomEvent("game-event",
                new Dictionary<string, object>
            {
                    {"Level",SceneManager.GetActiveScene().name.ToLower() },
                    {"Action Type", "level-complete"}
            });

        }

        if (other.CompareTag("FlyTrigger"))
        {
            theAnimator.SetBool("EndScene", true);
        }

        if (other.CompareTag("RampStop"))
        {
            StartCoroutine(rampSpeedDown(0, 0.2f));
        }

        if (other.CompareTag("LevitateZone"))
        {
            // Levitates from the current height, drops all SafeGround blocks 20 units, and starts
            // the end screen with its saved score and rating.
            StartCoroutine(levitatePlayer(transform.position.y));
            GameObject[] blocksOnGround = GameObject.FindGameObjectsWithTag("SafeGround");
            foreach(GameObject block in blocksOnGround)
                StartCoroutine(dropBlock(block.transform, new Vector3(block.transform.position.x, (block.transform.position.y - 20), block.transform.position.z)));

            StartCoroutine(fadeInEndScreen());
        }

        if (other.CompareTag("Collect"))
        {
            coinCollectionSound.Play();
            // Score can go above maxScore; the three-star check in fadeInEndScreen only needs it
            // at 12 or more.
            currentScore++;
        }

        if (other.CompareTag("DeadStop"))
        {
            runSpeedActive = 0;
        }

        // tutorial ramp
        if (other.CompareTag("TutorialSlomo"))
        {
            // Until TutorialCompleted is hit, the ramp slows time to 0.05, zooms in and shows the
            // tutorial screen's CanvasGroup; a tap or TutorialStop ends it.
            if (!tutorialDone)
            {
                inTutorial = true;
                startSlowMotion(0.05f);
                StopCoroutine("cameraZoomOutTutorial");
                StartCoroutine("cameraZoomTutorial");
                gameOverlayScreen.SetActive(false);
                CanvasGroup tutorialScreen = GameObject.FindGameObjectWithTag("TutorialScreen").GetComponent<CanvasGroup>();
                tutorialScreen.alpha = 1;
            }
        }

        if (other.CompareTag("TutorialStop"))
        {
            if (!tutorialDone)
            {
                stopActiveTutorial();
            }
        }

        if (other.CompareTag("TutorialCompleted"))
        {
            tutorialDone = true;
        }

        // Zeroing velocity makes the portal exit start from rest.
        if (other.CompareTag("Portal"))
        {
            GameObject portalSound = GameObject.FindGameObjectWithTag("PortalSound");
            AudioSource audio = portalSound.GetComponent<AudioSource>();
            audio.Play();
            Rigidbody rb = GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
        }

        // Needs an object tagged GravitySound with an AudioSource.
        if (other.CompareTag("GravityZone"))
        {
            GameObject gravitySound = GameObject.FindGameObjectWithTag("GravitySound");
            AudioSource audio = gravitySound.GetComponent<AudioSource>();
            audio.Play();
        }
        // The original always splits here. A clone splits only after its removeKinematic delay, so
        // a fresh clone spawned inside this same trigger does not split again at once.
        if (other.CompareTag("SplitZone"))
        {
            if (!isClone)
            {
                // The copy receives Cloney right away and turns 15 degrees one way while this one
                // turns 15 degrees the other, so the two leave 30 degrees apart.
                GameObject cloner = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
                cloner.SendMessage("Cloney", goingLeft);
                transform.Rotate(Vector3.up * 15f, Space.Self);
                allowSecondSplit = false;
            }
            if (allowSecondSplit)
            {
                GameObject cloner = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
                cloner.SendMessage("Cloney", goingLeft);
                transform.Rotate(Vector3.up * 15f, Space.Self);
            }
        }

        // Snaps the character onto the zone's position and rotation, which resets its local down
        // for FixedUpdate.
        if (other.CompareTag("GravityZone"))
        {
            gravityShift = true;

            transform.rotation = other.transform.rotation;
            transform.position = other.transform.position;
        }
    }

    /// <summary>
    /// Called by SendMessage on a new copy right after Instantiate, so isClone is already true when
    /// the copy's Start runs and skips its setup.
    /// </summary>
    public void Cloney(bool passedBoolean)
    {
        isClone = true;
        gameActive = true;
        theAnimator = GetComponent<Animator>();
        theAnimator.Play("Run", -1, 0f);
        // Pairs with the +15 turn on the original to split the two paths.
        transform.Rotate(Vector3.up * -15f, Space.Self);
        Rigidbody rb = GetComponent<Rigidbody>();
        // Kinematic for 0.2 s, so physics does not act on the copy while it overlaps the original.
        rb.isKinematic = true;
        // The clone's turn state is inverted, so the same tap turns the two copies in opposite
        // directions and their paths mirror each other.
        goingLeft = !passedBoolean;
        StartCoroutine("removeKinematic");
    }

    /// <summary>
    /// After 0.2 s of scaled time, physics takes over again and the clone may split at later
    /// SplitZones.
    /// </summary>
    IEnumerator removeKinematic()
    {
        yield return new WaitForSeconds(0.2f);
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        allowSecondSplit = true;
        yield return true;
    }

    /// <summary>
    /// Waiting one physics step keeps the rigidbody from undoing the teleport. The character goes
    /// back to its start pose and zero velocity, and the path trail is pushed far below and aside
    /// so it does not draw a line to the start.
    /// </summary>
    IEnumerator movePlayerBackHome()
    {
        yield return new WaitForFixedUpdate();
        transform.position = new Vector3(startPosition.x, startPosition.y - 100f, startPosition.z);
        transform.position = startPosition;
        transform.rotation = startRotation;
        goingLeft = false;
        pathTrail.transform.localPosition = new Vector3(pathTrail.transform.localPosition.x - 10f, pathTrail.transform.localPosition.y - 500f, pathTrail.transform.localPosition.z);
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        deathSound.Play();
        yield return true;
    }

    /// <summary>
    /// Undoes the tutorial: normal time, zoom back to the original field of view, and overlay on
    /// with the tutorial screen hidden. The zoom coroutines are started and stopped by string,
    /// because StopCoroutine with a string matches only coroutines started that way.
    /// </summary>
    void stopActiveTutorial()
    {
        stopSlowMotion();
        StopCoroutine("cameraZoomTutorial");
        StartCoroutine("cameraZoomOutTutorial");
        gameOverlayScreen.SetActive(true);
        CanvasGroup tutorialScreen = GameObject.FindGameObjectWithTag("TutorialScreen").GetComponent<CanvasGroup>();
        tutorialScreen.alpha = 0;
        inTutorial = false;
    }

    /// <summary>
    /// Public hooks for action boxes. onActionBox lets tvOSPause pause even while the run is
    /// stopped.
    /// </summary>
    public void stopCharacter()
    {
        runSpeedActive = 0;
        gameActive = false;
        theAnimator.SetTrigger("Stop");
        onActionBox = true;
    }

    public void startCharacter()
    {
        gameActive = true;
        theAnimator.SetTrigger("Run");
        onActionBox = false;
    }

    /// <summary>
    /// The 0.2 s wait is in scaled time, so slow motion makes it longer.
    /// </summary>
    IEnumerator endTheLevel()
    {
        Time.fixedDeltaTime = originalFixedDeltaTime;
        Time.maximumDeltaTime = originalMaximumDeltaTime;
        yield return new WaitForSeconds(0.2f);
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// StartCoroutine runs rampTimeDownToPitch up to its first yield at once, so timeScale is
    /// already the new value on the next lines. Dividing by 1/timeScale then multiplies the time
    /// steps by it: a fixedDeltaTime of 0.02 at 0.3 becomes 0.006, which keeps the same number of
    /// physics steps per real second.
    /// </summary>
    void startSlowMotion(float pitch)
    {
        StartCoroutine(rampTimeDownToPitch(pitch, 0.1f));
        Time.fixedDeltaTime /= 1f / Time.timeScale;
        Time.maximumDeltaTime /= 1f / Time.timeScale;
    }

    /// <summary>
    /// The only exit from slow motion apart from the fall, restart, menu and endTheLevel paths,
    /// which write the same values.
    /// </summary>
    void stopSlowMotion()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = originalFixedDeltaTime;
        Time.maximumDeltaTime = originalMaximumDeltaTime;
    }

    /// <summary>
    /// Sets timeScale at once; rampSpeed has no effect.
    /// </summary>
    IEnumerator rampTimeDownToPitch(float timeScale, float rampSpeed)
    {
        Time.timeScale = timeScale;
        yield return true;
    }

    /// <summary>
    /// Exponential slowdown: each frame cuts runSpeedActive by a fraction of deltaTime / 0.2, about
    /// 8% a frame at 60 fps. Once it is under 0.01 it is set to 0 and the run trail's particles
    /// stop.
    /// </summary>
    IEnumerator rampSpeedDown(float value, float rampSpeed)
    {
        while (runSpeedActive > 0.01)
        {
            runSpeedActive = Mathf.Lerp(runSpeedActive, 0, Time.deltaTime / 0.2f);
            yield return null;
        }
        runSpeedActive = 0;
        ParticleSystem particles = runTrail.GetComponent<ParticleSystem>();
        particles.Stop();
        yield return true;
    }

    /// <summary>
    /// Turns off built-in gravity and eases the character toward a point 0.75 above originalY, over
    /// the EndCube's x and z; the loop ends once y passes that height.
    /// </summary>
    IEnumerator levitatePlayer(float originalY)
    {
        float levitateHeight = 0.75f;
        Rigidbody rb = transform.GetComponent<Rigidbody>();
        rb.useGravity = false;
        GameObject endCube = GameObject.FindGameObjectWithTag("EndCube");
        while (transform.position.y < originalY + levitateHeight)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(endCube.transform.position.x, originalY + levitateHeight, endCube.transform.position.z), Time.deltaTime * 2f);
            yield return null;
        }
        endZoneLevitation = true;
        yield return true;
    }

    void OnCollisionExit(Collision collisionInfo)
    {
    }

    /// <summary>
    /// After 0.1 s, each block eases 0.5 × deltaTime of the remaining distance per frame. Unity's
    /// Vector3 == allows a tiny tolerance, which lets the loop end.
    /// </summary>
    IEnumerator dropBlock(Transform block, Vector3 dropPosition)
    {
        yield return new WaitForSeconds(0.1f);
        Quaternion targetRotation = Quaternion.Euler(0, block.rotation.eulerAngles.y, block.rotation.eulerAngles.z);
        while (block.position != dropPosition)
        {
            block.position = Vector3.Lerp(block.position, dropPosition, Time.deltaTime * 0.5f);
            yield return null;
        }
    }

    /// <summary>
    /// The opening view stays on the EndCube for 3 s of scaled time. The camera then eases back
    /// until its z is within 0.15 of the holder's original z; Update stops this once the run
    /// starts.
    /// </summary>
    IEnumerator moveCameraToHome()
    {
        yield return new WaitForSeconds(3f);
        dof.focalTransform = transform;
        while ((cameraHolder.transform.position.z - initialCameraHolderPosition.z) > 0.15f)
        {
            cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, initialCameraHolderPosition, Time.deltaTime * 1f);
            yield return null;
        }
    }

    /// <summary>
    /// Linear move from source to target over overTime seconds of scaled time, then snapped to
    /// target.
    /// </summary>
    IEnumerator moveCameraObject(Vector3 source, Vector3 target, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            cameraHolder.transform.position = Vector3.Lerp(source, target, (Time.time - startTime) / overTime);
            yield return null;
        }
        cameraHolder.transform.position = target;
    }

    public void footStep()
    {

    }

    /// <summary>
    /// The pause control's second action: while playing or on an action box and not yet paused, it
    /// pauses; in every other case, including when already paused, it leaves for the main menu.
    /// </summary>
    public void tvOSPause()
    {
        Debug.Log("Pause Game!");
        if ((!isPaused && gameActive && !inTheEndZone) ||
            (!isPaused && onActionBox && !inTheEndZone))
        {
            Time.timeScale = 0;
            pauseScreen.SetActive(true);
            gameOverlayScreen.SetActive(false);
            isPaused = true;

            Analytics.gua.sendEventHit("ui-interaction", "pause-game", SceneManager.GetActiveScene().name.ToLower(), -1);

            UnityEngine.Analytics.Analytics.CustomEvent("ui-interaction",
                new Dictionary<string, object>
            {
                    {"Level",SceneManager.GetActiveScene().name.ToLower() },
                    {"Action Type", "pause-game"}
            });

            AudioSource sound = GameObject.Find("Button Sound").GetComponent<AudioSource>();
            sound.Play();
        }
        else
        {
            StartCoroutine(goToMainMenu());
            AudioSource sound = GameObject.Find("Button Sound 2").GetComponent<AudioSource>();
            sound.Play();
        }
    }

    /// <summary>
    /// Pausing sets timeScale to 0 at once. Resuming goes through unPauseGame, which uses unscaled
    /// time because scaled time is frozen.
    /// </summary>
    public void togglePause()
    {
        if (!isPaused)
        {
            Time.timeScale = 0;
            pauseScreen.SetActive(true);
            gameOverlayScreen.SetActive(false);
            isPaused = true;

            Analytics.gua.sendEventHit("ui-interaction", "pause-game", SceneManager.GetActiveScene().name.ToLower(), -1);

            UnityEngine.Analytics.Analytics.CustomEvent("ui-interaction",
                new Dictionary<string, object>
            {
                    {"Level",SceneManager.GetActiveScene().name.ToLower() },
                    {"Action Type", "pause-game"}
            });

            SkipLevelController.instance.showAvailableButtons();
        }
        else
        {
            StartCoroutine(unPauseGame());
        }
    }

    /// <summary>
    /// A 2 s countdown with the pause screen hidden: the circle's fill drains by unscaledDeltaTime
    /// / 2 each frame, about 1 to 0. It is then refilled for next time before time resumes.
    /// </summary>
    IEnumerator unPauseGame()
    {
        float startTime = Time.unscaledTime;
        float resumeDelay = 2f;
        circularProgress.SetActive(true);
        Image circleBar = circularProgress.GetComponent<Image>();
        pauseScreen.SetActive(false);
        while (Time.unscaledTime < (startTime + resumeDelay))
        {
            float transition = Time.unscaledDeltaTime / resumeDelay;
            circleBar.fillAmount -= transition;
            yield return null;
        }
        circleBar.fillAmount = 1f;
        circularProgress.SetActive(false);
        gameOverlayScreen.SetActive(true);
        Time.timeScale = 1f;
        isPaused = false;
        yield return true;
    }

    /// <summary>
    /// Stars come from thirds of maxScore, 4 each: one star always, a second at 8 or more and a
    /// third at 12 or more. A score of 9 gives a rating of 2.
    /// </summary>
    IEnumerator fadeInEndScreen()
    {
        float startInterval = maxScore / 3;
        GameObject star2 = endStars[1];
        GameObject star3 = endStars[2];
        int rating = 1;
        if (currentScore >= (startInterval * 2))
        {
            star2.SetActive(true);
            rating++;
        }
        if (currentScore >= (startInterval * 3))
        {
            star3.SetActive(true);
            rating++;
        }

        // save current level score
        float savedScore = PlayerPrefs.GetFloat(Application.loadedLevelName + "Score");
        int savedRating = PlayerPrefs.GetInt(Application.loadedLevelName + "Rating");
        // PlayerPrefs returns 0 for missing keys, so the first clear always saves; after that only
        // higher scores and ratings overwrite.
        if (savedScore < currentScore)
            PlayerPrefs.SetFloat(Application.loadedLevelName + "Score", currentScore);
        if (savedRating < rating)
            PlayerPrefs.SetInt(Application.loadedLevelName + "Rating", rating);


        // Scaled time, so slow motion stretches this wait.
        yield return new WaitForSeconds(1.5f);

        levelArtPanel.SetActive(false);

        float startTime = Time.unscaledTime;
        float fadeTime = 2f;
        endScreen.SetActive(true);
        CanvasGroup cg = endScreen.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        // The end screen fades from 0 to about 1 over 2 s of unscaled time.
        while (Time.unscaledTime < (startTime + fadeTime))
        {
            float transition = Time.unscaledDeltaTime / fadeTime;
            cg.alpha += transition;
            yield return null;
        }

        // save level unlock state
        int activatedLevels = PlayerPrefs.GetInt("ActivatedLevels");
        string activatedLevelString = Application.loadedLevelName.Replace("Level", string.Empty);
        // The scene name must be "Level" followed by a number; "Level5" gives 5, and any other
        // name makes int.Parse throw.
        int currentLevelNumber = int.Parse(activatedLevelString);
        // Unlocks one more level only when the one just cleared is at or past the highest
        // unlocked, with at most 12 unlocked.
        if (activatedLevels <= currentLevelNumber)
        {
            if(activatedLevels < 12)
                activatedLevels++;
            PlayerPrefs.SetInt("ActivatedLevels", activatedLevels);
        }

       yield return true;
    }

    /// <summary>
    /// Setting switchingScenes makes OnGUI fade to black and lower the volume during the wait. The
    /// time settings are restored before the reload because they are static and carry over.
    /// </summary>
    public IEnumerator restartLevel()
    {
        Analytics.gua.sendEventHit("ui-interaction", "restart-level", SceneManager.GetActiveScene().name.ToLower(), -1);

        UnityEngine.Analytics.Analytics.CustomEvent("ui-interaction",
                new Dictionary<string, object>
            {
                    {"Level",SceneManager.GetActiveScene().name.ToLower() },
                    {"Action Type", "restart-level"}
            });

        switchingScenes = true;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));
        Time.fixedDeltaTime = originalFixedDeltaTime;
        Time.maximumDeltaTime = originalMaximumDeltaTime;
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
        yield return true;
    }

    /// <summary>
    /// The load screen fades in at 2 per unscaled second and snaps to 1 within 0.01.
    /// WaitForEndOfFrame is not tied to timeScale, so this also runs from the pause menu.
    /// </summary>
    public IEnumerator goToMainMenu()
    {
        Debug.Log("Go to Menu");
        loadScreen.SetActive(true);
        CanvasGroup cg = loadScreen.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        while (cg.alpha < 0.99f)
        {
            cg.alpha += (Time.unscaledDeltaTime * 2);

            if (1 - cg.alpha < 0.01f)
            {
                cg.alpha = 1f;
            }
            yield return new WaitForEndOfFrame();
        }
        // White overlay with audio fade only; the load screen is already fully shown.
        whiteFade = true;
        audioFadeOnly = true;
        switchingScenes = true;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));
        Time.fixedDeltaTime = originalFixedDeltaTime;
        Time.maximumDeltaTime = originalMaximumDeltaTime;
        Time.timeScale = 1;
        // Sets this flag on ApplicationModel before loading the MainMenu scene.
        ApplicationModel.loadMenuSelect = true;
        SceneManager.LoadScene("MainMenu");
        yield return true;
    }
    /// <summary>
    /// Real time is used because timeScale is 0.05 during the tutorial. The field of view eases
    /// toward 35 for one real second.
    /// </summary>
    IEnumerator cameraZoomTutorial()
    {
        float start = Time.realtimeSinceStartup;
        float time = 1f;
        Camera cameraObj = cameraHolder.GetComponentInChildren<Camera>();
        while (Time.realtimeSinceStartup < (start + time))
        {
            cameraObj.fieldOfView = Mathf.Lerp(cameraObj.fieldOfView, 35, Time.unscaledDeltaTime * time);
            yield return null;
        }
        yield return true;
    }

    /// <summary>
    /// Eases back to the field of view saved in Start for half a real second, moving 2 ×
    /// unscaledDeltaTime of the gap each frame.
    /// </summary>
    IEnumerator cameraZoomOutTutorial()
    {
        float start = Time.realtimeSinceStartup;
        float time = 0.5f;
        Camera cameraObj = cameraHolder.GetComponentInChildren<Camera>();
        while (Time.realtimeSinceStartup < (start + time))
        {
            cameraObj.fieldOfView = Mathf.Lerp(cameraObj.fieldOfView, originalCameraFOV, Time.unscaledDeltaTime / time);
            yield return null;
        }
        yield return true;
    }

    /// <summary>
    /// Simulates a tap after a scaled delay; on the next Update it starts the run or turns, as a
    /// tap would.
    /// </summary>
    IEnumerator delayLevelStart(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        touched = true;
        yield return true;
    }

    /// <summary>
    /// Lets other code inject a tap, under the same pause, end-zone and blocked checks as real
    /// touches.
    /// </summary>
    public void triggerTouchInput()
    {
        if(!isPaused && !inTheEndZone && !userInteractionBlocked)
            touched = true;
    }

    /// <summary>
    /// Adds a StandaloneInputModule to the EventSystem object each call. It then finds the pause,
    /// overlay and end buttons by tag and binds them to pause, restart, menu and share actions.
    /// </summary>
    public void retrieveAndAssignUIButtons()
    {
        GameObject modHolder = GameObject.Find("EventSystem");
        modHolder.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        // FindGameObjectWithTag only finds active objects, so the screens holding the buttons are
        // switched on for the lookups and off again afterwards; a clone, made mid-run, leaves the
        // game overlay on.
        pauseScreen.SetActive(true);
        gameOverlayScreen.SetActive(true);
        endScreen.SetActive(true);
        Button exitBtn = GameObject.FindGameObjectWithTag("PauseExitButton").GetComponent<Button>();
        Button resumeBtn = GameObject.FindGameObjectWithTag("PauseResumeButton").GetComponent<Button>();
        Button pauseRestartBtn = GameObject.FindGameObjectWithTag("PauseRestartButton").GetComponent<Button>();
        Button gamePauseBtn = GameObject.FindGameObjectWithTag("GamePauseButton").GetComponent<Button>();
        Button endRestartBtn;
        Button endContinueBtn = GameObject.FindGameObjectWithTag("EndContinueButton").GetComponent<Button>();
        Button endPictureBtn;


        // Captured before the listeners so the picture button can start its shareImage coroutine.
        GameCameraControl gameCam = cameraHolder.GetComponentInChildren<GameCameraControl>();
        exitBtn.onClick.AddListener(() =>
        {
            StartCoroutine(goToMainMenu());
        });
        resumeBtn.onClick.AddListener(() =>
        {
            togglePause();
        });
        pauseRestartBtn.onClick.AddListener(() =>
        {
            StartCoroutine(restartLevel());
        });
        gamePauseBtn.onClick.AddListener(() =>
        {
            togglePause();
        });
        endContinueBtn.onClick.AddListener(() =>
        {
            StartCoroutine(goToMainMenu());
        });
        endRestartBtn = GameObject.FindGameObjectWithTag("EndRestartButton").GetComponent<Button>();
        endRestartBtn.onClick.AddListener(() =>
        {
            StartCoroutine(restartLevel());
        });
        endPictureBtn = GameObject.FindGameObjectWithTag("EndPictureButton").GetComponent<Button>();
        endPictureBtn.onClick.AddListener(() =>
        {
            StartCoroutine(gameCam.shareImage());
        });

        pauseScreen.SetActive(false);
        gameOverlayScreen.SetActive(isClone);
        endScreen.SetActive(false);
    }

    public void videoThumbAction()
    {
    }

    void setEndLevelArt()
    {
        GameObject holder = GameObject.FindWithTag("MainCamera");
    }
    /// <summary>
    /// Shows the current thumbnail as a sprite pivoted at its bottom-left, then moves the index on
    /// with wrap-around; with 3 textures the order is 0, 1, 2, 0. An empty list throws on the
    /// indexer.
    /// </summary>
    void animateEndLevelArt()
    {
        Texture2D img = thumbnailTextures[currentThumbIndex];
        GameObject holder = GameObject.FindWithTag("LevelArtHolder");
        holder.GetComponent<Image>().sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0, 0));
        if (currentThumbIndex < thumbnailTextures.Count - 1)
            currentThumbIndex++;
        else
            currentThumbIndex = 0;
    }
}
