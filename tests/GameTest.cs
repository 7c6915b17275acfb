/*
 * Fixture for every game test. The constructor calls Host.Reset, points Host.BuildLevel at
 * Levels.Build, clears the static camera reference and captures the console, so each test starts
 * with its own log. Dispose puts the console back. Tests read results through Printed (exact lines
 * in the captured log), Shown (drawn GUI text), the reflection helpers and Near, and they build
 * scenes from Make, Body, Eye, Player and the vehicle builders. The console, Host and
 * CameraScript.cameraObj are shared by the whole process, which is why the assembly attribute
 * turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene with the example's prefabs, and reads what the
/// game prints.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Collects everything printed since construction; it is never cleared.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The console writer in place before the test, restored by Dispose.
    /// </summary>
    readonly TextWriter console = Console.Out;
    protected readonly Levels.Prefabs prefabs;

    protected GameTest()
    {
        Host.Reset();
        Host.BuildLevel = Levels.Build;
        CameraScript.cameraObj = null;
        Console.SetOut(output);
        // Built after the console is redirected, so anything printed while making prefabs also
        // goes to this test's log.
        prefabs = Levels.MakePrefabs();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// Splits on '\n' and trims each line, so a trailing '\r' still matches; only whole-line
    /// equality counts.
    /// </summary>
    protected int Printed(string line) => output.ToString().Split('\n').Count(l => l.TrimEnd() == line);
    protected static bool Shown(string text) => Host.Drawn.Any(c => c.text == text);
    protected static void Step(int frames = 1) => Host.Step(frames);

    /// <summary>Presses in one frame; physics steps use a press in the next.</summary>
    protected static void Press(params string[] buttons)
    {
        // Buttons are held for exactly one frame and released before the second step.
        Host.Hold(buttons);
        Host.Step();
        Host.Hold();
        Host.Step();
    }

    protected static void Hold(int frames, string axis, float value, params string[] buttons)
    {
        // Holds the axis value and buttons for all the frames, then releases everything with an
        // empty Hold.
        Host.Hold(buttons, new Dictionary<string, float> { [axis] = value });
        Host.Step(frames);
        Host.Hold();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, was {actual}");

    /// <summary>
    /// Looks up instance fields of any visibility on the runtime type itself; a missing name leaves
    /// GetField null, and the call then throws.
    /// </summary>
    protected static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    protected static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    protected static GameObject Make(string name, Vector3 at, string tag = "Untagged") => Levels.Make(name, at, tag);
    protected static GameObject Part(string name, GameObject parent, Vector3 at) => Levels.Part(name, parent, at);

    /// <summary>A box with a rigidbody, active.</summary>
    protected static GameObject Body(string name, Vector3 at, string tag = "Untagged", float size = 0.2f)
    {
        var o = Make(name, at, tag);
        Levels.Box(o, Vector3.one * size);
        o.AddComponent<Rigidbody>();
        o.active = true;
        return o;
    }

    protected static GameObject Ground()
    {
        var ground = Make("Terrain", Vector3.zero);
        ground.layer = 9;
        ground.AddComponent<Terrain>();
        ground.active = true;
        return ground;
    }

    /// <summary>A main camera without the rig's script.</summary>
    protected static GameObject Eye(Vector3 at)
    {
        var eye = Make("Main Camera", at, "MainCamera");
        eye.AddComponent<Camera>();
        Levels.Box(eye, Vector3.one * 0.5f);
        eye.AddComponent<Rigidbody>().isKinematic = true;
        eye.active = true;
        // Also set as CameraScript.cameraObj, which the constructor cleared, so the static
        // reference points to this camera.
        CameraScript.cameraObj = eye;
        return eye;
    }

    /// <summary>Ground, the camera rig and the avatar, as level 1 joins them.</summary>
    protected (CameraScript rig, GameObject avatar) Player(Vector3 at)
    {
        Ground();
        var rig = Levels.CameraRig(prefabs);
        rig.gameObject.active = true;
        var avatar = Levels.Avatar("Player", false, prefabs);
        // Crouching needs its prefab set by hand on this avatar.
        avatar.GetComponent<PlayerFPSScript>().crouchObj = prefabs.crouchedPlayer;
        avatar.transform.position = at;
        avatar.active = true;
        return (rig, avatar);
    }

    protected LandVehicleScript LandVehicle(Vector3 at)
    {
        var car = Vehicle("Car", at, "LandVehicle");
        car.AddComponent<Rigidbody>().isKinematic = true;
        var s = car.AddComponent<LandVehicleScript>();
        s.centerOfMassObj = Part("Centre", car, Vector3.zero);
        // One wheel each at z ±1.5, both at x 1, half a unit below the body.
        s.frontWheels = new[] { Wheel(car, 1.5f) };
        s.rearWheels = new[] { Wheel(car, -1.5f) };
        s.cameraObj = Part("Car Camera", car, new Vector3(0, 2, -6));
        s.playerDropOff = Part("Drop Off", car, new Vector3(3, 0, 0));
        s.playerFPS = prefabs.player;
        s.overlayObj = prefabs.overlay;
        s.speedVar = 100;
        s.turnAngle = 30;
        return s;
    }

    protected static GameObject Wheel(GameObject car, float z)
    {
        var wheel = Part("Wheel", car, new Vector3(1, -0.5f, z));
        wheel.AddComponent<WheelCollider>();
        return wheel;
    }

    /// <summary>A hovercraft, land vehicle or crane, by its tag, at x on the ground.</summary>
    protected MonoBehaviour VehicleOfKind(string kind, float x) => kind == "Hovercraft" ? Levels.Hovercraft(prefabs, new Vector3(x, 1.5f, 0))
        : kind == "Crane" ? Crane(new Vector3(x, 1, 0)) : LandVehicle(new Vector3(x, 1, 0));

    protected HoverCraneScript Crane(Vector3 at)
    {
        var crane = Vehicle("Crane", at, "Crane");
        crane.AddComponent<Rigidbody>().drag = 2;
        var s = crane.AddComponent<HoverCraneScript>();
        s.centerOfMassObj = Part("Centre", crane, new Vector3(0, -0.5f, 0));
        s.cameraObj = Part("Crane Camera", crane, new Vector3(0, 3, -8));
        s.playerDropOff = Part("Drop Off", crane, new Vector3(3, 0, 0));
        s.playerFPS = prefabs.player;
        s.overlayObj = prefabs.overlay;
        s.speedVar = 20;
        s.turnAngle = 30;
        return s;
    }

    /// <summary>A solid body with a boarding trigger around it.</summary>
    static GameObject Vehicle(string name, Vector3 at, string tag)
    {
        var o = Make(name, at, tag);
        Levels.Box(o, new Vector3(2, 1, 4));
        Levels.Box(o, new Vector3(2, 1, 4), 3, true);
        return o;
    }
}
