/*
 * Turns the object each frame to face the main camera about the vertical axis only.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LargeTargetScript : MonoBehaviour
{
    public virtual void Update () 
    {
        transform.LookAt(cameraObj.transform, Vector3.up);
        // Zeroing z and then x after LookAt leaves just the yaw, so the object stays upright.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
    }

    public void Main () 
    {
        cameraObj = Camera.main;
    }

    private Camera cameraObj;
}
