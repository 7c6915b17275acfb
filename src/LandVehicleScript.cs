/*
 * Drives a wheeled vehicle from player input through its WheelColliders and lets the player get
 * out. Update latches the "Vehicle" button press into vehicleDown, and FixedUpdate consumes it at
 * the end of each physics step. enabledVehicle acts as the mode: 0 parks the vehicle with rear
 * brakes on and no motor torque, while 1 applies throttle, brake and steering each step. Getting
 * out spawns playerFPS at playerDropOff and sets enabledVehicle to 0, unless a ray to the
 * vehicle's right hits something within 10 units, in which case a text overlay is spawned instead.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LandVehicleScript : MonoBehaviour
{
    public void Awake () 
    {
        // The value is in the vehicle's local space only when centerOfMassObj is a direct child of
        // the vehicle.
        rigidbody.centerOfMass = centerOfMassObj.transform.localPosition;
    }

    // Presses are kept from the frame they go down in until the next physics step uses them, so
    // a frame with no step loses none and a frame with several uses each once.
    public virtual void Update () 
    {
        vehicleDown = vehicleDown || Input.GetButtonDown("Vehicle");
    }

    public virtual void FixedUpdate () 
    {
        // Parked mode puts brakeTorque 1000 on every rear wheel and sets motor torque to zero on
        // both axles.
        if (enabledVehicle == 0 )
        {
            for ( int i = 0; i < rearWheels.Length; i++ )
            {
                ((WheelCollider)rearWheels[i].collider).brakeTorque = 1000;
            }
            for ( int j = 0; j < rearWheels.Length; j++ )
            {
                ((WheelCollider)rearWheels[j].collider).motorTorque = speedVar*0;
            }
            for ( int k = 0; k < frontWheels.Length; k++ )
            {
                ((WheelCollider)frontWheels[k].collider).motorTorque = speedVar*0;
            }
        }

        if ( enabledVehicle == 1 )
        {

            // Driving needs a non-kinematic body, because a kinematic rigidbody is not moved by
            // the forces from its wheel colliders.
            if ( rigidbody.isKinematic )
            {
                rigidbody.isKinematic = false;
            }

            // Torque follows the axis, and goes back to zero when it is released.
            if ( Input.GetAxis("Vertical") != 0 )
            {
                // Both axles get the same torque: Vertical 0.5 with speedVar 200 gives each wheel
                // 100, and negative axis values drive in reverse.
                for ( int l = 0; l < rearWheels.Length; l++ )
                {
                    ((WheelCollider)rearWheels[l].collider).motorTorque = speedVar*Input.GetAxis("Vertical");
                }
                for ( int m = 0; m < frontWheels.Length; m++ )
                {
                    ((WheelCollider)frontWheels[m].collider).motorTorque = speedVar*Input.GetAxis("Vertical");
                }
            }
            else
            {
                for ( int l = 0; l < rearWheels.Length; l++ )
                {
                    ((WheelCollider)rearWheels[l].collider).motorTorque = 0;
                }
                for ( int m = 0; m < frontWheels.Length; m++ )
                {
                    ((WheelCollider)frontWheels[m].collider).motorTorque = 0;
                }
            }

            // Braking holds 1000 on the rear wheels while Jump is held, and 0 otherwise.
            if ( Input.GetButton ("Jump") )
            {
                for ( int n = 0; n < rearWheels.Length; n++ )
                {
                 ((WheelCollider)rearWheels[n].collider).brakeTorque = 1000;
                }
            }
            else
            {
                for ( int n = 0; n < rearWheels.Length; n++ )
                {
                    ((WheelCollider)rearWheels[n].collider).brakeTorque = 0;
                }
            }

            // The front wheel angle is turnAngle times the axis, so turnAngle 30 with the axis at
            // -1 gives -30 degrees, and it returns to 0 when the axis is released.
            if ( Input.GetAxis("Horizontal") != 0 )
            {
                for ( int o = 0; o < frontWheels.Length; o++ )
                {
                    ((WheelCollider)frontWheels[o].collider).steerAngle = turnAngle*Input.GetAxis("Horizontal");
                }
                // The whole transform is also yawed directly, by turnAngle degrees per second
                // scaled by the axis, on top of whatever the steered wheels do.
                transform.Rotate(0,turnAngle*Time.deltaTime*Input.GetAxis("Horizontal"),0);
            }
            else
            {
                for ( int o = 0; o < frontWheels.Length; o++ )
                {
                    ((WheelCollider)frontWheels[o].collider).steerAngle = 0;
                }
            }

            // Getting out needs a latched press and more than 2 seconds between Time.time and
            // timeVar, which this class only reads.
            if ( vehicleDown && !(Mathf.Abs(Time.time-timeVar) <= 2)  )
            {
                // The ray starts at the vehicle's position and runs 10 units along its local right
                // (+x), so only that side is checked for room.
                if ( !(Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), 10)) )
                {
                    enabledVehicle = 0;
                    tempObj = (GameObject)Instantiate (playerFPS, playerDropOff.transform.position, playerDropOff.transform.rotation);
                    // Keeping only the yaw of the drop-off point makes the spawned player stand
                    // upright even when the vehicle is tilted.
                    tempObj.transform.eulerAngles = new Vector3 (0, tempObj.transform.eulerAngles.y, 0);
                }
                else
                {
                    tempObj = (GameObject)Instantiate (overlayObj, transform.position, transform.rotation);
                    // overlayObj must carry a TriggerStoryTextScript, or tempComp is null and the
                    // settings below throw.
                    tempComp = (TriggerStoryTextScript)tempObj.GetComponent("TriggerStoryTextScript");
                    tempComp.quickTextObj = true; 
                    // The text array must already have at least one element, since element 0 is
                    // written.
                    tempComp.textMessageText[0] = "Can't Leave Vehicle, Something is in the way!";
                    tempComp.textMessagePosition = new Vector2 (0,0);
                    // The result is a 3-second message bar, 30 pixels high, across the full screen
                    // width.
                    tempComp.textMessageSize = new Vector2 (Camera.main.pixelWidth, 30);
                    tempComp.textMessageTime = 3;
                }
            }
        } 
        // Clearing the press here, outside both mode checks, means a press made while parked is
        // dropped and not carried into driving.
        vehicleDown = false;
    }

    public GameObject[] frontWheels;
    public GameObject[] rearWheels;
    public float speedVar;
    public float turnAngle;
    /// <summary>
    /// 0 parks and 1 drives; any other value leaves the wheels as they are, and FixedUpdate only
    /// clears the press.
    /// </summary>
    public int enabledVehicle;
    public GameObject cameraObj;
    public float upLookMax = 315;
    public float downLookMax = 65;
    public float rightLookMax = 310;
    public float leftLookMax = 45;
    public float timeVar;
    public float mouseMove = 15;
    public GameObject playerFPS;
    public GameObject playerDropOff;
    public GameObject overlayObj;
    private GameObject tempObj;
    private TriggerStoryTextScript tempComp;
    public GameObject centerOfMassObj;
    private bool vehicleDown;
}
