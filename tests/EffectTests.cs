/*
 * Checks each effect component by placing it in an empty scene with Add, setting its fields before
 * it wakes, then letting simulated time pass with Engine.Run. Afterwards the tests read
 * transforms, particle systems, or whether the object is still alive and active. Positions and
 * angles come from known speeds over known spans, and Near allows 0.01 of slack for float
 * rounding.
 */
using System;
using UnityEngine;
using Xunit;

public class EffectTests : Fresh
{
    /// <summary>
    /// The window is 0.01 each way, so an expected 45 accepts anything from 44.99 to 45.01.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

    [Fact]
    public void AutoDestructWaitsForChildSystemsThenDestroys()
    {
        // The root system lasts 1 second and its child 2. At 1.2 seconds only the root has
        // finished, so the object must still exist. By 2.6 seconds both have finished, and the
        // object and child must be gone.
        var fx = Add<CFX_AutoDestructShuriken>(c =>
        {
            c.GetComponent<ParticleSystem>().loop = false;
            c.GetComponent<ParticleSystem>().duration = 1;
        });
        var child = new GameObject("child").AddComponent<ParticleSystem>();
        child.loop = false;
        child.duration = 2;
        child.transform.parent = fx.transform;

        Engine.Run(1.2f);
        // A destroyed GameObject converts to false, which is what these asserts read.
        Assert.True(fx.gameObject);
        Engine.Run(1.4f);
        Assert.False(fx.gameObject);
        Assert.False(child.gameObject);
    }

    [Fact]
    public void AutoDestructOnlyDeactivates()
    {
        var fx = Add<CFX_AutoDestructShuriken>(c =>
        {
            // With OnlyDeactivate set, the object must outlive its 1-second system: it still
            // converts to true, but activeSelf is false.
            c.OnlyDeactivate = true;
            c.GetComponent<ParticleSystem>().loop = false;
            c.GetComponent<ParticleSystem>().duration = 1;
        });
        Engine.Run(1.6f);
        Assert.True(fx.gameObject);
        Assert.False(fx.gameObject.activeSelf);
    }

    [Fact]
    public void AutoRotateTurnsDegreesPerSecond()
    {
        // 90 degrees per second about Y for 0.5 seconds gives 45 degrees.
        var rotate = Add<CFX_AutoRotate>(c => c.rotation = new Vector3(0, 90, 0));
        Engine.Run(0.5f);
        Near(45, rotate.transform.eulerAngles.y);
    }

    [Fact]
    public void AutoStopLoopedEffectStopsSystemAndTranslate()
    {
        // With effectDuration 1, the system is alive and the translate enabled at 0.9 seconds, and
        // both have stopped by 1.1.
        var stop = Add<CFX_AutoStopLoopedEffect>(c =>
        {
            c.effectDuration = 1;
            c.gameObject.AddComponent<CFX_Demo_Translate>();
        });
        var system = stop.GetComponent<ParticleSystem>();
        var translate = stop.GetComponent<CFX_Demo_Translate>();
        Engine.Run(0.9f);
        Assert.True(system.IsAlive(true));
        Assert.True(translate.enabled);

        Engine.Run(0.2f);
        Assert.False(system.IsAlive(true));
        Assert.False(translate.enabled);
        var at = stop.transform.position;
        // Half a second more with the position unchanged shows nothing keeps moving the object.
        Engine.Run(0.5f);
        Assert.Equal(at, stop.transform.position);
    }

    [Fact]
    public void RandomDirStaysWithinBounds()
    {
        // Angles are random, so the bounds are tried 20 times on new objects. Run(0) lets one
        // frame pass with no time elapsed before the angles are read.
        for (int i = 0; i < 20; i++)
        {
            var dir = Add<CFX_Demo_RandomDir>(c =>
            {
                c.min = new Vector3(10, 20, 30);
                c.max = new Vector3(40, 50, 60);
            });
            Engine.Run(0);
            var e = dir.transform.eulerAngles;
            Assert.InRange(e.x, 9.99f, 40.01f);
            Assert.InRange(e.y, 19.99f, 50.01f);
            Assert.InRange(e.z, 29.99f, 60.01f);
        }
    }

    [Fact]
    public void RandomDirectionTranslateMovesAlongFacingWithGravity()
    {
        // The test expects a zero axis to leave the direction unturned. A yaw of 90 turns forward
        // into +X, so speed 2 for 1 second gives x = 2 and z = 0. With gravity, y drops by 9.81.
        var move = Add<CFX_Demo_RandomDirectionTranslate>(c =>
        {
            c.axis = Vector3.zero;
            c.baseDir = Vector3.forward;
            c.speed = 2;
            c.gravity = true;
            c.transform.eulerAngles = new Vector3(0, 90, 0);
        });
        Engine.Run(1);
        var p = move.transform.position;
        Near(2, p.x);
        Near(-9.81f, p.y);
        Near(0, p.z);
    }

    [Fact]
    public void TranslateMovesAlongAxisTurnedByRandomYaw()
    {
        // The yaw is random, so the expected position is built from the yaw read back. Speed 3
        // along the turned forward gives x = 3·sin(yaw) and z = 3·cos(yaw); for example, yaw 90
        // gives (3, 0, 0).
        var move = Add<CFX_Demo_Translate>(c =>
        {
            c.rotation = Vector3.up;
            c.speed = 3;
        });
        Engine.Run(1);
        // Degrees to radians for Math.Sin and Math.Cos.
        double yaw = move.transform.eulerAngles.y * Math.PI / 180;
        var p = move.transform.position;
        Near((float)(3 * Math.Sin(yaw)), p.x);
        Near(0, p.y);
        Near((float)(3 * Math.Cos(yaw)), p.z);
    }

    [Fact]
    public void RotateCameraCirclesCenterUntilStopped()
    {
        // The camera starts 10 units behind the center at (1, 0, 0). A quarter turn at 90 degrees
        // per second swings that offset from (0, 2, -10) to (-10, 2, 0), giving (-9, 2, 0) with
        // yaw 90.
        var center = new GameObject("center");
        center.transform.position = new Vector3(1, 0, 0);
        var cam = Add<CFX_Demo_RotateCamera>(c =>
        {
            c.rotationCenter = center.transform;
            c.speed = 90;
            c.transform.position = new Vector3(1, 2, -10);
        });
        Engine.Run(1);
        var p = cam.transform.position;
        Near(-9, p.x);
        Near(2, p.y);
        Near(0, p.z);
        Near(90, cam.transform.eulerAngles.y);

        // rotating is static and shared by every instance, and Fresh sets it back to true before
        // each test.
        CFX_Demo_RotateCamera.rotating = false;
        Engine.Run(1);
        Assert.Equal(p, cam.transform.position);
    }
}
