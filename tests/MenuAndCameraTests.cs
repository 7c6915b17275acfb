/*
 * Covers the title menu, the camera rig's health display and damage, respawning and the pause
 * menu. Tests click screen points with Host.Click, advance frames, and read drawn text with Shown
 * and printed lines with Printed. Most start from Player, which adds ground, the camera rig and an
 * avatar; health and difficulty are changed directly through public fields or Set.
 */
using UnityEngine;
using Xunit;

public class MenuAndCameraTests : GameTest
{
    [Fact]
    public void Job01_TitleMenuPagesTheStoryIntoLevel1()
    {
        Levels.Build(0);
        Step();
        // The click at (400, 320) opens story page 1, and (100, 560) goes back to the start
        // button.
        Host.Click(400, 320);
        Step();
        Assert.True(Shown("story 1"));
        Host.Click(100, 560);
        Step(2);
        Assert.True(Shown("start button"));
        Host.Click(400, 320);
        Step();
        // From story 1, six clicks at (700, 560) reach story 7, and one more loads level 1, which
        // must contain a Player-tagged object.
        for (int i = 0; i < 6; i++)
        {
            Host.Click(700, 560);
            Step();
        }
        Step();
        Assert.True(Shown("story 7"));
        Host.Click(700, 560);
        Step();
        Assert.Equal(1, Printed("level loaded: 1"));
        Assert.NotNull(GameObject.FindWithTag("Player"));
    }

    [Fact]
    public void Job02_CameraRigFollowsItsTargetAndDrawsHealth()
    {
        var (rig, avatar) = Player(new Vector3(0, 1, 0));
        Step();
        Near(avatar.GetComponent<PlayerFPSScript>().cameraObj.transform.position, rig.transform.position);
        Assert.True(Shown("100"));
        var other = Make("Other", new Vector3(5, 5, 5));
        other.active = true;
        rig.ChangeTarget(other);
        // The cursor is unlocked by hand so the next step can be seen locking it again.
        Screen.lockCursor = false;
        Step();
        Near(new Vector3(5, 5, 5), rig.transform.position);
        Assert.True(Screen.lockCursor);
        // Health below zero must still be drawn as "0".
        rig.healthVar = -20;
        Step();
        Assert.True(Shown("0"));
    }

    [Fact]
    public void Job03_HitsHurtThePlayerAndShowTheDamageIcon()
    {
        var (rig, avatar) = Player(new Vector3(0, 1, 0));
        Step();
        Body("Bullet", new Vector3(0, 1, 0.4f), "TurretBullet");
        Body("Missile", new Vector3(0, 1, -0.4f), "Missile");
        Step();
        // A TurretBullet costs 2 and a Missile 25, both in one step.
        Assert.Equal(100 - 2 - 25, rig.healthVar);
        Assert.True(Shown("damage icon"));
        // The icon must be gone within 30 frames.
        Step(30);
        Assert.False(Shown("damage icon"));
    }

    [Theory]
    [InlineData(0, -5, 99)]
    [InlineData(1, -5, 98)]
    [InlineData(2, -5, 95)]
    public void ChangeHealthDividesDamageByDifficulty(int difficulty, int damage, int health)
    {
        var (rig, _) = Player(new Vector3(0, 1, 0));
        Set(rig, "stateOfDifficulty", difficulty);
        rig.ChangeHealth(damage);
        Assert.Equal(health, rig.healthVar);
    }

    [Fact]
    public void LandmineAndAndroidBulletHitsUseTheirOwnDamage()
    {
        var (rig, _) = Player(new Vector3(0, 1, 0));
        Step();
        Body("Mine", new Vector3(0.4f, 1, 0), "Landmine");
        Body("Shot", new Vector3(-0.4f, 1, 0), "AndroidBullet");
        Step();
        // A Landmine costs 5 and an AndroidBullet 2.
        Assert.Equal(100 - 5 - 2, rig.healthVar);
    }

    GameObject RespawnPoint(Vector3 at, bool enabled)
    {
        var point = Make("Respawn Point", at, "Respawn");
        var script = point.AddComponent<RespawnScript>();
        // The point's own object is its respawn position.
        script.respawnPoint = point;
        script.enabledVar = enabled;
        point.active = true;
        return point;
    }

    [Fact]
    public void Job04_DeathSinksTheCameraThenRespawnsAtFullHealth()
    {
        var (rig, avatar) = Player(new Vector3(0, 1, 0));
        RespawnPoint(new Vector3(20, 1, 0), true);
        Step();
        rig.healthVar = 0;
        Step();
        // At zero health the avatar is destroyed by the next step.
        Assert.False(avatar);
        Step(60);
        // 60 frames later the camera has sunk to y 0.5.
        Assert.Equal(0.5f, rig.transform.position.y, 3);
        Step(200);
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Near(new Vector3(20, 1, 0), GameObject.FindWithTag("Player").transform.position, 0.3f);
        Assert.Equal(100, rig.healthVar);
        Assert.True(Shown("You have been Respawned at the nearest Respawn Point"));
    }

    [Fact]
    public void RespawnTakesTheNearestEnabledPointOrNone()
    {
        var (rig, _) = Player(new Vector3(0, 1, 0));
        RespawnPoint(new Vector3(5, 1, 0), false);
        RespawnPoint(new Vector3(30, 1, 0), true);
        // The disabled point at 5 units is skipped, and the point at 20 wins over the one at 30.
        RespawnPoint(new Vector3(20, 1, 0), true);
        rig.healthVar = 0;
        Step(300);
        Near(new Vector3(20, 1, 0), GameObject.FindWithTag("Player").transform.position, 0.3f);

        foreach (var point in GameObject.FindGameObjectsWithTag("Respawn")) point.GetComponent<RespawnScript>().enabledVar = false;
        rig.healthVar = 0;
        Step(300);
        // The running total stays at 1, so no enabled point means no new clone on the second
        // death, yet health is restored to 100.
        Assert.Equal(1, Printed("spawned: Player(Clone)"));
        Assert.Equal(100, rig.healthVar);
    }

    [Fact]
    public void Job05_PauseMenuStopsTimeAndOffersItsControls()
    {
        var (rig, _) = Player(new Vector3(0, 1, 0));
        Step();
        // Pause stops time and audio and shows its menu.
        Press("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.True(Shown("Return To Game"));
        // (400, 330) shows the controls text and plays one button sound.
        Host.Click(400, 330);
        Step();
        Assert.True(Shown("W A S D: walk"));
        Assert.Equal(1, Printed("sound: button sound at Main Camera"));
        Host.Click(400, 130);
        Step();
        // After the click at (400, 130), the one at (350, 290) must leave the volume at 0.25.
        Host.Click(350, 290);
        Step();
        Assert.Equal(0.25f, AudioListener.volume, 3);
        Host.Click(480, 370);
        Step();
        // (400, 210) returns to the game with time and audio running again.
        Host.Click(400, 210);
        Step();
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        rig.ChangeHealth(-5);
        // A −5 change gives 95, matching the difficulty-2 row of the theory above.
        Assert.Equal(95, rig.healthVar);
        Press("Pause");
        // (400, 410) loads level 0 and must leave timeScale at 1.
        Host.Click(400, 410);
        Step();
        Assert.Equal(1, Printed("level loaded: 0"));
        Assert.Equal(1, Time.timeScale);
    }
}
