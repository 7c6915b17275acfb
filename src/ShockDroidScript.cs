/*
 * A hovering droid holds its height until an object tagged Player or MainCamera enters its
 * trigger, and from then on it keeps tracking that object. Each physics step it turns toward the
 * target about the vertical axis only. It pushes forward while farther than distanceToMove, and
 * fires from muzzleOne when aimed closely enough and past its shot delay. Player bullets and
 * missiles subtract fixed amounts from healthVar, and the next step at zero or below spawns an
 * explosion and removes the droid.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

using Random = UnityEngine.Random;

[Serializable]
public class ShockDroidScript : MonoBehaviour
{
    GameObject playerObj;
    public float rotationSpeed;
    public float distanceToMove;
    public float speedVar;
    public float heightVar;
    /// <summary>
    /// 0 while idle and 1 once a target has entered the trigger. Nothing here sets it back to 0, so
    /// the idle branch only runs before the first entry.
    /// </summary>
    int enabledVar;
    public GameObject muzzleOne;
    public float timeToShoot;
    /// <summary>
    /// Set in Awake, so the first shot also waits more than timeToShoot seconds.
    /// </summary>
    float lastTimeShot;
    public float angleAllowed;
    public float rateOfFire;
    public float howManyBullets;
    public GameObject bulletPrefab;
    public int healthVar;
    public int playerBulletVar;
    public int hovercraftMissileVar;
    public GameObject explosionObj;
    public bool useTerrain = true;
    public float setHeightVar = 1.5f;

    public virtual void Awake()
    {
        lastTimeShot = Time.time;
        // Physics cannot tip or spin the droid; only the code below sets its rotation.
        rigidbody.freezeRotation = true;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "Player" || other.tag == "MainCamera"))
        {
            enabledVar = 1;
            // The droid tracks whichever matching object entered the trigger last.
            playerObj = other.gameObject;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
    }

    public virtual void OnCollisionEnter(Collision colInfo)
    {
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "PlayerBullet"))
        {
            healthVar = healthVar - playerBulletVar;
        }

        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Missile"))
        {
            healthVar = healthVar - hovercraftMissileVar;
        }
    }

    public virtual void FixedUpdate()
    {
        // Destroy is deferred, so the droid stops here, and gets no further step.
        if (healthVar <= 0)
        {
            Instantiate(explosionObj, transform.position, transform.rotation);
            Destroy(gameObject);
            enabled = false;
            return;
        }

        Vector3 directionVar;
        Quaternion desiredRotation;
        float terrainHeight;
        Vector3 pitchAngles;
        float fixedHeight;
        Vector3 rollAngles;
        float idleTerrainHeight;
        Vector3 terrainPosition;
        float idleFixedHeight;
        Vector3 fixedPosition;
        Vector3 idleTerrainPosition;
        if (enabledVar == 1)
        {
            directionVar = (playerObj.transform.position - transform.position);
            desiredRotation = Quaternion.LookRotation(directionVar);
            // Turns by at most rotationSpeed degrees per second toward the target. With
            // rotationSpeed 90 and a 0.02 second step, that is 1.8 degrees per step.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, desiredRotation, rotationSpeed * Time.deltaTime);
            // Pitch and roll are cleared so the droid only yaws, even when the target is above or
            // below it.
            pitchAngles = transform.eulerAngles;
            pitchAngles.x = 0;
            transform.eulerAngles = pitchAngles;
            rollAngles = transform.eulerAngles;
            rollAngles.z = 0;
            transform.eulerAngles = rollAngles;
            // Pushes forward along the droid's own facing every step while it is farther than
            // distanceToMove. The force builds up speed on the rigidbody, and nothing here brakes
            // it once it is inside that range.
            if (!(distanceToMove >= Vector3.Distance(transform.position, playerObj.transform.position)))
            {
                rigidbody.AddRelativeForce(Vector3.forward * speedVar);
            }

            // Shoots when the angle to the target is under angleAllowed and more than timeToShoot
            // seconds have passed. The angle is measured against the full look rotation with its
            // pitch, while the droid itself is flattened. A target far above or below therefore
            // keeps the angle large and can keep the droid from firing.
            if (!(angleAllowed <= Quaternion.Angle(desiredRotation, transform.rotation)) && !(timeToShoot >= Mathf.Abs((Time.time - lastTimeShot))))
            {
                lastTimeShot = Time.time;
                Instantiate(bulletPrefab, muzzleOne.transform.position, muzzleOne.transform.rotation);
            }

            if (useTerrain)
            {
                // Holds the droid heightVar above the terrain height sampled under it, replacing
                // whatever height physics gave it this step. With useTerrain off it sits at
                // setHeightVar instead.
                terrainHeight = (Terrain.activeTerrain.SampleHeight(transform.position) + heightVar);
                terrainPosition = transform.position;
                terrainPosition.y = terrainHeight;
                transform.position = terrainPosition;
            }

            else
            {
                fixedHeight = setHeightVar;
                fixedPosition = transform.position;
                fixedPosition.y = fixedHeight;
                transform.position = fixedPosition;
            }
        }

        if (enabledVar == 0)
        {
            if (useTerrain)
            {
                // An idle droid follows the same height rule, so it stays at its hover height
                // before it is activated.
                idleTerrainHeight = (Terrain.activeTerrain.SampleHeight(transform.position) + heightVar);
                idleTerrainPosition = transform.position;
                idleTerrainPosition.y = idleTerrainHeight;
                transform.position = idleTerrainPosition;
            }

            else
            {
                idleFixedHeight = setHeightVar;
                Vector3 idleFixedPosition = transform.position;
                idleFixedPosition.y = idleFixedHeight;
                transform.position = idleFixedPosition;
            }
        }
    }

    /// <summary>
    /// Sets playerObj to the object tagged MainCamera; a trigger entry replaces it.
    /// </summary>
    public virtual void Main()
    {
        this.playerObj = GameObject.FindWithTag("MainCamera");
    }
}
