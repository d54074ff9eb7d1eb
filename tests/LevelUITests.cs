/*
 * Drives Level1 through the shared Play helpers and checks the level's interface: the art panel's
 * fade, thumbnail shake and recording buttons, thumbnail capture and rotation, the end-picture
 * share, the tap pulse, particle start-up, background colours, localisation, the depth-of-field
 * switch and a tvOS-only hide. Every test reloads the scene with fresh prefs, then moves time
 * forward with PlayerLoop frames of 1/60 s, either directly or through wait commands.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LevelUITests
{
    static LevelArtPanelControl Panel => UI.levelArtPanel.GetComponent<LevelArtPanelControl>();

    [Fact]
    public void LevelArtPanelFadesInShakesTheThumbnailThenRestsAndPlaysTheLastRecording()
    {
        Scene("Level1");
        CanvasGroup group = UI.levelArtPanel.GetComponent<CanvasGroup>();
        // The thumbnail's tilt is read from this transform, so shaking can be measured without
        // knowing how it is animated.
        Transform thumbnail = Panel.screenshotHolder.transform;
        Assert.Equal(0, group.alpha);
        Run("wait 0.2");
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Run("wait 0.3");
        Assert.Equal(1, group.alpha, 1);
        // Each Tilt call runs one more frame, and the frames run lazily as the assertion reads the
        // sequence, so the shake only has to show in one of up to four frames.
        Assert.Contains(Enumerable.Range(0, 4).Select(i => Tilt(thumbnail)), tilt => tilt > 0.01f);
        Run("wait 1");
        // Precision 3 rounds each tilt to three decimals, so every one of four frames must stay
        // under 0.0005, leaving the thumbnail at rest.
        Assert.All(Enumerable.Range(0, 4).Select(i => Tilt(thumbnail)), tilt => Assert.Equal(0, tilt, 3));
        Run("record", "stop", "click VideoPlayButton");
        Assert.Contains("Everyplay: the last recording plays", printed.ToString());
    }

    /// <summary>
    /// Advances one frame, then returns how far the thumbnail's up vector is from world up, which
    /// equals 2·sin(θ/2) for a tilt of θ; a 1° tilt gives about 0.0175, and the 0.01 threshold
    /// above is roughly 0.57°.
    /// </summary>
    static float Tilt(Transform thumbnail)
    {
        PlayerLoop.Frame();
        return (thumbnail.up - Vector3.up).magnitude;
    }

    [Fact]
    public void LevelArtPanelHidesWhereRecordingIsNotSupported()
    {
        Scene("Level1");
        // Set after the scene loads but before its first frame, which is when PlayerLoop calls
        // Start.
        Everyplay.supported = false;
        Run("wait 0.1");
        Assert.False(UI.levelArtPanel.activeSelf);
    }

    [Fact]
    public void RecordingClearsTheThumbnailThenShowsEachOneTurnedAQuarterOnce()
    {
        Scene("Level1", "scene Level1", "wait 0.1");
        Image image = Panel.screenshotHolder.GetComponent<Image>();
        // A 1×1 sprite is set first so that clearing it on record can be seen.
        image.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Run("record");
        Assert.Null(image.sprite);
        // Exactly one line reads the message, so starting a recording reports it once.
        Assert.Single(printed.ToString().Split('\n'), line => line.Trim() == "Recording Started");
        Run("wait 1");
        Texture2D texture = image.sprite.texture;
        Assert.Equal(1080, texture.width);
        Color32[] pixels = texture.GetPixels32();
        pixels[0].r = 1;
        // Marks (0,0) with 1 and (0,1079) with 2, taking index = y·1080 + x on the 1080-wide
        // texture.
        pixels[1079 * 1080].r = 2;
        texture.SetPixels32(pixels);
        Sprite before = image.sprite;
        Run("stop");
        Assert.NotSame(before, image.sprite);
        // Stopping swaps the sprite but leaves the marked pixels where they were in the same
        // texture object.
        Assert.Equal(1, texture.GetPixels32()[0].r);
        Run("record", "wait 1");
        pixels = texture.GetPixels32();
        // A quarter turn maps (x,y) to (1079−y, x): the 1 moves to (1079,0) and the 2 to (0,0); a
        // second turn would carry the 1 on to (1079,1079), so this also shows the turn ran once.
        Assert.Equal(1, pixels[1079].r);
        Assert.Equal(2, pixels[0].r);
    }

    [Fact]
    public void EndPictureButtonSharesACaptureOfTheShareScreen()
    {
        Scene("Level1", "space", "enter EndZone", "enter LevitateZone", "wait 7.2", "click EndPictureButton", "wait 1");
        Assert.Contains("Analytics hit: ui-interaction / share-end-image / level1 / -1", printed.ToString());
        Assert.True(UI.endScreen.GetComponent<CanvasGroup>().alpha <= 0);
        Assert.True(UI.screenshotScreen.GetComponent<CanvasGroup>().alpha >= 1);
        Run("wait 2.5");
        Assert.Contains("Sound plays: Shutter Sound", printed.ToString());
        Assert.Contains("Share: Find your path, and you will find your light #CrookedPathGame with a 1920x1080 image", printed.ToString());
        Run("wait 1.5");
        Assert.False(UI.screenshotScreen.activeSelf);
        Assert.True(UI.endScreen.GetComponent<CanvasGroup>().alpha >= 1);
    }

    [Fact]
    public void PulseGrowsToDoubleWhileFadingOutEveryWaitTime()
    {
        Scene("Level1", "wait 0.5");
        GameObject pulse = GameObject.Find("TapToStartPulse");
        CanvasGroup group = pulse.GetComponent<CanvasGroup>();
        float scale = pulse.transform.localScale.x;
        Assert.InRange(scale, 1.3f, 1.7f);
        // Alpha falls as scale rises: a scale of 1.5 gives an alpha of 0.5.
        Assert.Equal(2 - scale, group.alpha, 3);
        Run("wait 0.6");
        Assert.Equal(Vector3.one, pulse.transform.localScale);
        Assert.Equal(0, group.alpha);
        Run("wait 1.15");
        Assert.InRange(pulse.transform.localScale.x, 1.3f, 1.7f);
    }

    [Fact]
    public void ShurikenFixStartsEmissionOffThenEmitsAndPlaysAFrameLater()
    {
        Scene("Level1");
        ParticleSystem[] systems = Runner.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(2, systems.Length);
        Assert.All(systems, p => Assert.False(p.enableEmission || p.isPlaying));
        // One frame runs Start on every behaviour, which is when both systems are expected to
        // switch on.
        PlayerLoop.Frame();
        Assert.All(systems, p => Assert.True(p.enableEmission && p.isPlaying));
    }

    [Fact]
    public void BackgroundTakesStartColorOnVertices0And2AndEndColorOn1And3()
    {
        Scene("Level1", "wait 0.1");
        Color[] colors = GameObject.Find("Background").GetComponent<MeshFilter>().mesh.colors;
        // Red on vertices 0 and 2 and blue on 1 and 3 show the start and end colours placed as the
        // test name says.
        Assert.Equal(new[] { 1f, 0f, 1f, 0f }, colors.Select(c => c.r));
        Assert.Equal(new[] { 0f, 1f, 0f, 1f }, colors.Select(c => c.b));
    }

    [Fact]
    public void LocalizationSetsTheChosenLanguageAtStartAndOnEachChange()
    {
        // Cleared first so that English can only come from the scene setting it at start.
        LocalizationManager.CurrentLanguage = null;
        Scene("Level1", "wait 0.1");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        GameObject.Find("LocalizationTesting").GetComponent<LocalizationTesting>().currentLanguage = Language.Vietnamese;
        Run("wait 0.1");
        Assert.Equal("Vietnamese", LocalizationManager.CurrentLanguage);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CheckDOFEnabledTurnsFxProOffOnlyWhenDeactivateDOFIsSet(bool deactivate, bool enabledAfter)
    {
        Scene("Level1");
        Transform camera = CameraHolder.GetComponentInChildren<Camera>().transform;
        ApplicationModel.deactivateDOF = deactivate;
        new ApplicationModel().checkDOFEnabled(camera);
        Assert.Equal(enabledAfter, camera.GetComponent<FxPro>().enabled);
    }

    [Fact]
    public void HideIfTVOSKeepsItsObjectShown()
    {
        Scene("Level1", "wait 0.1");
        Assert.NotNull(GameObject.Find("TapToStartHint"));
    }
}
