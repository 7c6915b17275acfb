/*
 * Turns every object in objectsVar each frame by rotationSpeed degrees per second around its own
 * axes, scaled by frame time so the speed does not depend on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateObjectScript : MonoBehaviour
{
    public GameObject[] objectsVar;
    public Vector3 rotationSpeed;

    public virtual void Update()
    {
        GameObject rotatedObject;
        int i = 0;
        for (var objectCount = objectsVar.Length; i < objectCount; i++)
        {
            rotatedObject = objectsVar[i];
            rotatedObject.transform.Rotate((rotationSpeed * Time.deltaTime));
        }
    }
}
