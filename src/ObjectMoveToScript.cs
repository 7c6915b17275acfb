/*
 * Moves the object toward locationVar at speedVar units per second, stopping exactly on the target
 * with no overshoot.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ObjectMoveToScript : MonoBehaviour
{
    public void Update () 
    {
        transform.position = Vector3.MoveTowards(transform.position, locationVar, speedVar * Time.deltaTime);
    }

    private int enableVar = 1;
    private Vector3 lastLocationVar;
    public Vector3 locationVar ;
    public float speedVar = 50;
}
