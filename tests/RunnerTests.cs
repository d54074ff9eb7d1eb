/*
 * Runs Level1 through the example's commands and checks the runner's gameplay: the opening camera
 * sweep, starting and turning, coins and falls, the slow-motion finish with its score, stars and
 * unlocks, the tutorial, splitting, the effect zones, pause and resume, the skip and unlock
 * buttons, messages, and restarting or exiting. Each test reloads the scene with fresh prefs, so
 * values saved by one test never reach the next. Outcomes are read from the scene objects, Time
 * and PlayerPrefs, and the sounds are read from the printed output.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Play;

public class RunnerTests
{
    /// <summary>
    /// Wait used after LevitateZone throughout to get from the start of the level end to the shown
    /// end screen.
    /// </summary>
    const string finish = "wait 7.2";

    /// <summary>
    /// One character per end star, '*' when active and '-' otherwise, so two of three lit reads
    /// "**-".
    /// </summary>
    static string Stars => string.Concat(UI.endStars.Select(s => s.activeSelf ? '*' : '-'));

    [Fact]
    public void LevelOpensOnTheEndCubeAndEasesBackToTheRunner()
    {
        // At 1 s the camera is still held over the end cube while the GUI alpha and listener
        // volume are part-way up.
        Scene("Level1", "wait 1");
        DepthOfField dof = CameraHolder.GetComponentInChildren<DepthOfField>();
        Near(new Vector3(0, 4, 50), CameraHolder.position);
        Assert.Equal("EndCube", dof.focalTransform.name);
        Assert.InRange(GUI.color.a, 0.8f, 0.9f);
        Assert.InRange(AudioListener.volume, 0.1f, 0.2f);
        // At 2.9 s the camera has not moved yet; by 3.9 s focus is back on the runner and the
        // camera has come nearer.
        Run("wait 1.9");
        Near(new Vector3(0, 4, 50), CameraHolder.position);
        Run("wait 1");
        Assert.Equal("Runner", dof.focalTransform.name);
        Assert.InRange(CameraHolder.position.z, 0, 40);
    }

    [Fact]
    public void TapBelowTheTopFifthStartsTheRunAndPressesTurnOneWayThenBack()
    {
        // A tap at height 900 leaves the start screen up, while one at height 100 starts the run.
        Scene("Level1", "tap 100 900", "wait 1");
        Assert.True(UI.levelStartScreen.activeSelf);
        Run("tap 100 100", "wait 1");
        Assert.False(UI.levelStartScreen.activeSelf);
        Assert.True(UI.gameOverlayScreen.activeSelf);
        float z = Runner.position.z;
        Run("wait 0.5");
        // A 4-unit gain in 0.5 s, checked to one decimal, works out to about 8 units a second.
        Assert.Equal(4, Runner.position.z - z, 1);
        Near(Runner.position + new Vector3(0, 3, -6), CameraHolder.position, 1.5f);
        Run("space");
        Near(new Vector3(-1, 0, 0), Runner.forward);
        Run("space");
        Near(Vector3.forward, Runner.forward);
    }

    [Fact]
    public void CoinAddsAPointAndAFallRespawnsAtTheStartForTwoPoints()
    {
        // Collecting a coin and then falling: the level end below scores 12 − 2 + 1 = 11, so the
        // fall costs two points and the coin adds one.
        Scene("Level1", "space", "wait 1", "enter Collect", "enter PlayerFall");
        Assert.InRange(Runner.position.z, 0, 0.5f);
        Assert.Contains("Sound plays: Coin Sound", printed.ToString());
        Assert.Contains("Sound plays: Death Sound", printed.ToString());
        Run("enter EndZone", "enter LevitateZone", finish);
        Assert.Equal(11f, PlayerPrefs.GetFloat("Level1Score"));
    }

    [Theory]
    [InlineData(0, 3, "***")]
    [InlineData(2, 2, "**-")]
    [InlineData(3, 1, "*--")]
    public void LevelEndSlowsTimeLiftsTheRunnerAndRatesTheScore(int falls, int rating, string stars)
    {
        // Rows trace 12 − 2·falls: no falls give 12 and three stars, two give 8 and two stars,
        // three give 6 and one star.
        Scene("Level1", "space");
        for (int i = 0; i < falls; i++) Run("enter PlayerFall");
        Run("enter EndZone");
        Assert.Equal(0.3f, Time.timeScale);
        Run("enter LevitateZone", "wait 1");
        Assert.InRange(Runner.position.y, 0.2f, 0.75f);
        // Every SafeGround object has dropped below −1.5 while the runner is being lifted.
        Assert.All(GameObject.FindGameObjectsWithTag("SafeGround"), b => Assert.True(b.transform.position.y < -1.5f));
        Run("wait 6.2");
        Assert.True(UI.endScreen.activeSelf);
        Assert.False(UI.levelArtPanel.activeSelf);
        Assert.Equal(1, UI.endScreen.GetComponent<CanvasGroup>().alpha, 1);
        Assert.Equal(stars, Stars);
        Assert.Equal(12 - 2 * falls, PlayerPrefs.GetFloat("Level1Score"));
        Assert.Equal(rating, PlayerPrefs.GetInt("Level1Rating"));
        // Prefs are cleared on load, so one unlocked level is what finishing the first level
        // leaves.
        Assert.Equal(1, PlayerPrefs.GetInt("ActivatedLevels"));
    }

    [Fact]
    public void ALowerScoreKeepsTheBestScoreAndRating()
    {
        Scene("Level1", "space", "enter EndZone", "enter LevitateZone", finish);
        // The second run with two falls scores 8 and shows its own two stars, but the saved best
        // score of 12 and rating of 3 are kept.
        Run("scene Level1", "space", "enter PlayerFall", "enter PlayerFall", "enter EndZone", "enter LevitateZone", finish);
        Assert.Equal("**-", Stars);
        Assert.Equal(12f, PlayerPrefs.GetFloat("Level1Score"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level1Rating"));
    }

    [Theory]
    [InlineData("Level1", 3, 3)]
    [InlineData("Level12", 11, 12)]
    [InlineData("Level12", 12, 12)]
    public void FinishingUnlocksOnlyFromTheHighestUnlockedLevelAndNeverPastTwelve(string level, int before, int after)
    {
        // Gives Level12 the same builder as Level1; Register replaces an existing entry by name,
        // so repeating this across tests never adds a duplicate.
        PlayerLoop.Register("Level12", Program.Level1);
        Scene(level);
        // Set after the load, so the value that counts is the one present when the run finishes.
        PlayerPrefs.SetInt("ActivatedLevels", before);
        Run("space", "enter EndZone", "enter LevitateZone", finish);
        Assert.Equal(after, PlayerPrefs.GetInt("ActivatedLevels"));
    }

    [Fact]
    public void TutorialSlowsTimeUntilATapOrItsStopAndActsNoMoreOnceCompleted()
    {
        // Slow motion at 0.05 with a narrowed field of view and the tutorial screen fully shown; a
        // tap returns each to normal.
        Scene("Level1", "space", "enter TutorialSlomo", "wait 1");
        Camera camera = CameraHolder.GetComponentInChildren<Camera>();
        CanvasGroup screen = GameObject.FindGameObjectWithTag("TutorialScreen").GetComponent<CanvasGroup>();
        Assert.Equal(0.05f, Time.timeScale);
        Assert.InRange(camera.fieldOfView, 35, 50);
        Assert.Equal(1, screen.alpha);
        Run("tap 100 100", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(camera.fieldOfView, 52, 60);
        Assert.Equal(0, screen.alpha);
        // Stop straight after slow motion leaves time at 1, and after TutorialCompleted a new
        // slow-motion zone has no effect.
        Run("enter TutorialSlomo", "enter TutorialStop");
        Assert.Equal(1, Time.timeScale);
        Run("enter TutorialCompleted", "enter TutorialSlomo");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, screen.alpha);
    }

    [Fact]
    public void SplitMakesACloneThirtyDegreesApartThatTurnsTheOtherWayAndDiesOnAFall()
    {
        Scene("Level1", "space", "wait 1", "enter SplitZone", "wait 0.1");
        Assert.True(UI.gameOverlayScreen.activeSelf);
        Transform original = Runner;
        Transform clone = GameObject.FindGameObjectsWithTag("Player").Single(r => r.transform != original).transform;
        // Converts the angle between the two forward vectors to degrees and checks it is 30 to one
        // decimal.
        Assert.Equal(30, Math.Acos(Vector3Dot(original.forward, clone.forward)) * 180 / Math.PI, 1);
        Run("space");
        Assert.True(original.forward.x < -0.9f && clone.forward.x > 0.9f);
        Run("enter PlayerFall");
        // Falling removes the clone, so the original is the only object still tagged Player.
        Assert.Same(original.gameObject, Assert.Single(GameObject.FindGameObjectsWithTag("Player")));
    }

    /// <summary>
    /// Clamped to [−1, 1] because rounding can push the dot of two unit vectors just past 1, where
    /// Math.Acos returns NaN.
    /// </summary>
    static double Vector3Dot(Vector3 a, Vector3 b) => Math.Clamp(a.x * b.x + a.y * b.y + a.z * b.z, -1, 1);

    [Fact]
    public void ZonesMoveTurnSoundAndStopTheRunner()
    {
        Scene("Level1", "space", "wait 1", "enter GravityZone");
        Near(new Vector3(0, 0, 30), Runner.position, 0.2f);
        Near(new Vector3(-1, 0, 0), Runner.up);
        // Sets a known nonzero velocity, so the zero read after Portal and FlyTrigger shows that
        // they cleared it.
        Runner.GetComponent<Rigidbody>().velocity = Vector3.up;
        Run("enter Portal", "enter FlyTrigger");
        Assert.Equal(Vector3.zero, Runner.GetComponent<Rigidbody>().velocity);
        Assert.True(Runner.GetComponent<Animator>().parameters["EndScene"]);
        Assert.Contains("Sound plays: Gravity Sound", printed.ToString());
        Assert.Contains("Sound plays: Portal Sound", printed.ToString());
        float z = Runner.position.z;
        Run("enter DeadStop");
        // DeadStop holds the runner: it moves less than 0.01 along z.
        Assert.InRange(Runner.position.z - z, 0, 0.01f);
        ParticleSystem trail = Runner.GetComponent<CharacterMovement>().runTrail.GetComponent<ParticleSystem>();
        Run("wait 1", "enter EndZone", "enter RampStop", "wait 1");
        Assert.True(trail.isPlaying);
        Run("wait 5");
        z = Runner.position.z;
        Run("wait 1");
        // After the ramp stop and 5 more seconds the runner no longer moves and its trail has
        // stopped.
        Assert.Equal(z, Runner.position.z);
        Assert.False(trail.isPlaying);
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownTwoRealSeconds()
    {
        Scene("Level1", "space", "click GamePauseButton");
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI.pauseScreen.activeSelf);
        Assert.False(UI.gameOverlayScreen.activeSelf);
        Vector3 at = Runner.position;
        // While timeScale is 0, PlayerLoop adds nothing to Time.now, and the runner stays put
        // until the countdown ends between 1.9 and 2.1 s of frames.
        Run("click PauseResumeButton", "wait 1.9");
        Assert.True(UI.circularProgress.activeSelf);
        Assert.Equal(at, Runner.position);
        Run("wait 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.False(UI.circularProgress.activeSelf);
        Assert.True(UI.gameOverlayScreen.activeSelf);
    }

    [Theory]
    [InlineData("Level1", 1, true, true)]
    [InlineData("Level1", 2, false, true)]
    [InlineData("Level12", 12, false, false)]
    public void PauseOffersSkipOnTheHighestUnlockedLevelAndUnlockWhileLevelsAreLocked(string level, int activated, bool skip, bool unlock)
    {
        PlayerLoop.Register("Level12", Program.Level1);
        Scene(level);
        // Rows: on the highest unlocked level (1 of 1) both buttons show; below it (1 of 2) only
        // unlock shows; with all twelve unlocked neither does.
        PlayerPrefs.SetInt("ActivatedLevels", activated);
        Run("space", "click GamePauseButton");
        Assert.Equal(skip, SkipLevelController.instance.skipLevelButton.activeSelf);
        Assert.Equal(unlock, SkipLevelController.instance.unlockLevelsButton.activeSelf);
    }

    [Fact]
    public void RunnerAnswersTheMessagesSentToIt()
    {
        Scene("Level1", "space", "wait 1", "send stopCharacter");
        Vector3 at = Runner.position;
        Run("wait 0.5");
        Assert.Equal(at, Runner.position);
        Run("send startCharacter", "wait 0.5");
        Assert.True(Runner.position.z > at.z + 1);
        Run("send triggerTouchInput");
        Near(new Vector3(-1, 0, 0), Runner.forward);
        Run("send tvOSPause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI.pauseScreen.activeSelf);
        // A second tvOSPause while paused is expected to lead to the main menu within 2.5 s, with
        // the menu-select flag set.
        Run("send tvOSPause", "wait 2.5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(ApplicationModel.loadMenuSelect);
    }

    [Theory]
    [InlineData("PauseRestartButton", "Level1")]
    [InlineData("EndRestartButton", "Level1")]
    [InlineData("PauseExitButton", "MainMenu")]
    [InlineData("EndContinueButton", "MainMenu")]
    public void RestartReloadsTheLevelAndExitLoadsTheMenu(string button, string scene)
    {
        Scene("Level1", "space", "wait 1");
        // Pause buttons need only the pause screen; end-screen buttons need a finished level
        // first.
        Run(button.StartsWith("Pause") ? new[] { "click GamePauseButton" } : new[] { "enter EndZone", "enter LevitateZone", finish });
        Run("click " + button, "wait 1.5");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // After 1.5 s the level is still loaded, and the load screen shows only on the way to the
        // menu.
        Assert.Equal(scene == "MainMenu", UI.loadScreen.activeSelf);
        Run("wait 1");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(scene == "MainMenu", ApplicationModel.loadMenuSelect);
        // After a restart the runner is back at the origin.
        if (scene == "Level1") Near(Vector3.zero, Runner.position);
    }
}
