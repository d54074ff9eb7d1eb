using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes with its own commands, keeping what the game prints.</summary>
static class Play
{
    public static readonly StringWriter printed = new StringWriter();

    /// <summary>Loads the scene afresh, with no saved prefs, then runs the commands; gives the last status line.</summary>
    public static string Scene(string scene, params string[] commands)
    {
        Program.Register();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Time.maximumDeltaTime = 0.3333333f;
        Everyplay.supported = true;
        ApplicationModel.loadMenuSelect = false;
        printed.GetStringBuilder().Clear();
        Console.SetOut(printed);
        PlayerLoop.Start(scene);
        return Run(commands);
    }

    public static string Run(params string[] commands) => commands.Aggregate("", (status, command) => Program.Command(command));

    public static Transform Runner => Program.Runner().transform;
    public static UIScreenController UI => GameObject.Find("UIScreenController").GetComponent<UIScreenController>();
    public static Transform CameraHolder => Runner.GetComponent<CharacterMovement>().cameraHolder;

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
}
