/*
 * Drives a first-person player body through a CharacterMotor, and reaches a CameraScript on the
 * main camera only through late-bound calls by member name. Update latches presses and FixedUpdate
 * uses them. FixedUpdate removes the body once the camera script's healthVar reaches zero and
 * toggles a light. It also hands control over by spawning a crouch prefab or by enabling a vehicle
 * in range, each time retargeting the camera and destroying this body. It then turns the body and
 * camera from the mouse, fires bullets and feeds movement to the motor. Trigger events keep the
 * list of nearby objects that the vehicle switch searches, and hits report damage to the camera
 * script.
 */
using System;
using System.Collections;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Character/FPS Input Controller")]
[RequireComponent(typeof(CharacterMotor))]
public class PlayerFPSScript : MonoBehaviour
{
    public float playerSpeed;
    public float turnSpeed;
    public float jumpSpeed;
    public int healthVar;
    public GameObject cameraObj;
    /// <summary>
    /// Every object whose collider enters this trigger is added, not only vehicles. The vehicle
    /// switch filters the list by tag and skips entries that have since been destroyed.
    /// </summary>
    public UnityScript.Lang.Array vehicleArray = new UnityScript.Lang.Array();
    /// <summary>
    /// The main camera's CameraScript, found in Awake. Every call to it is late-bound by member
    /// name, so renaming a member there only breaks these calls at run time.
    /// </summary>
    object cameraComp;
    float jumping;
    public float upLookMax;
    public float downLookMax;
    /// <summary>
    /// Time of this body's Awake. The crouch switch stays off until 0.75 seconds after it and the
    /// vehicle switch until 2 seconds after it, so a freshly spawned body cannot switch straight
    /// away.
    /// </summary>
    float vehicleTimeVar;
    public GameObject crouchObj;
    object tempComp;
    /// <summary>
    /// 1 on the crouched prefab and 0 on the standing one. Leaving a crouch lifts the new body by
    /// 1.2 units, and running is only allowed while this is 0.
    /// </summary>
    public int isCrouch;
    float deathTimer;
    public GameObject playerBullet;
    public GameObject muzzle;
    /// <summary>
    /// Time of the last shot, compared against the current time to keep a 0.2 second gap between
    /// bullets.
    /// </summary>
    float counterProj;
    CharacterMotor motor;
    public bool canShoot = true;
    public Texture targetHUD;
    public Vector2 targetOffsetValue;
    public Light lightObj;
    bool flashlightDown;
    bool crouchDown;
    bool vehicleDown;

    public virtual void Awake()
    {
        // Cached once; FixedUpdate writes the move direction and the jump flag to it every step.
        motor = (CharacterMotor)gameObject.GetComponent(typeof(CharacterMotor));
        cameraComp = Camera.main.GetComponent("CameraScript");
        // Points the shared camera script at this body's camera object as soon as the body exists.
        UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { cameraObj }), typeof(MonoBehaviour));
        vehicleTimeVar = UnityEngine.Time.time;
    }

    /// <summary>
    /// Presses are kept from the frame they go down in until the next physics step uses them, so
    /// a frame with no step loses none and a frame with several uses each once.
    /// </summary>
    public virtual void Update()
    {
        flashlightDown = flashlightDown || Input.GetButtonDown("Flashlight");
        crouchDown = crouchDown || Input.GetButtonDown("Crouch");
        vehicleDown = vehicleDown || Input.GetButtonDown("Vehicle");
    }

    public virtual void FixedUpdate()
    {
        // Health is read from the camera script, not from this object's healthVar. Destroy only
        // takes effect after this step, so the rest of the method still runs once.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", UnityRuntimeServices.GetProperty(cameraComp, "healthVar"), 0)))
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        if (flashlightDown)
        {
            if (lightObj.enabled)
            {
                lightObj.enabled = false;
            }

            else
            {
                lightObj.enabled = true;
            }
        }

        object crouchPlayer;
        IEnumerator vehicleEnumerator;

        // The press only counts once more than 0.75 seconds have passed since this body's Awake.
        // For example, a body created at time 10.0 ignores crouch presses until after 10.75.
        if ((crouchDown && !(0.75f >= UnityEngine.Mathf.Abs((UnityEngine.Time.time - vehicleTimeVar)))))
        {
            // Spawns the other posture's body where this one stands; its Awake runs during
            // Instantiate.
            crouchPlayer = UnityEngine.Object.Instantiate(crouchObj, transform.position, transform.rotation);
            tempComp = UnityRuntimeServices.Invoke(crouchPlayer, "GetComponent", (new object[] { "PlayerFPSScript" }), typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { UnityRuntimeServices.GetProperty(tempComp, "cameraObj") }), typeof(MonoBehaviour));
            // The new camera starts at the prefab's angles, so the current pitch and then the
            // current roll are copied onto it to keep the view steady across the swap.
            float cameraPitch = cameraObj.transform.eulerAngles.x;
            object pitchCameraObj = UnityRuntimeServices.GetProperty(tempComp, "cameraObj");
            object pitchTransform = UnityRuntimeServices.GetProperty(pitchCameraObj, "transform");
            object pitchAngles = UnityRuntimeServices.GetProperty(pitchTransform, "eulerAngles");
            RuntimeServices.SetProperty(pitchAngles, "x", cameraPitch);
            // eulerAngles is a struct, so setting x only changed a boxed copy. This writes the
            // copy back into the transform and then back up the chain of property reads, so the
            // new camera really turns.
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(pitchTransform, "eulerAngles", pitchAngles), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(pitchCameraObj, "transform", pitchTransform), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(tempComp, "cameraObj", pitchCameraObj) });
            float cameraRoll = cameraObj.transform.eulerAngles.z;
            object rollCameraObj = UnityRuntimeServices.GetProperty(tempComp, "cameraObj");
            object rollTransform = UnityRuntimeServices.GetProperty(rollCameraObj, "transform");
            object rollAngles = UnityRuntimeServices.GetProperty(rollTransform, "eulerAngles");
            RuntimeServices.SetProperty(rollAngles, "z", cameraRoll);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(rollTransform, "eulerAngles", rollAngles), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(rollCameraObj, "transform", rollTransform), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(tempComp, "cameraObj", rollCameraObj) });
            // This body is removed only after the new one has been set up; the rest of this step
            // still runs on it.
            UnityEngine.Object.Destroy(gameObject);
            object raisedHeight, crouchTransform, crouchPosition;
            // Going from crouched to standing, the new body is raised 1.2 units above where this
            // one stood. Because position is a struct, the same write-back through the property
            // chain is needed.
            if ((this.isCrouch == 1))
            {
                raisedHeight = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(crouchPlayer, "transform"), "position"), "y"), 1.2f);
                crouchTransform = UnityRuntimeServices.GetProperty(crouchPlayer, "transform");
                crouchPosition = UnityRuntimeServices.GetProperty(crouchTransform, "position");
                RuntimeServices.SetProperty(crouchPosition, "y", raisedHeight);
                UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(crouchTransform, "position", crouchPosition), new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(crouchPlayer, "transform", crouchTransform) });
            }
        }

        object vehicle;
        // Needs more than 2 seconds since this body's Awake. The first entry with a matching tag
        // and a usable component wins, and the loop stops there.
        if ((vehicleDown && !(2 >= UnityEngine.Mathf.Abs((UnityEngine.Time.time - vehicleTimeVar)))))
        {
            vehicleEnumerator = UnityRuntimeServices.GetEnumerator(vehicleArray);
            while (vehicleEnumerator.MoveNext())
            {
                vehicle = vehicleEnumerator.Current;
                // Skips entries whose object was destroyed after it entered the trigger, since
                // such Unity objects test as false.
                if (RuntimeServices.ToBool(vehicle))
                {
                    if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(vehicle, "tag"), "Hovercraft"))
                    {
                        tempComp = UnityRuntimeServices.Invoke(vehicle, "GetComponent", (new object[] { "HovercraftControls" }), typeof(MonoBehaviour));
                        UnityRuntimeServices.Update(vehicleEnumerator, vehicle);
                        UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { UnityRuntimeServices.GetProperty(tempComp, "cameraObj") }), typeof(MonoBehaviour));
                        // Each vehicle script is switched on with the same pair of writes:
                        // enabledVehicle set to 1 and timeVar stamped with the current time.
                        RuntimeServices.SetProperty(tempComp, "enabledVehicle", 1);
                        RuntimeServices.SetProperty(tempComp, "timeVar", UnityEngine.Time.time);
                        UnityEngine.Object.Destroy(gameObject);
                        break;
                    }

                    if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(vehicle, "tag"), "LandVehicle"))
                    {
                        tempComp = UnityRuntimeServices.Invoke(vehicle, "GetComponent", (new object[] { "LandVehicleScript" }), typeof(MonoBehaviour));
                        UnityRuntimeServices.Update(vehicleEnumerator, vehicle);
                        if (!RuntimeServices.EqualityOperator(tempComp, null))
                        {
                            UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { UnityRuntimeServices.GetProperty(tempComp, "cameraObj") }), typeof(MonoBehaviour));
                            RuntimeServices.SetProperty(tempComp, "enabledVehicle", 1);
                            RuntimeServices.SetProperty(tempComp, "timeVar", UnityEngine.Time.time);
                            UnityEngine.Object.Destroy(gameObject);
                            break;
                        }

                        else
                        {
                            // A LandVehicle without its script only logs a message, and the search
                            // goes on to the next entry.
                            MonoBehaviour.print("no script exists wit that object");
                        }
                    }

                    // A Crane without its script is passed over without a message.
                    if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(vehicle, "tag"), "Crane"))
                    {
                        tempComp = UnityRuntimeServices.Invoke(vehicle, "GetComponent", (new object[] { "HoverCraneScript" }), typeof(MonoBehaviour));
                        UnityRuntimeServices.Update(vehicleEnumerator, vehicle);
                        if (!RuntimeServices.EqualityOperator(tempComp, null))
                        {
                            UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { UnityRuntimeServices.GetProperty(tempComp, "cameraObj") }), typeof(MonoBehaviour));
                            RuntimeServices.SetProperty(tempComp, "enabledVehicle", 1);
                            RuntimeServices.SetProperty(tempComp, "timeVar", UnityEngine.Time.time);
                            UnityEngine.Object.Destroy(gameObject);
                            break;
                        }
                    }
                }
            }
        }

        // Turning and looking only happen while the camera script's stateOfProgram equals "Play".
        // Yaw turns the whole body by turnSpeed times the mouse delta.
        if ((Input.GetAxis("Mouse X") != 0 && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(cameraComp, "stateOfProgram"), "Play")))
        {
            transform.Rotate(0, (this.turnSpeed * Input.GetAxis("Mouse X")), 0);
        }

        if ((Input.GetAxis("Mouse Y") != 0 && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(cameraComp, "stateOfProgram"), "Play")))
        {
            // Negated, so moving the mouse up gives a negative x rotation, which tilts the camera
            // up.
            float lookDelta = ((turnSpeed * Input.GetAxis("Mouse Y")) * -1);
            float currentPitch = cameraObj.transform.localEulerAngles.x;
            // localEulerAngles.x is reported in the range 0 to 360, so looking up shows as values
            // above 180. Downward turns are allowed while the pitch is at most downLookMax or
            // above 180. Upward turns are allowed while it is at least upLookMax or at most 180.
            // With downLookMax 60, a pitch of 50 may turn down to 52 but a pitch of 65 may not.
            // Since the check comes before the turn, one step can pass the limit by up to one
            // delta.
            if ((!(lookDelta <= 0) && (currentPitch <= this.downLookMax || currentPitch >= 180)) || (!(lookDelta >= 0) && (currentPitch >= this.upLookMax || !(currentPitch > 180))))
            {
                cameraObj.transform.Rotate(lookDelta, 0, 0);
            }
        }

        // Fires while Fire1 is held, once more than 0.2 seconds have passed since counterProj and
        // only while canShoot is set.
        if ((Input.GetButton("Fire1") && !(UnityEngine.Mathf.Abs((this.counterProj - UnityEngine.Time.time)) <= 0.2f) && this.canShoot))
        {
            counterProj = UnityEngine.Time.time;
            UnityEngine.Object.Instantiate(playerBullet, muzzle.transform.position, muzzle.transform.rotation);
        }

        Vector3 movementVar = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // Keeps the direction but caps the length at 1 and squares it, which gives fine control
        // for small stick moves. Input (0.5, 0, 0.5) has length 0.707 and ends at length 0.5,
        // while (1, 0, 1) is capped to length 1 instead of 1.414. The zero check avoids dividing
        // by zero.
        if (movementVar != Vector3.zero)
        {
            float directionLength = movementVar.magnitude;
            movementVar /= directionLength;
            directionLength = Mathf.Min(1, directionLength);
            directionLength *= directionLength;
            movementVar *= directionLength;
        }

        // Running scales the move by 1.75 and is not allowed while crouched.
        if (Input.GetButton("Run") && isCrouch == 0)
        {
            movementVar *= 1.75f;
        }

        // The motor takes a world-space direction, so the local input is turned by the body's
        // rotation.
        motor.inputMoveDirection = transform.rotation * movementVar;
        motor.inputJump = Input.GetButton("Jump");
        // The latches are cleared at the very end of the step; clearing them earlier would drop a
        // press before the code that reads it.
        flashlightDown = crouchDown = vehicleDown = false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        vehicleArray.Add(other.gameObject);
    }

    public virtual void OnTriggerExit(Collider other)
    {
        int i = 0;
        object vehicle;
        // Each exit removes the one entry that its enter added, and the walk stops there, as the
        // list has changed.
        for (IEnumerator vehicleEnumerator = UnityRuntimeServices.GetEnumerator(vehicleArray); vehicleEnumerator.MoveNext();)
        {
            vehicle = vehicleEnumerator.Current;
            if (RuntimeServices.EqualityOperator(vehicle, other.gameObject))
            {
                vehicleArray.RemoveAt(i);
                break;
            }

            i++;
        }
    }

    public virtual void OnCollisionEnter(Collision colInfo)
    {
        // Damage goes to the camera script's ChangeHealth, which holds the health FixedUpdate
        // checks: 5 for turret and android bullets, 50 for a missile and 10 for a landmine.
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "TurretBullet"))
        {
            UnityRuntimeServices.Invoke(cameraComp, "ChangeHealth", (new object[] { -5 }), typeof(MonoBehaviour));
        }

        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Missile"))
        {
            UnityRuntimeServices.Invoke(cameraComp, "ChangeHealth", (new object[] { -50 }), typeof(MonoBehaviour));
        }

        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "AndroidBullet"))
        {
            UnityRuntimeServices.Invoke(cameraComp, "ChangeHealth", (new object[] { -5 }), typeof(MonoBehaviour));
        }

        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Landmine"))
        {
            UnityRuntimeServices.Invoke(cameraComp, "ChangeHealth", (new object[] { -10 }), typeof(MonoBehaviour));
        }
    }

    /// <summary>
    /// Adds number to this object's own healthVar, with both branches doing the same addition. Only
    /// zero leaves the value unchanged, and nothing caps the result.
    /// </summary>
    public virtual void ChangeHealth(int number)
    {
        if (number < 0)
        {
            this.healthVar = (healthVar + number);
        }

        if (number > 0)
        {
            this.healthVar = (healthVar + number);
        }
    }

    public virtual void OnGUI()
    {
        // Draws the 64 by 64 crosshair texture centred on the screen and shifted by
        // targetOffsetValue, checking this object's healthVar rather than the camera script's. On
        // a 1920 by 1080 view the box starts at (928, 508) plus the offset.
        if ((healthVar > 0 && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(cameraComp, "stateOfProgram"), "Play")))
        {
            GUI.Label(new Rect(((((Camera.main.pixelWidth / 2) - 32) + targetOffsetValue.x)), ((((Camera.main.pixelHeight / 2) - 32) + targetOffsetValue.y)), 64, 64), targetHUD);
        }
    }
}
