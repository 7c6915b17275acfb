/*
 * Pushes a missile once at start and blows it up when it hits the background or the player, or
 * when it outlives missileLife. Explosion spawns the effect, stops the particles and hides the
 * object at once. The object itself is destroyed after a further missileLife seconds.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

using Random = UnityEngine.Random;

[Serializable]
public class ScatterMissileScript : MonoBehaviour
{
    public float missileSpeed;
    public float missileLife;
    float timeNow;
    public GameObject explosionObj;
    int explosionHappened;
    public ParticleEmitter particleObj;
    public float explosionForce;
    int doAnExplosion;
    public float randomForce;
    GameObject playerObj;
    public float explosionRadius;
    public float upwardsForce;

    public virtual void Start()
    {
        this.timeNow = Time.time;
        // Adds a random amount between randomForce and 0 to missileSpeed, and applies the sum once
        // as a force along the missile's local y axis.
        rigidbody.AddRelativeForce(0, (missileSpeed + Random.Range(randomForce, 0f)), 0);
    }

    public virtual void OnCollisionEnter(Collision other)
    {
        // A background hit marks the missile as exploded at once. A player hit only asks for the
        // explosion, which Update carries out on its next frame.
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(other.gameObject, "tag"), "Background") && explosionHappened != 1)
        {
            explosionHappened = 1;
            doAnExplosion = 1;
        }

        if ((RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(other.gameObject, "tag"), "Player") && explosionHappened != 1))
        {
            doAnExplosion = 1;
        }
    }

    public virtual void Update()
    {
        if (!(Mathf.Abs((this.timeNow - Time.time)) <= missileLife))
        {
            Explosion();
        }

        // Setting 2 before the call keeps one request from exploding twice.
        if (doAnExplosion == 1)
        {
            doAnExplosion = 2;
            Explosion();
        }
    }

    public virtual void Explosion()
    {
        Instantiate(explosionObj, transform.position, transform.rotation);
        Destroy(gameObject, missileLife);
        // Pushes the lifetime clock one second ahead; deactivating the object then stops further
        // Update calls.
        this.timeNow = (Time.time + 1);
        explosionHappened = 1;
        gameObject.active = false;
        particleObj.emit = false;
    }

    public virtual void Main()
    {
        this.playerObj = GameObject.FindWithTag("MainCamera");
    }
}
