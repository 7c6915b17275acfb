/*
 * Applies an anti-roll bar between two wheel colliders. Each physics step it compares how far each
 * suspension is extended, then pushes the two sides of the rigidbody in opposite directions in
 * proportion to the difference.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AntiRollBarScript : MonoBehaviour
{
    public WheelCollider WheelL;
    public WheelCollider WheelR;
    public float AntiRoll;

    public AntiRollBarScript()
    {
        AntiRoll = 5000.0f;
    }

    public virtual void FixedUpdate()
    {
        WheelHit hit;
        hit = new WheelHit();
        float travelL = 1.0f;
        float travelR = 1.0f;
        var groundedL = WheelL.GetGroundHit(out hit);
        // Travel is the wheel's extension as a fraction of suspensionDistance. An airborne wheel
        // keeps 1.0, as if fully extended.
        if (groundedL) travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
        var groundedR = WheelR.GetGroundHit(out hit);
        if (groundedR) travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
        // With travelL 0.2, travelR 0.6 and AntiRoll 5000, the force is -2000: the left corner is
        // pushed up by 2000 and the right one pulled down by 2000.
        var antiRollForce = (travelL - travelR) * AntiRoll;
        if (groundedL) GetComponent<Rigidbody>().AddForceAtPosition(WheelL.transform.up * -antiRollForce, WheelL.transform.position);
        if (groundedR) GetComponent<Rigidbody>().AddForceAtPosition(WheelR.transform.up * antiRollForce, WheelR.transform.position);
    }

    public virtual void Main()
    {
    }
}
