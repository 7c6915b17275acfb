/*
 * Builds single level props and checks how each script reacts over stepped frames: key and door,
 * gated doors, destructibles, explosions, movers, spinners, facing targets, velocity clamping,
 * song, level and story triggers. Trigger and Walker are the shared fixtures: a boxed volume that
 * callers activate after attaching a script, and a Player-tagged body that walks into it.
 * Assertions count printed lines such as "spawned:" and "sound:", and these counts run across the
 * whole test, as the story test shows when it expects the sound count to equal the entry number.
 */
using UnityEngine;
using Xunit;

public class PropTests : GameTest
{
    /// <summary>
    /// Returns the object inactive, so the caller can set script fields before anything runs.
    /// </summary>
    static GameObject Trigger(string name, Vector3 at, float size)
    {
        var o = Make(name, at);
        Levels.Box(o, Vector3.one * size, 1, true);
        return o;
    }

    /// <summary>Something tagged Player walking in.</summary>
    static GameObject Walker(Vector3 at) => Body("Walker", at, "Player", 1);

    [Fact]
    public void Job16_KeyUnlocksTheDoorWhichOpensOnVehicle()
    {
        var (_, avatar) = Player(new Vector3(0, 1, 0));
        var key = Trigger("Key", new Vector3(0, 1, 3), 1);
        key.AddComponent<Renderer>();
        key.AddComponent<AudioSource>();
        key.AddComponent<KeyPickupScript>().soundFX = Levels.Asset<AudioClip>("key sound");
        var door = Trigger("Door", new Vector3(0, 2, 0), 6);
        var script = door.AddComponent<DoorScript>();
        // The door's destroyedObj is the key, and the door only offers to open once the key object
        // is gone.
        script.destroyedObj = new[] { key };
        script.doorOpen = new Vector3(0, 90, 0);
        script.speedVar = 90;
        key.active = door.active = true;
        Step();
        // Pressing Vehicle before the key is collected shows needKeyString and leaves the state
        // Locked.
        Press("Vehicle");
        Assert.True(Shown(script.needKeyString));
        Assert.Equal("Locked", script.stateOfDoor);
        avatar.transform.position = new Vector3(0, 1, 2.5f);
        Step();
        Assert.True(Shown("You picked up a key."));
        Assert.Equal(1, Printed("sound: key sound at Key"));
        // Picking up the key hides its renderer at once, but the object lasts between 145 and 155
        // more steps before it is destroyed.
        Assert.False(key.GetComponent<Renderer>().enabled);
        Step(145);
        Assert.True(key);
        Step(10);
        Assert.False(key);
        Assert.True(Shown("Press R to open the door."));
        Press("Vehicle");
        // The door goes from Opening to Open within 60 steps and ends at the doorOpen yaw of 90.
        Assert.Equal("Opening", script.stateOfDoor);
        Step(60);
        Assert.Equal("Open", script.stateOfDoor);
        Assert.Equal(90, door.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void Job17_GreatDoorOpensOnceItsTargetsAreGone()
    {
        Eye(Vector3.zero);
        var target = Make("Target", Vector3.zero);
        var bar = Make("Bar", Vector3.zero);
        var gate = Make("Gate", Vector3.zero);
        var script = gate.AddComponent<GreatDoorScript>();
        script.destroyedObj = new[] { target };
        script.destroyTheseObj = new[] { bar };
        script.worldRotateTo = new Vector3(0, 90, 0);
        script.speedVar = 90;
        script.overlayObj = prefabs.overlay;
        script.stringVar = "The gate opens";
        target.active = bar.active = gate.active = true;
        // While the target exists, no overlay is spawned.
        Step(5);
        Assert.Equal(0, Printed("spawned: Overlay(Clone)"));
        // Unity's Object.Destroy takes effect at the end of the frame, so two steps are given
        // before the message is checked.
        Object.Destroy(target);
        Step(2);
        Assert.True(Shown("The gate opens"));
        Step(60);
        // The overlay and its message sound each appear once, bar is destroyed, and the gate
        // reaches its world yaw of 90.
        Assert.Equal(1, Printed("spawned: Overlay(Clone)"));
        Assert.Equal(1, Printed("sound: message sound at Overlay(Clone)"));
        Assert.False(bar);
        Assert.Equal(90, gate.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void Job18_DestructibleLosesHealthToHitsAndExplodesWithItsMessage()
    {
        Eye(new Vector3(0, 0, -20));
        var crate = Make("Crate", new Vector3(0, 1, 0));
        Levels.Box(crate, Vector3.one);
        var script = crate.AddComponent<DestructibleScript>();
        script.healthVar = 50;
        script.explosionVar = prefabs.explosion;
        script.displayMessage = true;
        script.stringVar = "Crate destroyed";
        script.overlayObj = prefabs.overlay;
        crate.active = true;
        // A PlayerBullet-tagged body touching the crate takes 14 off its health of 50, leaving 36.
        Body("Bullet", new Vector3(0, 1, 0.5f), "PlayerBullet");
        Step();
        Assert.Equal(36, script.healthVar);
        // A Missile-tagged body then destroys the crate outright from 36, spawning one explosion
        // and showing the message.
        Body("Missile", new Vector3(0, 1, -0.5f), "Missile");
        Step();
        Assert.False(crate);
        Assert.Equal(1, Printed("spawned: Explosion(Clone)"));
        Assert.True(Shown("Crate destroyed"));
        Step();
        // Even with overlayObj set, no message sound is expected from the destructible.
        Assert.Equal(0, Printed("sound: message sound at Overlay(Clone)"));
    }

    [Fact]
    public void Job19_ExplosionPushesBodiesStopsEmittingAndGoes()
    {
        var rock = Body("Rock", new Vector3(1, 0, 0));
        var blast = (GameObject)Object.Instantiate(prefabs.explosion, Vector3.zero, Quaternion.identity);
        Step(9);
        // The rock starts 1 unit along +x from the blast, so a positive x velocity means it was
        // pushed outward.
        Assert.True(rock.rigidbody.velocity.x > 0);
        Assert.True(blast.particleEmitter.emit);
        // Emission stops between step 9 and step 12, and the object is gone by step 152.
        Step(3);
        Assert.False(blast.particleEmitter.emit);
        Step(140);
        Assert.False(blast);
    }

    [Fact]
    public void Job20_GreenExplosionStopsEmittingThenGoes()
    {
        var green = Make("Green", Vector3.zero);
        green.AddComponent<ParticleEmitter>();
        green.AddComponent<GreenExplosionScript>();
        green.active = true;
        Step(4);
        Assert.True(green.particleEmitter.emit);
        Step(2);
        // Emission stops between steps 4 and 6, and the object lasts past step 246 but is gone by
        // step 256.
        Assert.False(green.particleEmitter.emit);
        Step(240);
        Assert.True(green);
        Step(10);
        Assert.False(green);
    }

    [Fact]
    public void Job21_FallingPodLandsAndBurstsItsHatchOnce()
    {
        Ground();
        var pod = Make("Pod", new Vector3(0, 10, 0));
        var hatch = Part("Hatch", pod, new Vector3(0, 0, 1));
        hatch.AddComponent<Rigidbody>().isKinematic = true;
        var script = pod.AddComponent<FallingPodScript>();
        script.speedVar = 10;
        script.hatchObj = hatch;
        script.explosionObj = Make("Flash", Vector3.zero);
        pod.active = true;
        Step(25);
        // Starting at y 10 with speedVar 10, the pod is halfway down after 25 steps, so it is
        // expected at the ground by step 50 and rests at exactly 0 by step 55.
        Assert.Equal(5, pod.transform.position.y, 3);
        Step(30);
        Assert.Equal(0, pod.transform.position.y);
        // Landing makes the hatch non-kinematic and launches it at (0, 10, 25); ten steps later
        // exactly one Flash clone exists, so the burst happens once.
        Assert.False(hatch.rigidbody.isKinematic);
        Near(new Vector3(0, 10, 25), hatch.rigidbody.velocity);
        Step(10);
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
    }

    [Fact]
    public void Job22_FlyAwayLeavesAfterThePlayerEntersTurningItsLiftTo270()
    {
        var ship = Trigger("Ship", Vector3.zero, 4);
        var lift = Part("Lift", ship, Vector3.zero);
        var script = ship.AddComponent<FlyAwayScript>();
        script.liftObj = lift;
        script.endPosition = new Vector3(0, 0, 300);
        script.speedVar = 45;
        ship.active = true;
        Step(10);
        // The ship stays put until something tagged Player enters its box.
        Near(Vector3.zero, ship.transform.position);
        Walker(Vector3.zero);
        Step(50);
        // Fifty steps after entry both the ship's z and the lift's pitch read about 45.
        Near(new Vector3(0, 0, 45), ship.transform.position, 0.1f);
        Assert.Equal(45, lift.transform.localEulerAngles.x, 1);
        Step(300);
        Assert.Equal(300, ship.transform.position.z);
        // The ship stops exactly on endPosition, and the lift stays at 270 for the following 100
        // steps.
        Assert.Equal(270, lift.transform.localEulerAngles.x, 2);
        Step(100);
        Assert.Equal(270, lift.transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void Job23_MoveToStopsOnItsTarget()
    {
        var mover = Make("Mover", Vector3.zero);
        mover.AddComponent<ObjectMoveToScript>().locationVar = new Vector3(0, 0, 10);
        mover.active = true;
        Step(5);
        // The mover advances one unit per step toward locationVar, and after 15 steps it sits
        // exactly on z 10 instead of passing it.
        Near(new Vector3(0, 0, 5), mover.transform.position);
        Step(10);
        Assert.Equal(10, mover.transform.position.z);
    }

    [Fact]
    public void Job24_SpinnerTurnsEachListedObject()
    {
        var a = Make("A", Vector3.zero);
        var b = Make("B", Vector3.zero);
        var spinner = Make("Spinner", Vector3.zero);
        var script = spinner.AddComponent<RotateObjectScript>();
        script.objectsVar = new[] { a, b };
        script.rotationSpeed = new Vector3(0, 90, 0);
        a.active = b.active = spinner.active = true;
        Step(10);
        // A rotationSpeed of 90 gives 18 degrees after ten steps, so each step applies one
        // fiftieth of it, and every listed object turns by the same amount.
        Assert.Equal(18, a.transform.eulerAngles.y, 2);
        Assert.Equal(18, b.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void Job25_LargeTargetFacesTheCameraAboutTheVerticalOnly()
    {
        Eye(new Vector3(10, 5, 0));
        var target = Make("Target", Vector3.zero);
        target.AddComponent<LargeTargetScript>();
        target.active = true;
        Step();
        // With the camera at (10, 5, 0), the target turns to yaw 90 and keeps pitch 0 despite the
        // height difference of 5.
        Near(new Vector3(0, 90, 0), target.transform.eulerAngles);
    }

    [Fact]
    public void Job26_VelocityClampKeepsEachAxisInRangeAndPrintsIt()
    {
        var box = Body("Box", Vector3.zero);
        var clamp = box.AddComponent<PhysicsFixScript>();
        clamp.correctValues = true;
        clamp.printValues = true;
        box.rigidbody.velocity = new Vector3(3, -3, 0.5f);
        Step();
        // correctValues clamps each axis to between -1 and 1, so 3 becomes 1 and -3 becomes -1,
        // while 0.5 stays unchanged.
        Near(new Vector3(1, -1, 0.5f), box.rigidbody.velocity);
        // Unity's Vector3 ToString prints one decimal. The raw velocity is printed once, and the
        // clamped one is printed at least once after it.
        Assert.True(Printed("Box:   velocity:  (3.0, -3.0, 0.5)") == 1);
        Assert.True(Printed("Box:   velocity:  (1.0, -1.0, 0.5)") >= 1);
    }

    [Fact]
    public void Job27_SongPlaysOnTheFirstEntryOnly()
    {
        var jukebox = Trigger("Jukebox", Vector3.zero, 4);
        jukebox.AddComponent<AudioSource>();
        var script = jukebox.AddComponent<PlaySongScript>();
        script.songsVar = new[] { Levels.Asset<AudioClip>("song one"), Levels.Asset<AudioClip>("song two") };
        // songIndex 1 selects the second clip. The walker enters, leaves to z 50 and enters again,
        // but the song plays only once.
        script.songIndex = 1;
        jukebox.active = true;
        var walker = Walker(Vector3.zero);
        Step();
        walker.transform.position = new Vector3(0, 0, 50);
        Step();
        walker.transform.position = Vector3.zero;
        Step();
        Assert.Equal(1, Printed("sound: song two at Jukebox"));
    }

    [Fact]
    public void Job28_NextLevelShowsItsMessageThenLoads()
    {
        Eye(new Vector3(0, 0, -50));
        var exit = Trigger("Exit", Vector3.zero, 4);
        exit.AddComponent<NextLevelScript>().levelNumber = 0;
        exit.active = true;
        Walker(Vector3.zero);
        // The message is shown by step 90, and the level with levelNumber 0 loads between steps 90
        // and 110.
        Step(90);
        Assert.True(Shown("Next level loading..."));
        Assert.Equal(0, Printed("level loaded: 0"));
        Step(20);
        Assert.Equal(1, Printed("level loaded: 0"));
    }

    [Fact]
    public void Job29_StoryTextShowsItsLinesForItsTimeAndCountThenGoes()
    {
        var eye = Eye(new Vector3(0, 0, -50));
        var story = Trigger("Story", Vector3.zero, 4);
        story.AddComponent<AudioSource>();
        var text = story.AddComponent<TriggerStoryTextScript>();
        // Here the eye is moved in and out of the story box to trigger it.
        text.textMessageObjVar = true;
        text.textMessageText = new[] { "Line one", "Line two", "", "Line four" };
        text.textMessagePosition = new Vector2(0, 100);
        text.textMessageSize = new Vector2(300, 30);
        text.textMessageTime = 1;
        text.textMessageHowManyTimes = 2;
        text.playSound = true;
        text.soundFX = new[] { Levels.Asset<AudioClip>("voice") };
        story.active = true;
        for (int entry = 1; entry <= 2; entry++)
        {
            eye.transform.position = Vector3.zero;
            Step();
            // Lines are laid out from textMessagePosition y 100 with a height step of 30, so the
            // fourth line sits at 100 + 3 × 30 = 190. The empty third line keeps its slot but is
            // not drawn, which leaves three drawn items.
            Assert.Contains(Host.Drawn, c => c.text == "Line four" && c.rect.y == 190);
            Assert.Equal(3, Host.Drawn.Count);
            Assert.Equal(entry, Printed("sound: voice at Story"));
            // With textMessageTime 1, the lines are gone after 55 steps.
            Step(55);
            Assert.False(Shown("Line one"));
            eye.transform.position = new Vector3(0, 0, -50);
            Step();
        }
        // After the two entries allowed by textMessageHowManyTimes, the next entry destroys the
        // story object.
        eye.transform.position = Vector3.zero;
        Step();
        Assert.False(story);
    }
}
