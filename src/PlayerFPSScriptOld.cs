/*
 * Moves a player body with a CharacterController and makes late-bound calls to a CameraScript on
 * the main camera. Update latches the Vehicle and Jump presses, and FixedUpdate uses and clears
 * them each physics step. Trigger events keep the list of nearby objects that the vehicle switch
 * searches, here for hovercraft only. Jumping is a lift value that decays each step and blocks
 * walking, turning and a new jump until it is gone.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerFPSScriptOld : MonoBehaviour
{
    public float playerSpeed;
    public float turnSpeed;
    public float jumpSpeed;
    public int healthVar;
    public GameObject cameraObj;
    public UnityScript.Lang.Array vehicleArray = new UnityScript.Lang.Array();
    object cameraComp;
    float jumping;
    bool vehicleDown;
    bool jumpDown;

    public virtual void Awake()
    {
        this.cameraComp = Camera.main.GetComponent("CameraScript");
        UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { cameraObj }), typeof(MonoBehaviour));
        // Clears the body's pitch and roll so it starts upright, whatever rotation it was spawned
        // with.
        UnityEngine.Vector3 pitchAngles = transform.eulerAngles;
        pitchAngles.x = 0;
        transform.eulerAngles = pitchAngles;
        UnityEngine.Vector3 rollAngles = transform.eulerAngles;
        rollAngles.z = 0;
        transform.eulerAngles = rollAngles;
    }

    /// <summary>
    /// Presses are kept from the frame they go down in until the next physics step uses them, so
    /// a frame with no step loses none and a frame with several uses each once.
    /// </summary>
    public virtual void Update()
    {
        vehicleDown = vehicleDown || Input.GetButtonDown("Vehicle");
        jumpDown = jumpDown || Input.GetButtonDown("Jump");
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        vehicleArray.Add(other.gameObject);
    }

    public virtual void OnTriggerExit(Collider other)
    {
        int i = 0;
        object vehicle;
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

    public virtual void FixedUpdate()
    {
        UnityEngine.Vector3 moveVar = default(UnityEngine.Vector3);
        // jumping acts as an upward speed: below 1 it snaps to 0, otherwise it loses a tenth each
        // step. From a jumpSpeed of 10 it takes 22 steps to fall below 1 (10 × 0.9^22 ≈ 0.98), and
        // the step after that sets it to 0.
        if (jumping < 1)
        {
            jumping = 0;
            moveVar = new Vector3(0, 0, 0);
        }

        if (jumping >= 1)
        {
            jumping = (jumping * 0.9f);
        }

        CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
        // The first live hovercraft in the list takes over. The camera is retargeted, the vehicle
        // script is enabled with the current time, and this body is destroyed after the step.
        if (vehicleDown)
        {
            IEnumerator vehicleEnumerator = UnityRuntimeServices.GetEnumerator(vehicleArray);
            object vehicle, vehicleScript;
            while (vehicleEnumerator.MoveNext())
            {
                vehicle = vehicleEnumerator.Current;
                if (RuntimeServices.ToBool(vehicle) && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(vehicle, "tag"), "Hovercraft"))
                {
                    vehicleScript = UnityRuntimeServices.Invoke(vehicle, "GetComponent", (new object[] { "HovercraftControls" }), typeof(MonoBehaviour));
                    UnityRuntimeServices.Update(vehicleEnumerator, vehicle);
                    UnityRuntimeServices.Invoke(cameraComp, "ChangeTarget", (new object[] { UnityRuntimeServices.GetProperty(vehicleScript, "cameraObj") }), typeof(MonoBehaviour));
                    RuntimeServices.SetProperty(vehicleScript, "enabledVehicle", 1);
                    RuntimeServices.SetProperty(vehicleScript, "timeVar", UnityEngine.Time.time);
                    UnityEngine.Object.Destroy(gameObject);
                    break;
                }
            }
        }

        // Walking, jumping, turning and running only happen on the ground with no jump in
        // progress. In the air the body gets no horizontal movement, only the lift and gravity.
        if ((controller.isGrounded && jumping == 0))
        {
            if (Input.GetAxis("Vertical") != 0)
            {
                moveVar += (transform.TransformDirection(UnityEngine.Vector3.forward) * playerSpeed) * Input.GetAxis("Vertical");
            }

            if (Input.GetAxis("Horizontal") != 0)
            {
                moveVar += (transform.TransformDirection(UnityEngine.Vector3.right) * playerSpeed) * Input.GetAxis("Horizontal");
            }

            if ((jumpDown && jumping == 0))
            {
                jumping = jumpSpeed;
            }

            if (Input.GetAxis("Mouse X") != 0)
            {
                transform.Rotate(0, (this.turnSpeed * Input.GetAxis("Mouse X")), 0);
            }

            if (Input.GetButton("Run"))
            {
                // Run doubles the whole move, including a diagonal built from both axes.
                moveVar = (moveVar * 2);
            }
        }

        // SimpleMove ignores the y component and applies gravity itself, so the jump's lift goes
        // through Move.
        moveVar.y = (moveVar.y + jumping);
        controller.Move(new Vector3(0, moveVar.y * Time.deltaTime, 0));
        controller.SimpleMove(moveVar);
        // Logs the move vector on every physics step.
        MonoBehaviour.print(moveVar);
        // Both latches are cleared every step, so a Jump press made in the air is dropped rather
        // than kept for landing.
        vehicleDown = jumpDown = false;
    }
}
