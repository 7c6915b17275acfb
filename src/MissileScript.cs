/*
 * Propels a missile and explodes it when its life runs out or on qualifying collisions, then hides
 * it until a delayed destroy. Collisions only set doAnExplosion to 1, and Update turns that into
 * one Explosion call by moving it to 2. Explosion sets explosionHappened, which stops propulsion
 * and the timeout check.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MissileScript : MonoBehaviour
{
    public void Start () 
    {
        timeNow = Time.time;
    }

    public void OnCollisionEnter (Collision other) 
    {
        // Background contact counts only with collisionWithGround, any contact counts with
        // collisionWithEverything, and Player or Hovercraft contact counts unless the missile has
        // already exploded.
        if ( collisionWithGround && other.gameObject.tag == "Background" )
        {
            doAnExplosion = 1;
        }

        if ( collisionWithEverything )
        {
            doAnExplosion = 1;
        }

        if ( ( other.gameObject.tag == "Player" || other.gameObject.tag == "Hovercraft") && ( explosionHappened != 1 ) )
        {

            doAnExplosion = 1;
        }
    }

    public void Update () 
    {
        // Once missileLife runs out, Explosion is called, but only once: an exploded missile
        // waits for its destroy.
        if ( Mathf.Abs(timeNow-Time.time) <= missileLife || explosionHappened == 1 )
        {
        }
        else
        {
            Explosion();
        }

        if ( !(explosionHappened == 1) )
        {
            if ( constantVelocity )
            {
                // The velocity is set to missileSpeed along the local y axis, so the speed stays
                // the same.
                rigidbody.velocity = transform.up * missileSpeed;
            }
            else
            {   
                // Otherwise the same force is added along local y every frame, so the missile
                // keeps speeding up.
                rigidbody.AddRelativeForce(0,missileSpeed,0);
            }
        }

        if ( doAnExplosion == 1 )
        {
            doAnExplosion = 2;
            Explosion();
        }
    }

    public void Explosion () 
    {
        Instantiate (explosionObj, transform.position, transform.rotation);
        // The destroy delay reuses missileLife, so after a blast the hidden missile lingers for
        // that many seconds.
        Destroy(gameObject, missileLife);
        timeNow = Time.time + 1;
        explosionHappened = 1;
        // Making the body kinematic stops physics moving the remains, while the emitter and
        // renderer are switched off so nothing shows.
        rigidbody.isKinematic = true;
        particleObj.emit = false;
        gameObject.renderer.enabled = false;
    }

    public bool constantVelocity;
    public bool collisionWithGround;
    public bool collisionWithEverything;
    public float missileSpeed;
    public float missileLife;
    private float timeNow;
    public GameObject explosionObj; 
    private int explosionHappened;
    public ParticleEmitter particleObj;
    public float explosionForce;
    private int doAnExplosion;
}
