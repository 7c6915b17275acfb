/*
 * Pushes a bullet forward each physics step and, on its first collision, spawns an explosion,
 * hides the bullet, stops its particles and destroys it 2 seconds later. enabledVar is 1 while the
 * bullet flies, and clearing it stops the force and makes later collisions do nothing.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerBulletScript : MonoBehaviour
{
    public void OnCollisionEnter (Collision colInfo) 
    {
        if ( enabledVar == 1 )
        {
            Instantiate (explosionObj,transform.position,transform.rotation);
            Destroy(gameObject,2);
            enabledVar = 0;
            renderer.enabled = false;
            particleVar.particleEmitter.emit = false;
        }
    }

    public void FixedUpdate () 
    {
        if ( enabledVar == 1 )
        {
            // VelocityChange adds speed to the velocity along local forward each step, ignoring
            // mass.
            rigidbody.AddRelativeForce (Vector3.forward*speed, ForceMode.VelocityChange);
        }
    }

    public GameObject explosionObj;
    public float speed;
    private int enabledVar = 1;
    public GameObject particleVar;
}
