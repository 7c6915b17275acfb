/*
 * Drives a projectile that turns to face the object held in CameraScript.cameraObj, then pushes
 * itself forward with physics until its lifetime runs out or it hits something. A timeout or a
 * collision only raises the doAnExplosion flag, and the next FixedUpdate spawns the explosion and
 * deactivates the object, so both paths end in one place.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AndroidBulletScript : MonoBehaviour
{
    GameObject playerObj;
    public float speedVar;
    public float timeAlive;
    float timeOnWake;
    public float randomnessVar;
    public GameObject explosionObj;
    int explosionHappened;
    int doAnExplosion;

    public virtual void Awake()
    {
        timeOnWake = Time.time;
        // Frozen rotation keeps the heading set by LookAt in Start, so the forward force stays
        // aimed at the target.
        GetComponent<Rigidbody>().freezeRotation = true;
        playerObj = CameraScript.cameraObj;
    }

    public virtual void Start()
    {
        transform.LookAt(playerObj.transform);
    }

    public virtual void FixedUpdate()
    {
        // Age is measured from the Awake time: with timeAlive 3 and a wake at 10 s, this fires
        // from about 13 s on.
        if (timeAlive < Mathf.Abs(timeOnWake - Time.time)) doAnExplosion = 1;
        if (doAnExplosion == 1)
        {
            doAnExplosionNow();
            doAnExplosion = 0;
            explosionHappened = 1;
        }
        GetComponent<Rigidbody>().AddRelativeForce(0, 0, speedVar);
    }

    public virtual void doAnExplosionNow()
    {
        Instantiate(explosionObj, transform.position, transform.rotation);
        // Deactivating right after stops further FixedUpdate and collision calls, and the object
        // is removed timeAlive seconds later.
        Destroy(gameObject, timeAlive);
        gameObject.active = false;
        explosionHappened = 1;
    }

    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(collisionInfo.gameObject, "tag"), "Background") && explosionHappened == 0)
        {
            doAnExplosion = 1;
            explosionHappened = 1;
        }
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(collisionInfo.gameObject, "tag"), "Player") && explosionHappened == 0)
        {
            doAnExplosion = 1;
            explosionHappened = 1;
        }
        // The first collision, whatever the tag, queues the explosion, and explosionHappened keeps
        // later collisions from queuing it again.
        if (explosionHappened == 0)
        {
            doAnExplosion = 1;
            explosionHappened = 1;
        }
    }

    public virtual void Main()
    {
    }
}
