/*
 * Drives a hovering vehicle on each physics step while enabledVehicle is 1. When ground lies
 * within rayLength below the centre-of-mass marker, the vehicle gets an upward lift and its spin
 * is cleared. The Vertical axis pushes it forward and the Horizontal axis turns it. Mouse movement
 * turns cameraObj within yaw and pitch limits. A buffered Vehicle press leaves the vehicle more
 * than 2 seconds after timeVar. It spawns playerFPS at playerDropOff if nothing lies within 10
 * units on the marker's local x side; otherwise it shows a blocked message through an overlay.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HoverCraneScript : MonoBehaviour
{
    public float speedVar = 0;
    
    public float turnAngle = 0;
    
    public int enabledVehicle = 0;
    
    public GameObject cameraObj;
    
    /// <summary>
    /// The look limits are in degrees of the camera's local Euler angles, which are reported in the
    /// range 0 to 360.
    /// </summary>
    public float upLookMax = 315;
    
    public float downLookMax = 65;
    
    public float rightLookMax = 65;
    
    public float leftLookMax = 295;
    
    public float timeVar = 0;
    
    public float mouseMove = 15;
    
    public GameObject playerFPS;
    
    public GameObject playerDropOff;
    
    public GameObject overlayObj;
    
    object tempObj;
    
    object tempComp;
    
    public GameObject centerOfMassObj;
    
    RaycastHit hitInfo;
    
    public float rayLength = 10;
    
    public float hoverLift = 58;
    
    bool vehicleDown;
    
    public virtual void  Awake ()
    {
        // localPosition is relative to the marker's parent, so it matches the body's local space
        // when the marker is a direct child.
        rigidbody.centerOfMass = centerOfMassObj.transform.localPosition;
    }
    
    // Presses are kept from the frame they go down in until the next physics step uses them, so
    // a frame with no step loses none and a frame with several uses each once.
    public virtual void  Update ()
    {
        vehicleDown = vehicleDown || Input.GetButtonDown("Vehicle");
    }
    
    public virtual void  FixedUpdate ()
    {
        if (enabledVehicle == 1)
        {
            // The ray goes straight down in world space, whatever the vehicle's tilt.
            if (Physics.Raycast(centerOfMassObj.transform.position, new Vector3(0, -1, 0), rayLength))
            {
                // The lift is a force along the vehicle's local up axis, so a tilted vehicle is
                // also pushed sideways.
                rigidbody.AddRelativeForce(new Vector3(0, hoverLift, 0));
				// All three axes of angular velocity are cleared whenever the vehicle is near the
				// ground. Turning comes from transform.Rotate instead.
				Vector3 angularVelocity;
				angularVelocity = rigidbody.angularVelocity;
				angularVelocity.x = 0;
				rigidbody.angularVelocity = angularVelocity;
				Vector3 angularVelocity2;
				angularVelocity2 = rigidbody.angularVelocity;
				angularVelocity2.y = 0;
				rigidbody.angularVelocity = angularVelocity2;
				Vector3 angularVelocity3;
				angularVelocity3 = rigidbody.angularVelocity;
				angularVelocity3.z = 0;
				rigidbody.angularVelocity = angularVelocity3;
            }
            if (Input.GetAxis("Vertical") != 0)
            {
                // The axis value lies between -1 and 1, so a half press gives half of speedVar as
                // forward force.
                rigidbody.AddRelativeForce(Vector3.forward*speedVar*Input.GetAxis("Vertical"));
            }
            if (Input.GetAxis("Horizontal") != 0)
            {
                // Within FixedUpdate, Time.deltaTime is the fixed step, so turnAngle is in degrees
                // per second.
                transform.Rotate(0, turnAngle*Input.GetAxis("Horizontal")*Time.deltaTime, 0);
            }
            if (Input.GetAxis("Mouse X") != 0)
            {
                float mouseX = mouseMove*Input.GetAxis("Mouse X");
                float lookY = cameraObj.transform.localEulerAngles.y;
                // Turning right is allowed while the yaw is at most rightLookMax or at least 180,
                // and turning left while it is at least leftLookMax or at most 180. The test runs
                // before the step, so the limit can be passed by one step. For example, a yaw of
                // 60 with mouseX 10 reaches 70, and the next right turn is refused.
                if ((mouseX > 0
                    && (lookY <= rightLookMax
                    || lookY >= 180))
                    || (mouseX < 0
                    && (lookY >= leftLookMax
                    || lookY <= 180)))
                {
                    cameraObj.transform.Rotate(0, mouseX, 0, Space.Self);
                }
            }
            if (Input.GetAxis("Mouse Y") != 0)
            {
                // The axis is inverted, so a positive mouseY tilts the camera down. For example,
                // an x of 320 with mouseY -10 reaches 310, and further upward moves are then
                // refused because 310 is below upLookMax and above 180.
                float mouseY = mouseMove*Input.GetAxis("Mouse Y")*-1;
                float lookX = cameraObj.transform.localEulerAngles.x;
                if ((mouseY > 0
                    && (lookX <= downLookMax
                    || lookX >= 180))
                    || (mouseY < 0
                    && (lookX >= upLookMax
                    || lookX <= 180)))
                {
                    cameraObj.transform.Rotate(mouseY, 0, 0);
                }
            }
			// Yaw and pitch applied in turn can leave some roll, which is removed here.
			Vector3 localEulerAngles;
			localEulerAngles = cameraObj.transform.localEulerAngles;
			localEulerAngles.z = 0;
			cameraObj.transform.localEulerAngles = localEulerAngles;
            if (vehicleDown)
            {
                // The exit is blocked for 2 seconds after timeVar, the boarding time that the
                // player's script sets.
                if ((Mathf.Abs(Time.time - timeVar) > 2))
                {
                    // The exit check casts a 10-unit ray along the marker's local x axis.
                    if (!(Physics.Raycast(centerOfMassObj.transform.position, centerOfMassObj.transform.TransformDirection(new Vector3(1, 0, 0)), 10)))
                    {
                        enabledVehicle = 0;
                        tempObj = Instantiate(playerFPS, playerDropOff.transform.position, playerDropOff.transform.rotation);
                        // The spawned player keeps only the yaw of playerDropOff, with pitch and
                        // roll zeroed.
                        Vector3 dropOffAngles = new Vector3(0, RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(tempObj, "transform"), "eulerAngles"), "y")), 0);
                        object dropOffTransform = UnityRuntimeServices.GetProperty(tempObj, "transform");
                        RuntimeServices.SetProperty(dropOffTransform, "eulerAngles", dropOffAngles);
                        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(tempObj, "transform", dropOffTransform)});
                    }
                    else
                    {
                        // When the exit is blocked, the vehicle stays driven and a message is
                        // shown for 3 seconds at the top of the screen.
                        tempObj = Instantiate(overlayObj, transform.position, transform.rotation);
                        tempComp = UnityRuntimeServices.Invoke(tempObj, "GetComponent", new object[] {"TriggerStoryTextScript"}, typeof(MonoBehaviour));
                        RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
                        RuntimeServices.SetSlice(tempComp, "textMessageText", new object[] {0, "Can't Leave Vehicle, Something is in the way!"});
                        RuntimeServices.SetProperty(tempComp, "textMessagePosition", new Vector2(0, 0));
                        RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
                        RuntimeServices.SetProperty(tempComp, "textMessageTime", 3);
                    }
                }
            }
        }
        // The press is cleared at the end of every physics step, also while enabledVehicle is 0. A
        // press made while not driving therefore does not carry over.
        vehicleDown = false;
    }
    
    public virtual void  Main ()
    {
        
    }
}
