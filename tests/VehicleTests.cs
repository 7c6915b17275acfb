/*
 * Exercises the hovercraft, land vehicle, crane and anti-roll bar: boarding, driving, looking,
 * firing, damage, targeting and leaving. Board is the shared setup. It places the avatar at the
 * origin and a hovercraft 3 units along x, waits 110 steps, then presses Vehicle and hands back
 * the boarded craft. Leaving is checked by a new Player(Clone) spawn, enabledVehicle dropping to
 * 0, and the camera reference moving to the new avatar's camera.
 */
using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
    HovercraftControls Board()
    {
        Player(new Vector3(0, 1, 0));
        var craft = Levels.Hovercraft(prefabs, new Vector3(3, 1.5f, 0));
        craft.gameObject.active = true;
        // The 110 steps before the press match the other boarding tests, where a press after only
        // 50 steps is refused.
        Step(110);
        Press("Vehicle");
        return craft;
    }

    [Fact]
    public void Job10_HovercraftLiftsFiresDrivesTurnsAndLetsThePilotOut()
    {
        var craft = Board();
        var t = craft.transform;
        Step(100);
        // After 100 steps aboard, the craft is expected to have risen from 1.5 to between 3 and
        // 4.5, with its health of 1000 shown.
        Assert.InRange(t.position.y, 3, 4.5f);
        Assert.True(Shown("1000"));
        Hold(30, "Vertical", 0, "Fire1");
        Assert.Equal(4, Printed("spawned: Missile(Clone)"));
        float z = t.position.z;
        Hold(50, "Vertical", 1);
        Assert.True(t.position.z > z + 5);
        // Drag is 0.2 while throttle is held and goes back to 2 one step after release.
        Assert.Equal(0.2f, craft.rigidbody.drag, 3);
        Step();
        Assert.Equal(2, craft.rigidbody.drag, 3);
        float x = t.position.x;
        Hold(20, "Strafe", 1);
        Assert.True(t.position.x > x + 1);
        Hold(50, "Horizontal", 1);
        // Fifty steps of Horizontal at 1 turn the craft to a yaw of 60.
        Assert.Equal(60, t.eulerAngles.y, 0);
        Time.fixedDeltaTime = 0.04f;
        Press("Vehicle");
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Assert.Equal(0, Get<int>(craft, "enabledVehicle"));
        Assert.Same(GameObject.FindWithTag("Player").GetComponent<PlayerFPSScript>().cameraObj, CameraScript.cameraObj);
    }

    [Fact]
    public void HovercraftLooksWithinItsLimits()
    {
        var craft = Board();
        Hold(30, "Mouse X", 1);
        // Mouse input for 30 steps ends near 60 degrees of camera yaw and 30 to 33 degrees of
        // pitch, while roll stays at 0.
        Assert.InRange(craft.cameraObj.transform.localEulerAngles.y, 60, 63);
        Hold(30, "Mouse Y", -1);
        Assert.InRange(craft.cameraObj.transform.localEulerAngles.x, 30, 33.1f);
        Assert.Equal(0, craft.cameraObj.transform.localEulerAngles.z, 2);
    }

    [Theory]
    [InlineData("Hovercraft")]
    [InlineData("LandVehicle")]
    [InlineData("Crane")]
    public void VehicleExitIsBlockedBySomethingOnTheRight(string kind)
    {
        Player(new Vector3(0, 1, 0));
        MonoBehaviour vehicle = VehicleOfKind(kind, 3);
        vehicle.gameObject.active = true;
        // The wall sits at x 9, beside a vehicle placed at offset 3, and blocks the exit point.
        var wall = Make("Wall", new Vector3(9, 1, 0));
        Levels.Box(wall, new Vector3(1, 40, 20));
        wall.active = true;
        Step(110);
        Press("Vehicle");
        Step(110);
        Press("Vehicle");
        // A blocked exit shows the message, spawns no avatar and keeps enabledVehicle at 1.
        Assert.True(Shown("Can't Leave Vehicle, Something is in the way!"));
        Assert.Equal(0, Printed("spawned: Player(Clone)"));
        Assert.Equal(1, Get<int>(vehicle, "enabledVehicle"));
    }

    [Fact]
    public void Job11_HovercraftTakesHitsAndIsRebuiltWhenDestroyed()
    {
        Player(new Vector3(0, 1, 0));
        var craft = Levels.Hovercraft(prefabs, new Vector3(10, 1.5f, 0));
        craft.gameObject.active = true;
        Step(50);
        // A Missile-tagged body 2.9 ahead of the craft takes 100 off its 1000 health and shows the
        // damage icon.
        Body("Shot", craft.transform.position + new Vector3(0, 0, 2.9f), "Missile");
        Step();
        Assert.Equal(900, craft.healthVar);
        Assert.True(Shown("vehicle damage icon"));
        // At zero health, within one step the craft spawns an avatar and an explosion, returns to
        // its starting point and is refilled to 1000.
        craft.healthVar = 0;
        Step();
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Assert.Equal(1, Printed("spawned: Explosion(Clone)"));
        Near(new Vector3(10, 1.5f, 0), craft.transform.position);
        Assert.Equal(1000, craft.healthVar);
        Assert.True(Shown("Your vehicle has been destroyed!"));
    }

    [Fact]
    public void Job12_TargetsComeAndGoOnTheirTriggersAndChangeTargetPicksTheNearestOnScreen()
    {
        var craft = Board();
        var tower = Make("Tower", new Vector3(3, 1, 5));
        Levels.Box(tower, Vector3.one, 40, true);
        var spinner = tower.AddComponent<TowerSpinnerScript>();
        spinner.timeAllowed = 100;
        spinner.healthVar = 10;
        tower.active = true;
        Step(2);
        // The tower's box registers it as a target, and moving the tower out to z 100 removes it
        // from the list.
        Assert.Equal(1, craft.targetListArray.length);
        tower.transform.position = new Vector3(3, 1, 100);
        Step(2);
        Assert.Equal(0, craft.targetListArray.length);

        var near = Make("Near", new Vector3(3, 4, 20));
        var far = Make("Far", new Vector3(3, 4, 40));
        craft.AddTarget(far);
        craft.AddTarget(near);
        // far is added before near, but Change Target still picks near. Once both are moved behind
        // to z -50, the next press clears missileTarget to null.
        Press("Change Target");
        Assert.Same(near, Get<GameObject>(craft, "missileTarget"));
        near.transform.position = far.transform.position = new Vector3(3, 4, -50);
        Press("Change Target");
        Assert.Null(Get<GameObject>(craft, "missileTarget"));
    }

    [Fact]
    public void Job13_LandVehicleBrakesWhileParkedThenDrivesSteersAndLetsThePilotOut()
    {
        Player(new Vector3(0, 1, 0));
        var car = LandVehicle(new Vector3(3, 1, 0));
        car.gameObject.active = true;
        var front = (WheelCollider)car.frontWheels[0].collider;
        var rear = (WheelCollider)car.rearWheels[0].collider;
        Step(110);
        // While parked the rear wheels hold 1000 brake torque and no motor torque.
        Assert.Equal(1000, rear.brakeTorque);
        Assert.Equal(0, rear.motorTorque);
        Press("Vehicle");
        Hold(1, "Vertical", 1);
        Assert.False(car.rigidbody.isKinematic);
        // One step of throttle releases the brake and applies 100 motor torque to the front and
        // rear wheels. Jump then restores the 1000 brake torque.
        Assert.Equal(0, rear.brakeTorque);
        Assert.Equal(100, front.motorTorque);
        Assert.Equal(100, rear.motorTorque);
        Hold(1, "Vertical", 0, "Jump");
        Assert.Equal(1000, rear.brakeTorque);
        Assert.Equal(0, rear.motorTorque);
        Hold(50, "Horizontal", 1);
        Assert.Equal(0, rear.brakeTorque);
        Assert.Equal(30, front.steerAngle);
        Assert.Equal(30, car.transform.eulerAngles.y, 1);
        Step(110);
        // Steering reaches 30 degrees while held and returns to 0 after 110 idle steps.
        Assert.Equal(0, front.steerAngle);
        Time.fixedDeltaTime = 0.04f;
        Press("Vehicle");
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Assert.Equal(0, car.enabledVehicle);
    }

    [Fact]
    public void Job14_AntiRollBarPushesTheWheelsApart()
    {
        Ground();
        var car = Make("Car", new Vector3(0, 1, 0));
        car.AddComponent<Rigidbody>();
        var bar = car.AddComponent<AntiRollBarScript>();
        // The wheels hang at different depths, -0.4 and -0.25. After one step the body must spin
        // about z at below -1 while its linear velocity stays near zero.
        bar.WheelL = Part("Left", car, new Vector3(-1, -0.4f, 0)).AddComponent<WheelCollider>();
        bar.WheelR = Part("Right", car, new Vector3(1, -0.25f, 0)).AddComponent<WheelCollider>();
        car.active = true;
        Step();
        Assert.True(car.rigidbody.angularVelocity.z < -1);
        Near(Vector3.zero, car.rigidbody.velocity);
    }

    [Fact]
    public void Job15_HoverCraneLiftsDrivesTurnsLooksAndLetsThePilotOut()
    {
        Player(new Vector3(0, 1, 0));
        var crane = Crane(new Vector3(3, 1, 0));
        crane.gameObject.active = true;
        Step(110);
        Press("Vehicle");
        Step(20);
        // Within 20 steps of boarding, the crane rises above its starting height of 1.
        Assert.True(crane.transform.position.y > 1.5f);
        float z = crane.transform.position.z;
        Hold(20, "Vertical", 1);
        Assert.True(crane.transform.position.z > z + 1);
        Hold(50, "Horizontal", 1);
        Assert.Equal(30, crane.transform.eulerAngles.y, 1);
        Hold(30, "Mouse X", 1);
        Assert.InRange(crane.cameraObj.transform.localEulerAngles.y, 65, 80);
        Step(110);
        Time.fixedDeltaTime = 0.04f;
        Press("Vehicle");
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Assert.Equal(0, crane.enabledVehicle);
    }
}
