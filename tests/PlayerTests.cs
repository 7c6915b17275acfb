/*
 * Drives the on-foot avatar, its crouched swap, the older avatar script and boarding with scripted
 * input, then checks transforms, spawn counts, printed lines and drawn text. Each test builds its
 * scene with the GameTest helpers, sets script fields before activating objects, and alternates
 * Step, Hold and Press with assertions. A destroyed avatar is asserted false because Unity objects
 * compare equal to null once destroyed.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void Job06_OnFootWalksRunsAndFiresAtMostEveryFifthOfASecond()
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        Step(5);
        float start = avatar.transform.position.z;
        Hold(50, "Vertical", 1);
        float walked = avatar.transform.position.z - start;
        Hold(50, "Vertical", 1, "Run");
        // ran subtracts both the start and the walked distance, so it keeps only the second Hold;
        // with walked at 5.5, ran must fall between 9.35 and 9.9.
        float ran = avatar.transform.position.z - start - walked;
        Assert.InRange(walked, 5, 6.1f);
        Assert.InRange(ran / walked, 1.7f, 1.8f);
        // Vertical at 0 keeps the avatar still while Fire1 is held, and exactly three bullet
        // spawns across 30 steps bounds how often a shot can fire.
        Hold(30, "Vertical", 0, "Fire1");
        Assert.Equal(3, Printed("spawned: Player Bullet(Clone)"));
        Assert.True(Shown("crosshair"));
    }

    [Fact]
    public void OnFootJumpsTurnsLooksWithinLimitsAndTogglesTheFlashlight()
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        var script = avatar.GetComponent<PlayerFPSScript>();
        Step(5);
        Hold(2, "Vertical", 0, "Jump");
        Step(5);
        Assert.True(avatar.transform.position.y > 1.3f);
        // One step of Mouse X at 10 gives 30 degrees of yaw, which is three degrees per input unit
        // per step.
        Hold(1, "Mouse X", 10);
        Assert.Equal(30, avatar.transform.eulerAngles.y, 1);
        // localEulerAngles reports 0 to 360, so the downward limit reads 60 to 63 and the upward
        // one, about minus 60, wraps to 297 to 300.
        Hold(40, "Mouse Y", -1);
        Assert.InRange(script.cameraObj.transform.localEulerAngles.x, 60, 63);
        Hold(60, "Mouse Y", 1);
        Assert.InRange(script.cameraObj.transform.localEulerAngles.x, 297, 300);
        Time.fixedDeltaTime = 0.01f;
        // The flashlight starts on, so the first press disables the light and the second enables
        // it again.
        Press("Flashlight");
        Assert.False(script.lightObj.enabled);
        Press("Flashlight");
        Assert.True(script.lightObj.enabled);
        Press("Pause");
        Assert.False(Shown("crosshair"));
    }

    [Fact]
    public void Job07_CrouchSwapsTheAvatarCarryingThePitchAndStandsUpHigher()
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        Step(50);
        avatar.GetComponent<PlayerFPSScript>().cameraObj.transform.localEulerAngles = new Vector3(20, 0, 0);
        Press("Crouch");
        // Crouching destroys the standing avatar, and the crouched replacement is then found by
        // its Player tag.
        Assert.False(avatar);
        var crouched = GameObject.FindWithTag("Player");
        var head = crouched.GetComponent<PlayerFPSScript>().cameraObj;
        Assert.Equal("Crouched Player(Clone)", crouched.name);
        Assert.Same(head, CameraScript.cameraObj);
        Assert.Equal(20, head.transform.eulerAngles.x, 1);
        // A second Crouch right after the swap spawns no standing avatar; after 40 more steps the
        // same press stands it up 1.2 higher.
        Press("Crouch");
        Assert.Equal(0, Printed("spawned: Player(Clone)"));
        Step(40);
        float y = crouched.transform.position.y;
        Press("Crouch");
        Assert.Equal(y + 1.2f, GameObject.FindWithTag("Player").transform.position.y, 2);
    }

    [Theory]
    [InlineData("Hovercraft")]
    [InlineData("LandVehicle")]
    [InlineData("Crane")]
    public void Job08_VehicleBesideTheAvatarTakesTheCamera(string kind)
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        MonoBehaviour vehicle = VehicleOfKind(kind, 3), other = VehicleOfKind(kind, -3);
        vehicle.gameObject.active = other.gameObject.active = true;
        Step(50);
        // At 50 steps the press leaves the avatar alive, so boarding is refused this early; after
        // 60 more steps the same press boards.
        Press("Vehicle");
        Assert.True(avatar);
        Step(60);
        Press("Vehicle");
        Assert.False(avatar);
        Assert.Same(Get<GameObject>(vehicle, "cameraObj"), CameraScript.cameraObj);
        Assert.Equal(1, Get<int>(vehicle, "enabledVehicle"));
        Assert.Equal(0, Get<int>(other, "enabledVehicle"));
    }

    [Fact]
    public void LeavingOneOfAVehiclesTwoTriggersKeepsItBoardable()
    {
        var (_, avatar) = Player(new Vector3(-2, 1, 20));
        var car = LandVehicle(new Vector3(3, 1, 0));
        Levels.Box(car.gameObject, car.transform.localScale, 5, true);
        car.gameObject.active = true;
        Levels.Box(Make("Sign", new Vector3(-1.5f, 1, 0)), Vector3.one * 3, 1, true).gameObject.active = true;
        Step(110);
        // The avatar is placed at each point for one step, going from far off into the sign's box,
        // toward the car and back, so one box is exited before the press.
        foreach (var at in new[] { new Vector3(-2, 1, 8), new Vector3(-2, 1, 0), new Vector3(0, 1, 0), new Vector3(-2, 1, 0) })
        {
            avatar.transform.position = at;
            Step();
        }
        Press("Vehicle");
        Assert.Equal(1, car.enabledVehicle);
    }

    [Fact]
    public void LandVehicleWithoutItsScriptOnlyPrintsAMessage()
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        // The object carries the LandVehicle tag but no vehicle script, so the press keeps the
        // avatar and prints the message exactly once.
        var wreck = Make("Wreck", new Vector3(1, 1, 0), "LandVehicle");
        Levels.Box(wreck, Vector3.one * 2, 1, true);
        wreck.active = true;
        Step(110);
        Press("Vehicle");
        Assert.True(avatar);
        Assert.Equal(1, Printed("no script exists wit that object"));
    }

    [Fact]
    public void Job09_OldAvatarWalksRunsJumpsAndBoards()
    {
        Ground();
        var rig = Levels.CameraRig(prefabs);
        rig.gameObject.active = true;
        var old = Make("Old Player", new Vector3(0, 1, 0), "Player");
        old.transform.localScale = new Vector3(1, 2, 1);
        old.AddComponent<CharacterController>();
        var script = old.AddComponent<PlayerFPSScriptOld>();
        script.playerSpeed = 5;
        script.turnSpeed = 3;
        script.jumpSpeed = 30;
        script.cameraObj = Part("Camera", old, new Vector3(0, 0.8f, 0));
        var craft = Levels.Hovercraft(prefabs, new Vector3(0, 1.5f, 30));
        craft.gameObject.active = true;
        old.active = true;
        Step(5);
        Hold(50, "Vertical", 1);
        // At playerSpeed 5, walking 50 steps ends at z 5 and running 50 more ends at z 15, so
        // running covers twice the walking distance.
        Assert.Equal(5, old.transform.position.z, 1);
        Hold(50, "Vertical", 1, "Run");
        Assert.Equal(15, old.transform.position.z, 1);
        Hold(1, "Mouse X", 10);
        Assert.Equal(30, old.transform.eulerAngles.y, 1);
        float y = old.transform.position.y;
        Press("Jump");
        // jumping starts at jumpSpeed, 30, and one step later reads 27, so it loses 3 per step.
        Assert.Equal(30, Get<float>(script, "jumping"));
        Assert.True(old.transform.position.y > y + 0.3f);
        Step();
        Assert.Equal(27, Get<float>(script, "jumping"), 3);
        Step(30);
        // The avatar is placed facing forward, 2 units short of the hovercraft at z 30, so the
        // press finds the craft.
        old.transform.position = new Vector3(0, 1, 28);
        old.transform.rotation = Quaternion.identity;
        Step();
        Time.fixedDeltaTime = 0.04f;
        Press("Vehicle");
        Assert.False(old);
        Assert.Same(craft.cameraObj, CameraScript.cameraObj);
    }
}
