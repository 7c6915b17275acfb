/*
 * Clamps each axis of the rigidbody's velocity into its min and max range when correctValues is
 * set, and logs linear and angular velocity when printValues is set. The same check runs in Update
 * and in FixedUpdate, so it applies once per rendered frame and once per physics step. Angular
 * velocity is printed but never clamped.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PhysicsFixScript : MonoBehaviour
{
    public void Update () 
    {
        if ( printValues )
        {
            print(gameObject.name + ":   velocity:  "+ rigidbody.velocity);
            print(gameObject.name + ":   angular velocity:  "+ rigidbody.angularVelocity);
        }

        // tempVec is a snapshot taken before any correction, so every test reads it, while each
        // write rebuilds from the current velocity and keeps earlier axis corrections.
        Vector3 tempVec = rigidbody.velocity;

        if ( correctValues )
        {
            // With maxX 1 a velocity x of 3 becomes 1, and with minX -1 an x of -3 becomes -1.
            if (!(tempVec.x <= maxX))
            {
                rigidbody.velocity = new Vector3 (Mathf.Min (maxX, rigidbody.velocity.x), rigidbody.velocity.y, rigidbody.velocity.z);
            }
            if (!(tempVec.y <= maxY))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Mathf.Min (maxY, rigidbody.velocity.y), rigidbody.velocity.z);
            }
            if (!(tempVec.z <= maxZ))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y, Mathf.Min (maxZ, rigidbody.velocity.z));
            }
            // Minimum tests use the old snapshot, so a min above the max is not caught: with minX
            // 2 and maxX 1, an x of 0 ends at 2, above the max.
            if (!(tempVec.x >= minX))
            {
                rigidbody.velocity = new Vector3 (Mathf.Max (minX, rigidbody.velocity.x), rigidbody.velocity.y, rigidbody.velocity.z);
            }
            if (!(tempVec.y >= minY))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Mathf.Max (minY, rigidbody.velocity.y), rigidbody.velocity.z);
            }
            if (!(tempVec.z >= minZ))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y, Mathf.Max (minZ, rigidbody.velocity.z));
            }
        }
    }

    /// <summary>
    /// Repeats the clamp at each physics step, since a rendered frame can have zero or several
    /// steps.
    /// </summary>
    public void FixedUpdate () 
    {
        if ( printValues )
        {
            print(gameObject.name + ":   velocity:  "+ rigidbody.velocity);
            print(gameObject.name + ":   angular velocity:  "+ rigidbody.angularVelocity);
        }

        Vector3 tempVec = rigidbody.velocity;

        if ( correctValues )
        {
            if (!(tempVec.x <= maxX))
            {
                rigidbody.velocity = new Vector3 (Mathf.Min (maxX, rigidbody.velocity.x), rigidbody.velocity.y, rigidbody.velocity.z);
            }
            if (!(tempVec.y <= maxY))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Mathf.Min (maxY, rigidbody.velocity.y), rigidbody.velocity.z);
            }
            if (!(tempVec.z <= maxZ))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y, Mathf.Min (maxZ, rigidbody.velocity.z));
            }
            if (!(tempVec.x >= minX))
            {
                rigidbody.velocity = new Vector3 (Mathf.Max (minX, rigidbody.velocity.x), rigidbody.velocity.y, rigidbody.velocity.z);
            }
            if (!(tempVec.y >= minY))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Mathf.Max (minY, rigidbody.velocity.y), rigidbody.velocity.z);
            }
            if (!(tempVec.z >= minZ))
            {
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y, Mathf.Max (minZ, rigidbody.velocity.z));
            }
        }

    }

    /// <summary>
    /// By default each axis is held within plus or minus one unit per second.
    /// </summary>
    public float maxX = 1;
    public float maxY = 1;
    public float maxZ = 1;
    public float minX = -1;
    public float minY = -1;
    public float minZ = -1;
    public bool printValues;
    public bool correctValues;
}
