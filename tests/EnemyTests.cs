/*
 * Exercises each enemy and projectile script in a built scene and checks it from outside:
 * positions, rotations, velocities, fields read by reflection, and lines the game prints. Enemy
 * builds any of the six enemy kinds from one fixture and sets only the fields that kind declares,
 * so one table of values serves them all. Each test places a camera with Eye, activates the
 * object, advances frames with Step, and counts printed lines such as spawned clones. The log is
 * never cleared inside a test, so every count is a running total. Where times are traced below,
 * they rest on the test's own expectations, which fit 0.02 s per Step.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Prefabs every fixture fires and explodes with; tests count their clones through the printed
    /// "spawned: Shot(Clone)" and "spawned: Flash(Clone)" lines.
    /// </summary>
    readonly GameObject shot, flash;

    public EnemyTests()
    {
        shot = Make("Shot", Vector3.zero);
        flash = Make("Flash", Vector3.zero);
    }

    /// <summary>An enemy with a body, a trigger of 20 around it, a top with two muzzles, and plain
    /// prefabs for what it fires and its explosion.</summary>
    T Enemy<T>(Vector3 at) where T : MonoBehaviour
    {
        var o = Make(typeof(T).Name, at);
        Levels.Box(o, Vector3.one);
        Levels.Box(o, Vector3.one, 20, true);
        o.AddComponent<Rigidbody>().drag = 5;
        o.AddComponent<AudioSource>();
        o.AddComponent<Animation>();
        var script = o.AddComponent<T>();
        var top = Part("Top", o, new Vector3(0, 1, 0));
        // With these numbers the damage theory expects 20 − 5 = 15 after one PlayerBullet hit and
        // 15 − 15 = 0 after one Missile hit.
        var values = new (string, object)[]
        {
            ("healthVar", 20), ("playerBulletVar", 5), ("hovercraftMissileVar", 15), ("explosionObj", flash),
            ("gunVar", top), ("turretTop", top), ("muzzleOne", Part("Muzzle One", top, new Vector3(-0.3f, 0, 1))),
            ("muzzleTwo", Part("Muzzle Two", top, new Vector3(0.3f, 0, 1))), ("bulletPrefab", shot), ("missileObj", shot),
            ("projectileObj", shot), ("rotationSpeed", 90f), ("angleAllowed", 10f), ("speedVar", 10f),
        };
        // GetField without flags finds public fields only, so entries a kind does not declare
        // publicly are skipped instead of making Set fail on a missing field.
        foreach (var (field, value) in values)
            if (typeof(T).GetField(field) != null) Set(script, field, value);
        return script;
    }

    /// <summary>
    /// Passes when t's heading points at target within 2 degrees, ignoring height: y of the offset
    /// is zeroed so LookRotation gives a level rotation, which only matches if t has no pitch or
    /// roll; target must not sit straight above or below t.
    /// </summary>
    static void Faces(Transform t, Vector3 target)
    {
        Vector3 to = target - t.position;
        to.y = 0;
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(to), t.rotation) < 2, $"turned {t.eulerAngles}");
    }

    [Theory]
    [InlineData(typeof(FloaterBotScript))]
    [InlineData(typeof(FloatingAndroidScript))]
    [InlineData(typeof(ShockDroidScript))]
    [InlineData(typeof(TurretScript))]
    [InlineData(typeof(TowerSpinnerScript))]
    [InlineData(typeof(LandMineScript))]
    public void EnemiesLoseHealthToHitsAndExplodeAtZero(Type kind)
    {
        Ground();
        Eye(new Vector3(0, 0, -100));
        // Enemy is generic and private, so the Type from InlineData is turned into the matching
        // closed method by reflection; Instance | NonPublic matches its private instance
        // declaration.
        var enemy = (MonoBehaviour)typeof(EnemyTests).GetMethod("Enemy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .MakeGenericMethod(kind).Invoke(this, new object[] { Vector3.zero });
        // Activation comes last, after every field has been set.
        enemy.gameObject.active = true;
        Step();
        // A PlayerBullet-tagged body half a unit in front overlaps the enemy's unit box.
        Body("Bullet", enemy.transform.position + new Vector3(0, 0, 0.5f), "PlayerBullet");
        Step();
        Assert.Equal(15, Get<int>(enemy, "healthVar"));
        // The missile takes the remaining 15; two steps then let the enemy be destroyed (a
        // destroyed Unity object tests false) and spawn exactly one explosion.
        Body("Missile", enemy.transform.position + new Vector3(0, 0, -0.5f), "Missile");
        Step(2);
        Assert.False(enemy.gameObject);
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
    }

    [Fact]
    public void Job30_FloaterBotAimsFiresAndCirclesWhileTheCameraIsNear()
    {
        Ground();
        var eye = Eye(new Vector3(0, 3, -30));
        var bot = Enemy<FloaterBotScript>(new Vector3(0, 0, 0));
        bot.waitShoot = 1;
        bot.movementSpeed = 5;
        bot.movementRotation = 90;
        bot.heightVar = 3;
        bot.gameObject.active = true;
        // With the camera 30 units off, 60 frames must bring the bot to heightVar 3 without a
        // single shot.
        Step(60);
        Assert.Equal(3, bot.transform.position.y, 3);
        Assert.Equal(0, Printed("spawned: Shot(Clone)"));
        // The camera now comes close, and within the next 50 frames one shot, a yaw of 90 and
        // drift to x > 1 are expected.
        eye.transform.position = new Vector3(3.2f, 3, -6);
        Step(50);
        Assert.Equal(1, Printed("spawned: Shot(Clone)"));
        Assert.Equal(90, bot.transform.eulerAngles.y, 0);
        Assert.True(bot.transform.position.x > 1);
        Assert.Equal(3, bot.transform.position.y, 3);
        // Circling for 20 s, the gun keeps the aim: pitch 270, yaw that of LookAt plus 270, roll 90.
        for (int frame = 0; frame < 1000; frame++)
        {
            // Halfway through, the camera jumps to the opposite side along z, so the aim check
            // also covers a target that moved.
            if (frame == 500) eye.transform.position = new Vector3(3.2f, 3, 5.5f);
            Step();
            Transform gun = bot.gunVar.transform;
            float yaw = Quaternion.LookRotation(eye.transform.position - gun.position).eulerAngles.y;
            Assert.True(Quaternion.Angle(Quaternion.Euler(270, yaw + 270, 90), gun.rotation) < 5, $"{frame}: {gun.eulerAngles}");
        }
    }

    [Fact]
    public void Job31_FloatingAndroidClosesInFiresBothMuzzlesAndGoesHome()
    {
        Ground();
        var eye = Eye(new Vector3(0, 2, -6));
        var android = Enemy<FloatingAndroidScript>(new Vector3(0, 2, 0));
        android.distanceToMove = 2;
        android.heightVar = 2;
        android.timeToShoot = 0.5f;
        android.gameObject.active = true;
        // 300 frames are 6 s; the android must close from 6 units to between 1.5 and 3 while
        // holding height 2.
        Step(300);
        Faces(android.transform, eye.transform.position);
        Assert.InRange(Vector3.Distance(android.transform.position, eye.transform.position), 1.5f, 3);
        Assert.Equal(2, android.transform.position.y, 3);
        int shots = Printed("spawned: Shot(Clone)");
        // An even count of at least four fits shots fired in pairs from the two muzzles, at least
        // twice.
        Assert.True(shots >= 4 && shots % 2 == 0);
        // With the camera 100 units away, the next 300 frames must bring it back within 2.5 of its
        // start (0, 2, 0).
        eye.transform.position = new Vector3(0, 2, -100);
        Step(300);
        Assert.InRange(Vector3.Distance(new Vector3(0, 2, 0), android.transform.position), 0, 2.5f);
    }

    [Fact]
    public void Job32_ShockDroidTurnsToWhoEntersFiresOneMuzzleAtAFixedHeight()
    {
        var eye = Eye(new Vector3(0, 2, -9));
        var droid = Enemy<ShockDroidScript>(Vector3.zero);
        // There is no Ground in this test, so terrain use is switched off and the droid is
        // expected to hold y 1.5.
        droid.useTerrain = false;
        droid.distanceToMove = 5;
        droid.timeToShoot = 0.5f;
        droid.gameObject.active = true;
        Step(200);
        Faces(droid.transform, eye.transform.position);
        Assert.Equal(1.5f, droid.transform.position.y, 3);
        Assert.True(Printed("spawned: Shot(Clone)") >= 1);
        // z below −1 shows it moved from the origin toward the camera at z −9.
        Assert.True(droid.transform.position.z < -1);
    }

    [Fact]
    public void Job33_TurretAimsAndFiresPairsInBurstsThenPauses()
    {
        // From the origin this camera lies at yaw atan2(5, 5) = 45 degrees, the angle the turret
        // top is checked against.
        Eye(new Vector3(5, 1, 5));
        var turret = Enemy<TurretScript>(Vector3.zero);
        turret.timeToShoot = 0.1f;
        turret.howManyBullets = 2;
        turret.rateOfFire = 1;
        turret.angleAllowed = 30;
        turret.gameObject.active = true;
        Step(80);
        // Counts are running totals: 4 shots by frame 80, then 4 more in the following 40 frames.
        Assert.Equal(4, Printed("spawned: Shot(Clone)"));
        Assert.Equal(45, turret.turretTop.transform.eulerAngles.y, 1);
        Step(40);
        Assert.Equal(8, Printed("spawned: Shot(Clone)"));
    }

    [Fact]
    public void Job34_TowerSpinnerFiresAndPlaysItsAnimationWhileThePlayerIsInside()
    {
        var eye = Eye(new Vector3(0, 0, -30));
        var tower = Enemy<TowerSpinnerScript>(Vector3.zero);
        tower.timeAllowed = 0.5f;
        tower.gameObject.active = true;
        // At 30 units the camera is outside the trigger of 20, so nothing fires.
        Step(60);
        Assert.Equal(0, Printed("spawned: Shot(Clone)"));
        eye.transform.position = new Vector3(0, 0, -5);
        Step(60);
        // 60 frames are 1.2 s; with timeAllowed 0.5 that gives shots at 0, 0.5 and 1.0 s, three of
        // each line.
        Assert.Equal(3, Printed("spawned: Shot(Clone)"));
        Assert.Equal(3, Printed("animation: TowerSpinnerScript"));
    }

    [Fact]
    public void Job35_LandMineChasesTheCameraAndBlowsUpOnThePlayer()
    {
        var eye = Eye(new Vector3(0, 0, -30));
        var mine = Enemy<LandMineScript>(Vector3.zero);
        mine.gameObject.active = true;
        Step();
        // Moving the camera to 8 units puts it inside the trigger; one sound line and a velocity
        // toward −z are expected.
        eye.transform.position = new Vector3(0, 0, -8);
        Step(10);
        Assert.Equal(1, Printed("sound: none at LandMineScript"));
        Assert.True(mine.rigidbody.velocity.z < -0.5f);
        // Once the camera is gone, z velocity must rise over 10 frames, meaning the chase toward
        // −z slows.
        eye.transform.position = new Vector3(0, 0, -100);
        Step();
        float speed = mine.rigidbody.velocity.z;
        Step(10);
        Assert.True(mine.rigidbody.velocity.z > speed);
        // A Player-tagged box of size 1 placed 0.6 away overlaps the mine, which must be destroyed
        // with one explosion.
        Body("Walker", mine.transform.position + new Vector3(0, 0, -0.6f), "Player", 1);
        Step();
        Assert.False(mine.gameObject);
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
    }

    /// <summary>
    /// Clones the level's missile prefab and sets the impacts it explodes on; explosionObj is
    /// flash, so explosions show up as printed Flash clones.
    /// </summary>
    GameObject Missile(bool ground, bool everything)
    {
        var missile = (GameObject)Object.Instantiate(prefabs.missile, Vector3.zero, Quaternion.identity);
        var script = missile.GetComponent<MissileScript>();
        script.collisionWithGround = ground;
        script.collisionWithEverything = everything;
        script.explosionObj = flash;
        return missile;
    }

    [Fact]
    public void Job36_MissileThrustsThenExplodesOnTimeOutHidingAndStopping()
    {
        var missile = Missile(false, false);
        Step(5);
        // Velocity must stay (0, 30, 0) at frames 5 and 55, a steady thrust.
        Near(new Vector3(0, 30, 0), missile.rigidbody.velocity);
        Step(50);
        Near(new Vector3(0, 30, 0), missile.rigidbody.velocity);
        Step(100);
        // By frame 155 (3.1 s) the missile has exploded once and stays in the scene, hidden,
        // kinematic and no longer emitting.
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
        Assert.False(missile.renderer.enabled);
        Assert.True(missile.rigidbody.isKinematic);
        Assert.False(missile.particleEmitter.emit);
        var brief = Missile(false, false);
        // With missileLife 0.5 it must be gone entirely within 60 frames (1.2 s).
        brief.GetComponent<MissileScript>().missileLife = 0.5f;
        Step(60);
        Assert.False(brief);
        Assert.Equal(2, Printed("spawned: Flash(Clone)"));
    }

    [Theory]
    [InlineData(false, false, "Background", false)]
    [InlineData(true, false, "Background", true)]
    [InlineData(true, false, "Untagged", false)]
    [InlineData(false, true, "Untagged", true)]
    [InlineData(false, false, "Player", true)]
    [InlineData(false, false, "Hovercraft", true)]
    public void MissileExplodesOnTheImpactsItIsSetFor(bool ground, bool everything, string tag, bool explodes)
    {
        var missile = Missile(ground, everything);
        var wall = Make("Wall", new Vector3(0, 0.3f, 0), tag);
        Levels.Box(wall, Vector3.one * 0.5f);
        wall.active = true;
        Step(3);
        Assert.Equal(explodes ? 1 : 0, Printed("spawned: Flash(Clone)"));
    }

    GameObject ScatterMissile()
    {
        var prefab = Make("Scatter Missile", Vector3.zero);
        Levels.Box(prefab, Vector3.one * 0.2f);
        prefab.AddComponent<Rigidbody>();
        var script = prefab.AddComponent<ScatterMissileScript>();
        script.particleObj = prefab.AddComponent<ParticleEmitter>();
        script.missileSpeed = 100;
        script.randomForce = 20;
        script.missileLife = 2;
        script.explosionObj = flash;
        // The prefab is built here with its own box, rigidbody, emitter and timings, and each call
        // returns a fresh clone.
        return (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
    }

    [Fact]
    public void Job37_ScatterMissileLaunchesWithRandomnessAndExplodesOnHitOrTimeOut()
    {
        var hit = ScatterMissile();
        var timed = ScatterMissile();
        // Moved 50 units aside so the rock placed on the first missile cannot touch it.
        timed.transform.position = new Vector3(50, 0, 0);
        Step();
        // The range allows for randomForce while still checking the launch.
        Assert.InRange(hit.rigidbody.velocity.y, 2, 2.4f);
        Body("Rock", hit.transform.position, "Background", 1);
        Step(2);
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
        Assert.False(hit.active);
        // 100 more frames are 2 s, which reaches missileLife 2 for the untouched missile.
        Step(100);
        Assert.Equal(2, Printed("spawned: Flash(Clone)"));
        Assert.False(timed.active);
    }

    [Fact]
    public void Job38_ScatterBulletRisesSpinningThenBurstsIntoFragments()
    {
        var bullet = Make("Scatter Bullet", Vector3.zero);
        var script = bullet.AddComponent<ScatterBullet>();
        script.bulletSpeed = 10;
        script.heightToExplode = 1;
        script.howManyProjectiles = 3;
        script.rotateVar = 90;
        script.projectileObj = shot;
        script.explosionObj = flash;
        bullet.active = true;
        Step(3);
        // At 0.02 s per frame, 3 frames give height 3 × 0.02 × 10 = 0.6 and yaw 3 × 0.02 × 90 =
        // 5.4.
        Assert.Equal(0.6f, bullet.transform.position.y, 3);
        Assert.Equal(5.4f, bullet.transform.eulerAngles.y, 2);
        // By frame 6 the height of 1.2 has passed heightToExplode 1, so three fragments, one
        // explosion and a destroyed bullet are expected.
        Step(3);
        Assert.Equal(3, Printed("spawned: Shot(Clone)"));
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
        Assert.False(bullet);
    }

    GameObject AndroidBullet(float timeAlive)
    {
        var prefab = Make("Android Bullet", Vector3.zero, "AndroidBullet");
        Levels.Box(prefab, Vector3.one * 0.2f);
        prefab.AddComponent<Rigidbody>();
        var script = prefab.AddComponent<AndroidBulletScript>();
        script.speedVar = 100;
        script.timeAlive = timeAlive;
        script.explosionObj = flash;
        return (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
    }

    [Fact]
    public void Job39_AndroidBulletFliesAtTheCameraTargetAndExplodesOnce()
    {
        var eye = Eye(new Vector3(0, 0, 10));
        var bullet = AndroidBullet(5);
        Step(5);
        // The camera at (0, 0, 10) sets the flight direction, so velocity must be along +z.
        Near(new Vector3(0, 0, 10), bullet.rigidbody.velocity);
        Step(30);
        Assert.Equal(1, Printed("spawned: Flash(Clone)"));
        Assert.False(bullet.active);
        // Placed at y 50 and away from the camera, this bullet can only explode on its 0.5 s
        // timeout, which the 30 frames (0.6 s) cover.
        var late = AndroidBullet(0.5f);
        late.transform.position = new Vector3(0, 50, 0);
        Step(30);
        Assert.Equal(2, Printed("spawned: Flash(Clone)"));
    }

    [Fact]
    public void Job40_PlayerBulletSpeedsUpThenBurstsOnceAndFades()
    {
        // The level's player bullet flies along +z toward a wall whose near face is at z 4.5.
        var bullet = (GameObject)Object.Instantiate(prefabs.playerBullet, Vector3.zero, Quaternion.identity);
        var wall = Make("Wall", new Vector3(0, 0, 5));
        Levels.Box(wall, new Vector3(4, 4, 1));
        wall.active = true;
        Step(3);
        Near(new Vector3(0, 0, 6), bullet.rigidbody.velocity);
        Step(15);
        // Its explosion is a different prefab, counted as "Explosion(Clone)".
        Assert.Equal(1, Printed("spawned: Explosion(Clone)"));
        Assert.False(bullet.renderer.enabled);
        Assert.False(bullet.GetComponent<PlayerBulletScript>().particleVar.particleEmitter.emit);
        // The hidden bullet lingers, and it must be destroyed within 100 more frames.
        Step(100);
        Assert.False(bullet);
    }
}
