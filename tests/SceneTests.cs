/*
 * Drives scenes through script commands, where Scene opens a scene and Run continues it, and
 * checks the returned state text and the Runner's transform.
 */
using UnityEngine;
using Xunit;
using static Play;

public class SceneTests
{
    [Fact]
    public void SplashLoadsTheMainMenuAfterTwoScaledSeconds()
    {
        Assert.Contains("scene=Splash", Scene("Splash", "wait 1"));
        // A further 1.1 seconds brings the total to 2.1, past the switch point.
        Assert.Contains("scene=MainMenu", Run("wait 1.1"));
    }

    [Fact]
    public void InfinityRunnerRunsTurnsAndRespawnsAtItsStart()
    {
        Scene("Infinity", "space");
        Animator animator = Runner.GetComponent<Animator>();
        Assert.True(animator.parameters["Run"]);
        Assert.Equal(0.96, animator.speed, 2);
        Run("wait 1");
        Assert.Equal(8.13, Runner.position.z, 2);
        Near(Runner.position + new Vector3(0, 3, -6), GameObject.Find("CameraHolder").transform.position, 1.5f);
        Run("space");
        // The first space turns the runner from +z to -x.
        Near(new Vector3(-1, 0, 0), Runner.forward);
        Run("space");
        Near(Vector3.forward, Runner.forward);
        Run("space");
        // The velocity is set so that the respawn has a non-zero value to clear.
        Runner.GetComponent<Rigidbody>().velocity = Vector3.up;
        Run("enter PlayerFall");
        // PlayerFall returns the runner to its start, facing +z and motionless.
        Near(new Vector3(0, 0, 0.13f), Runner.position);
        Near(Vector3.forward, Runner.forward);
        Assert.Equal(Vector3.zero, Runner.GetComponent<Rigidbody>().velocity);
        Run("space");
        Near(new Vector3(-1, 0, 0), Runner.forward);
    }
}
