/*
 * Builds either the title screen or the playable level through direct calls. Small helpers make
 * objects, child parts, box colliders and named assets, and the larger builders fill each script's
 * fields from them. The playable level first builds one shared set of templates and hands that
 * same set to every builder, so every spawned bullet, missile and explosion comes from a single
 * copy of each. Only the objects listed at the end of the level are switched on, and the templates
 * never are.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: builds the levels in code, as their scenes would hold them. Scene objects are
/// built inactive, their fields set, then activated; prefabs stay inactive.
/// </summary>
public static class Levels
{
    public static void Build(int level)
    {
        // Only 0 gives the title; every other number, including negatives and numbers above 1,
        // builds the first level.
        if (level == 0) Title();
        else Level1();
    }

    /// <summary>An inactive object: a prefab, or a scene object until it is activated.</summary>
    public static GameObject Make(string name, Vector3 position, string tag = "Untagged")
    {
        // The initializer turns the object off before any component is added.
        // GameObject.AddComponent wakes an active object at once, so scripts added later would
        // otherwise wake before their fields are set.
        var o = new GameObject(name) { active = false, tag = tag };
        o.transform.position = position;
        return o;
    }

    public static GameObject Part(string name, GameObject parent, Vector3 localPosition)
    {
        var o = new GameObject(name);
        // Parenting keeps the world position, so the local offset must be set after it; set
        // before, the offset would be undone when the parent is assigned.
        o.transform.parent = parent.transform;
        o.transform.localPosition = localPosition;
        // Parenting also keeps the world rotation, which leaves a fresh part turned against a
        // rotated parent; this line aligns it with the parent. The part itself stays active and is
        // on only while its parent is.
        o.transform.localRotation = Quaternion.identity;
        return o;
    }

    public static Collider Box(GameObject o, Vector3 scale, float size = 1, bool trigger = false)
    {
        // The collider's box is this scale times size in each axis, so size acts as a multiplier:
        // Box(o, (2,2,2), 20) gives a box 40 units wide. A second call on the same object adds a
        // second collider and sets the same scale again.
        o.transform.localScale = scale;
        var box = o.AddComponent<Collider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A bare object of the asset type that carries only its name; nothing is loaded.
    /// </summary>
    public static T Asset<T>(string name) where T : Object, new() => new T { name = name };

    static void Title()
    {
        var camera = Make("Main Camera", Vector3.zero, "MainCamera");
        camera.AddComponent<Camera>();
        var menu = camera.AddComponent<MainMenuScript>();
        menu.picturesVar = new[] { "title banner", "start button", "story 1", "story 2", "story 3", "story 4", "story 5", "story 6", "story 7" }
            .Select(n => (Texture)Asset<Texture2D>(n)).ToArray();
        menu.buttonOffsetOne = new Vector2(0.1f, 1.8f);
        menu.buttonOffsetTwo = new Vector2(1.6f, 1.8f);
        // Switched on only after the menu's fields are filled, so the script wakes with its
        // pictures and offsets already in place.
        camera.active = true;
    }

    /// <summary>The prefabs that the level spawns.</summary>
    public class Prefabs
    {
        /// <summary>
        /// Each field stays null until MakePrefabs fills it; these objects are only ever copied,
        /// never switched on.
        /// </summary>
        public GameObject overlay, explosion, playerBullet, missile, turretBullet, player, crouchedPlayer;
    }

    public static Prefabs MakePrefabs()
    {
        var p = new Prefabs();
        p.overlay = Make("Overlay", Vector3.zero);
        p.overlay.AddComponent<AudioSource>();
        var text = p.overlay.AddComponent<TriggerStoryTextScript>();
        text.overlayIconTexture = new[] { Asset<Texture2D>("damage icon"), Asset<Texture2D>("vehicle damage icon") };
        text.textMessageText = new[] { "", "", "", "" };
        text.soundFX = new[] { Asset<AudioClip>("message sound") };

        p.explosion = Make("Explosion", Vector3.zero);
        // A trigger box 6 units on a side, so it reaches 3 units from its centre, while the
        // script's radius set below is 6.
        Box(p.explosion, Vector3.one, 6, true);
        p.explosion.AddComponent<ParticleEmitter>();
        var blast = p.explosion.AddComponent<ExplosionScript>();
        blast.explosionRadius = 6;
        blast.explosionForce = 300;
        blast.upwardsForce = 1;
        blast.affectAllRigidBodies = true;

        p.playerBullet = Make("Player Bullet", Vector3.zero, "PlayerBullet");
        Box(p.playerBullet, Vector3.one * 0.2f);
        p.playerBullet.AddComponent<Rigidbody>();
        p.playerBullet.AddComponent<Renderer>();
        // The trail is a child, so it moves with the bullet and is copied along with it; the
        // script reaches it through particleVar.
        var trail = Part("Trail", p.playerBullet, Vector3.zero);
        trail.AddComponent<ParticleEmitter>();
        var bullet = p.playerBullet.AddComponent<PlayerBulletScript>();
        bullet.explosionObj = p.explosion;
        bullet.speed = 2;
        bullet.particleVar = trail;

        // Both projectiles share one explosion template; the turret bullet differs only in its tag
        // and the extra TurretBulletScript added after it.
        p.missile = Missile("Missile", "Missile", p.explosion);
        p.turretBullet = Missile("Turret Bullet", "TurretBullet", p.explosion);
        p.turretBullet.AddComponent<TurretBulletScript>();

        p.player = Avatar("Player", false, p);
        p.crouchedPlayer = Avatar("Crouched Player", true, p);
        // Each avatar names the other as crouchObj, so both must exist before either link is set.
        p.player.GetComponent<PlayerFPSScript>().crouchObj = p.crouchedPlayer;
        p.crouchedPlayer.GetComponent<PlayerFPSScript>().crouchObj = p.player;
        return p;
    }

    /// <summary>A projectile that thrusts along its own y axis and bursts on any contact.</summary>
    static GameObject Missile(string name, string tag, GameObject explosion)
    {
        var o = Make(name, Vector3.zero, tag);
        Box(o, Vector3.one * 0.2f);
        o.AddComponent<Rigidbody>();
        o.AddComponent<Renderer>();
        var missile = o.AddComponent<MissileScript>();
        // The emitter sits on the missile itself, whereas the player bullet's trail is on a child.
        missile.particleObj = o.AddComponent<ParticleEmitter>();
        missile.missileSpeed = 30;
        missile.missileLife = 3;
        missile.constantVelocity = true;
        missile.collisionWithEverything = true;
        missile.explosionObj = explosion;
        return o;
    }

    /// <summary>A muzzle turned so that a missile's y axis points forward.</summary>
    static GameObject Muzzle(string name, GameObject parent, Vector3 localPosition)
    {
        var muzzle = Part(name, parent, localPosition);
        // A 90 degree turn about x carries the local up axis (0,1,0) onto forward (0,0,1), so a
        // missile thrusting along its y axis leaves along the parent's forward direction.
        muzzle.transform.localRotation = Quaternion.Euler(90, 0, 0);
        return muzzle;
    }

    /// <summary>The player's avatar, standing or crouched, with its camera, muzzle and flashlight.</summary>
    public static GameObject Avatar(string name, bool crouched, Prefabs p)
    {
        var avatar = Make(name, Vector3.zero, "Player");
        // The standing avatar is twice as tall in y; the camera height below follows the same
        // choice, 0.8 standing against 0.3 crouched.
        avatar.transform.localScale = crouched ? new Vector3(1, 1, 1) : new Vector3(1, 2, 1);
        var script = avatar.AddComponent<PlayerFPSScript>();
        var head = Part("Camera", avatar, new Vector3(0, crouched ? 0.3f : 0.8f, 0));
        // Made with Part rather than Muzzle, so it keeps the head's orientation without the 90
        // degree turn.
        var muzzle = Part("Muzzle", head, new Vector3(0.3f, -0.2f, 1.2f));
        var flashlight = Part("Flashlight", head, Vector3.zero);
        script.cameraObj = head;
        script.muzzle = muzzle;
        script.lightObj = flashlight.AddComponent<Light>();
        script.playerBullet = p.playerBullet;
        script.turnSpeed = 3;
        // Both limits are on the 0 to 360 scale that Quaternion.eulerAngles returns, where 300
        // lies 60 degrees on the other side of 0.
        script.upLookMax = 300;
        script.downLookMax = 60;
        script.isCrouch = crouched ? 1 : 0;
        script.healthVar = 100;
        script.targetHUD = Asset<Texture2D>("crosshair");
        return avatar;
    }

    /// <summary>The main camera rig, which follows CameraScript.cameraObj.</summary>
    public static CameraScript CameraRig(Prefabs p)
    {
        var rig = Make("Main Camera", Vector3.zero, "MainCamera");
        rig.AddComponent<Camera>();
        Box(rig, Vector3.one * 0.5f);
        // Kinematic, so Rigidbody.AddForce and the physics step leave it in place, while its box
        // still takes part in overlap messages.
        rig.AddComponent<Rigidbody>().isKinematic = true;
        rig.AddComponent<AudioSource>();
        var script = rig.AddComponent<CameraScript>();
        script.healthVar = 100;
        // This points at the template player, not at the player that Level1 builds.
        script.playerObj = p.player;
        script.overlayObj = p.overlay;
        script.healthHUD = Asset<Texture2D>("health icon");
        script.audioButton = Asset<AudioClip>("button sound");
        script.fontSizeVar = 20;
        script.xPlacement = 100;
        script.yPlacement = 200;
        script.ySpacingForOptions = 40;
        script.widthOfButtons = 200;
        script.testArray = new[] { "W A S D: walk", "Mouse: look", "Shift: run", "Space: jump", "C: crouch", "F: flashlight", "R: vehicle or door", "Click: fire" };
        return script;
    }

    public static HovercraftControls Hovercraft(Prefabs p, Vector3 position)
    {
        var craft = Make("Hovercraft", position, "Hovercraft");
        Box(craft, new Vector3(4, 1, 6));
        // The second call first sets size to (1,1,1), and the assignment then replaces it. With
        // scale (4,1,6), the trigger spans 8 by 12 by 12, against the solid box's 4 by 1 by 6.
        Box(craft, new Vector3(4, 1, 6), 1, true).size = new Vector3(2, 12, 2);
        var body = craft.AddComponent<Rigidbody>();
        body.mass = 100;
        body.drag = 2;
        craft.AddComponent<Camera>();
        var h = craft.AddComponent<HovercraftControls>();
        // The follow camera sits 3 up and 9 behind the craft's centre, and the drop-off point sits
        // 4 to the right.
        h.cameraObj = Part("Hovercraft Camera", craft, new Vector3(0, 3, -9));
        h.playerDropOff = Part("Drop Off", craft, new Vector3(4, 1, 0));
        // The muzzles sit 1.5 to each side and 3.5 forward, turned so that missiles leave forward.
        h.muzzleOne = Muzzle("Muzzle One", craft, new Vector3(-1.5f, 0, 3.5f));
        h.muzzleTwo = Muzzle("Muzzle Two", craft, new Vector3(1.5f, 0, 3.5f));
        h.ufoSpeed = 1500;
        h.ufoLift = 500;
        h.ufoLength = 3;
        h.ufoTurn = 60;
        h.ufoDrag = 2;
        h.readjustVar = 10;
        h.mouseMove = 3;
        h.rightLookMax = 60;
        h.leftLookMax = 300;
        h.upLookMax = 330;
        h.downLookMax = 30;
        h.healthVar = 1000;
        h.fontSizeVar = 20;
        h.healthHUD = Asset<Texture2D>("hovercraft health icon");
        h.playerFPS = p.player;
        h.explosionObj = p.explosion;
        h.overlayObj = p.overlay;
        h.shootingProj = p.missile;
        return h;
    }

    public static TurretScript Turret(Prefabs p, Vector3 position)
    {
        var turret = Make("Turret", position);
        Box(turret, new Vector3(2, 2, 2));
        // The trigger is 40 units on a side, reaching 20 from the centre in each axis, while the
        // solid box stays 2 across.
        Box(turret, new Vector3(2, 2, 2), 20, true);
        var t = turret.AddComponent<TurretScript>();
        // The muzzles hang from the top part, so they turn with it.
        t.turretTop = Part("Turret Top", turret, new Vector3(0, 1.5f, 0));
        t.muzzleOne = Muzzle("Muzzle One", t.turretTop, new Vector3(-0.4f, 0, 1.5f));
        t.muzzleTwo = Muzzle("Muzzle Two", t.turretTop, new Vector3(0.4f, 0, 1.5f));
        t.rotationSpeed = 90;
        t.timeToShoot = 0.3f;
        t.angleAllowed = 10;
        t.rateOfFire = 2;
        t.howManyBullets = 3;
        t.healthVar = 50;
        t.playerBulletVar = 10;
        t.hovercraftMissileVar = 50;
        t.bulletPrefab = p.turretBullet;
        t.explosionObj = p.explosion;
        return t;
    }

    static void Level1()
    {
        var p = MakePrefabs();
        var terrain = Make("Terrain", Vector3.zero);
        // Layer 9 is not bit 2, the one bit that the default raycast mask in Physics clears, so
        // default raycasts still hit the ground.
        terrain.layer = 9;
        terrain.AddComponent<Terrain>();

        var spawn = Make("Respawn Point", new Vector3(0, 1, 0), "Respawn");
        Box(spawn, new Vector3(4, 4, 4), 1, true);
        // The spawn point is a child half a unit above the trigger's centre.
        spawn.AddComponent<RespawnScript>().respawnPoint = Part("Spawn", spawn, new Vector3(0, 0.5f, 0));

        var key = Make("Key", new Vector3(-10, 1, 0));
        Box(key, Vector3.one, 1, true);
        key.AddComponent<Renderer>();
        key.AddComponent<AudioSource>();
        key.AddComponent<KeyPickupScript>().soundFX = Asset<AudioClip>("key sound");

        var door = Make("Door", new Vector3(-10, 2, 10));
        Box(door, new Vector3(6, 4, 6), 1, true);
        var doorScript = door.AddComponent<DoorScript>();
        // The door's destroyedObj holds the same key object that was placed above.
        doorScript.destroyedObj = new[] { key };
        doorScript.doorOpen = new Vector3(0, 90, 0);
        doorScript.speedVar = 90;

        var exit = Make("Exit", new Vector3(0, 1, -30));
        Box(exit, new Vector3(4, 4, 4), 1, true);
        // 0 is the number for which Build makes the title.
        exit.AddComponent<NextLevelScript>().levelNumber = 0;

        var craft = Hovercraft(p, new Vector3(10, 1.5f, 0));
        var turret = Turret(p, new Vector3(0, 1, 40));
        var rig = CameraRig(p);
        // This is a separate avatar, not a copy of p.player. It links to the crouched template,
        // while that template's crouchObj still points at p.player.
        var player = Avatar("Player", false, p);
        player.GetComponent<PlayerFPSScript>().crouchObj = p.crouchedPlayer;
        player.transform.position = new Vector3(0, 1, 0);
        // The terrain comes first, so Terrain.activeTerrain, which looks only at active objects,
        // can find it before the rest wake. Parts turn on with their parents; the templates in p
        // stay off.
        foreach (var o in new[] { terrain, rig.gameObject, spawn, key, door, exit, craft.gameObject, turret.gameObject, player })
            o.active = true;
    }
}
