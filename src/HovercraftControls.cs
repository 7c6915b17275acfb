/*
 * Drives a hovering rigidbody vehicle and tracks its health, weapons and target list. Update only
 * latches two button presses. FixedUpdate does the work each physics step: while enabledVehicle is
 * 1 it applies lift, levelling, thrust, camera look, turning, targeting, exit and firing, and
 * while it is 0 it only hovers and levels. When health reaches zero it drops a player object,
 * spawns an explosion and returns the hull to the pose recorded in Awake with full health.
 * Collisions feed ChangeHealth, and OnGUI draws health from the same fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[System.Serializable]
public class HovercraftControls : MonoBehaviour
{
	public float ufoSpeed;
	public float ufoLift;
	public float ufoLength;
	public float ufoTurn;
	/// <summary>
	/// Bitmask for the downward hover ray, set to 512 in the constructor, so only colliders on the
	/// layers in that mask count as ground.
	/// </summary>
	private int layerMask;
	private RaycastHit hitInfo;
	public float ufoDrag;
	public float readjustVar;
	public GameObject cameraObj;
	public float mouseMove;
	public float rightLookMax;
	public float leftLookMax;
	public float upLookMax;
	public float downLookMax;
	/// <summary>
	/// Candidates for ReturnTarget; duplicates are possible because AddTarget appends without
	/// checking.
	/// </summary>
	public UnityScript.Lang.Array targetListArray;
	/// <summary>
	/// Nearest on-screen target chosen by ReturnTarget, or null once every listed target is off
	/// screen.
	/// </summary>
	private GameObject missileTarget;
	public float missileAngle;
	/// <summary>
	/// 1 while the vehicle is driven and 0 while it sits idle; FixedUpdate runs neither branch for
	/// any other value.
	/// </summary>
	public int enabledVehicle;
	public GameObject playerFPS;
	/// <summary>
	/// Reference time for the exit cooldown: leaving is refused until Time.time is more than 2
	/// seconds away from it.
	/// </summary>
	public float timeVar;
	public GameObject playerDropOff;
	public Texture healthHUD;
	public int healthVar;
	public int fontSizeVar;
	private GUIStyle guiStyleVar;
	private object cameraComp;
	private Vector3 respawnPosition;
	private Quaternion respawnRotation;
	public GameObject explosionObj;
	public GameObject overlayObj;
	private object tempComp;
	private object tempObj;
	public GameObject shootingProj;
	/// <summary>
	/// Time of the last volley; it starts at 0, so the first shot needs Time.time above 0.5.
	/// </summary>
	private float counterProj;
	public GameObject muzzleOne;
	public GameObject muzzleTwo;
	private bool changeTargetDown;
	private bool vehicleDown;

	public HovercraftControls()
	{
		layerMask = 512;
		targetListArray = new UnityScript.Lang.Array();
		guiStyleVar = new GUIStyle();
	}
	public virtual void Awake()
	{
		cameraComp = Camera.main.gameObject.GetComponent("CameraScript");
		// Pose that FixedUpdate restores when health runs out.
		respawnPosition = transform.position;
		respawnRotation = transform.rotation;
	}

	// Presses are kept from the frame they go down in until the next physics step uses them, so a
	// frame with no step loses none and a frame with several uses each once.
	public virtual void Update()
	{
		changeTargetDown = changeTargetDown || Input.GetButtonDown("Change Target");
		vehicleDown = vehicleDown || Input.GetButtonDown("Vehicle");
	}

	public virtual void FixedUpdate()
	{
		float mouseX;
		float lookY;
		float mouseY;
		float lookX;
		float turnAmount;
		// Checked before the driving branch: enabledVehicle drops to 0 here, so in the same step
		// the idle branch below runs instead of the controls.
		if (healthVar <= 0)
		{
			enabledVehicle = 0;
			tempObj = UnityEngine.Object.Instantiate(playerFPS, playerDropOff.transform.position, playerDropOff.transform.rotation);
			Transform droppedTransform = ((GameObject)tempObj).transform;
			droppedTransform.eulerAngles = new Vector3(0, droppedTransform.eulerAngles.y, 0);
			Vector3 droppedPosition = droppedTransform.position;
			// The dropped player is placed 3.5 units above the terrain height sampled under the
			// hull, because the hull has not been moved back yet.
			droppedPosition.y = Terrain.activeTerrain.SampleHeight(transform.position) + 3.5f;
			droppedTransform.position = droppedPosition;
			UnityEngine.Object.Instantiate(explosionObj, transform.position, transform.rotation);
			transform.position = respawnPosition;
			transform.rotation = respawnRotation;
			healthVar = 1000;
			tempObj = UnityEngine.Object.Instantiate(overlayObj, playerDropOff.transform.position, playerDropOff.transform.rotation);
			tempComp = ((GameObject)tempObj).GetComponent("TriggerStoryTextScript");
			RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
			RuntimeServices.SetSlice(tempComp, "textMessageText", new object[] {0, "Your vehicle has been destroyed!"});
			RuntimeServices.SetProperty(tempComp, "textMessagePosition", new Vector2(0, 0));
			RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
			RuntimeServices.SetProperty(tempComp, "textMessageTime", 3);
			// Only linear velocity is cleared; angular velocity keeps its value.
			rigidbody.velocity = Vector3.zero;
		}
		if (enabledVehicle == 1)
		{
			// Lift is added only while ground lies within ufoLength below the hull. Clearing the
			// three spin components one at a time leaves angular velocity at zero in hover range.
			if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hitInfo, ufoLength, layerMask))
			{
				rigidbody.AddForce(new Vector3(0, ufoLift, 0));
				Vector3 spin = rigidbody.angularVelocity;
				spin.x = 0;
				rigidbody.angularVelocity = spin;
				spin = rigidbody.angularVelocity;
				spin.y = 0;
				rigidbody.angularVelocity = spin;
				spin = rigidbody.angularVelocity;
				spin.z = 0;
				rigidbody.angularVelocity = spin;
			}
			// eulerAngles.x lies in 0 to 360, so a pitch below 50 is turned toward 0 and one above
			// 310 toward 360, each by readjustVar degrees per second. For example, readjustVar 20
			// with a 0.02 s step moves 10 to 9.6. A pitch between 50 and 310 is left alone, and at
			// exactly 0 the two checks alternate by one step each.
			if (!(transform.eulerAngles.x >= 50))
			{
				transform.Rotate(-readjustVar * Time.deltaTime, 0, 0);
			}
			if (!(transform.eulerAngles.x <= 310))
			{
				transform.Rotate(readjustVar * Time.deltaTime, 0, 0);
			}
			// Roll follows the same rule with the split at 179 and 180: below 179 it turns toward
			// 0, above 180 toward 360, and between them it is left alone.
			if (!(transform.eulerAngles.z >= 179))
			{
				transform.Rotate(0, 0, -readjustVar * Time.deltaTime);
			}
			if (!(transform.eulerAngles.z <= 180))
			{
				transform.Rotate(0, 0, readjustVar * Time.deltaTime);
			}
			// Any thrust input cuts drag to a tenth (ufoDrag 5 gives 0.5). Drag returns to the
			// full value only when both the Vertical and Strafe axes read zero.
			if (Input.GetAxis("Vertical") != 0)
			{
				rigidbody.drag = ufoDrag / 10;
				rigidbody.AddForce(transform.TransformDirection(0, 0, ufoSpeed * Input.GetAxis("Vertical")));
			}
			if (Input.GetAxis("Vertical") == 0 && Input.GetAxis("Strafe") == 0)
			{
				rigidbody.drag = ufoDrag;
			}
			if (Input.GetAxis("Strafe") != 0)
			{
				rigidbody.drag = ufoDrag / 10;
				rigidbody.AddForce(transform.TransformDirection(ufoSpeed * Input.GetAxis("Strafe"), 0, 0));
			}
			// Yaw is limited by the angle before the turn. Turning right is allowed while lookY is
			// at most rightLookMax or at least 180, and turning left while it is at least
			// leftLookMax or at most 180. With limits 60 and 300, lookY 70 blocks right turns but
			// allows left ones. One step can pass a limit by up to mouseX.
			if (Input.GetAxis("Mouse X") != 0)
			{
				mouseX = mouseMove * Input.GetAxis("Mouse X");
				lookY = cameraObj.transform.localEulerAngles.y;
				if ((mouseX > 0 && (lookY <= rightLookMax || lookY >= 180)) || (mouseX < 0 && (lookY >= leftLookMax || !(lookY > 180))))
				{
					cameraObj.transform.Rotate(0, mouseX, 0, Space.Self);
				}
			}
			if (Input.GetAxis("Mouse Y") != 0)
			{
				// The sign is flipped so that moving the mouse up gives a negative pitch; the
				// clamp mirrors the yaw check, using downLookMax and upLookMax.
				mouseY = mouseMove * Input.GetAxis("Mouse Y") * -1;
				lookX = cameraObj.transform.localEulerAngles.x;
				if ((mouseY > 0 && (lookX <= downLookMax || lookX >= 180)) || (mouseY < 0 && (lookX >= upLookMax || !(lookX > 180))))
				{
					cameraObj.transform.Rotate(mouseY, 0, 0);
				}
			}
			// Applying yaw and pitch in turn can leave roll on the camera, so roll is forced back
			// to 0 every step.
			Vector3 cameraAngles = cameraObj.transform.localEulerAngles;
			cameraAngles.z = 0;
			cameraObj.transform.localEulerAngles = cameraAngles;
			if (Input.GetAxis("Horizontal") != 0)
			{
				// Hull yaw is ufoTurn degrees per second at full input.
				turnAmount = ufoTurn * Input.GetAxis("Horizontal") * Time.deltaTime;
				transform.Rotate(0, turnAmount, 0);
			}
			if (changeTargetDown)
			{
				ReturnTarget();
			}
			// Leaving needs the latched press, more than 2 seconds from timeVar, and a clear
			// 10-unit ray out of the hull's right side. If that ray hits anything, the player
			// stays in and gets a message instead.
			if (vehicleDown && !(Mathf.Abs(Time.time - timeVar) <= 2))
			{
				if (!Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), 10))
				{
					enabledVehicle = 0;
					tempObj = UnityEngine.Object.Instantiate(playerFPS, playerDropOff.transform.position, playerDropOff.transform.rotation);
					Transform exitTransform = ((GameObject)tempObj).transform;
					// Only yaw is kept, so the spawned player stands upright.
					exitTransform.eulerAngles = new Vector3(0, exitTransform.eulerAngles.y, 0);
				}
				else
				{
					tempObj = UnityEngine.Object.Instantiate(overlayObj, transform.position, transform.rotation);
					tempComp = ((GameObject)tempObj).GetComponent("TriggerStoryTextScript");
					RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
					RuntimeServices.SetSlice(tempComp, "textMessageText", new object[] {0, "Can't Leave Vehicle, Something is in the way!"});
					RuntimeServices.SetProperty(tempComp, "textMessagePosition", new Vector2(0, 0));
					RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
					RuntimeServices.SetProperty(tempComp, "textMessageTime", 3);
				}
			}
			// Holding Fire1 fires a pair of projectiles, one per muzzle, at most once every 0.5
			// seconds.
			if (Input.GetButton("Fire1") && !(Mathf.Abs(counterProj - Time.time) <= 0.5f))
			{
				counterProj = Time.time;
				UnityEngine.Object.Instantiate(shootingProj, muzzleOne.transform.position, muzzleOne.transform.rotation);
				UnityEngine.Object.Instantiate(shootingProj, muzzleTwo.transform.position, muzzleTwo.transform.rotation);
			}
		}
		if (enabledVehicle == 0)
		{
			if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hitInfo, ufoLength, layerMask))
			{
				// Idle hover uses 60% of ufoLift (500 becomes 300), with the same spin clearing
				// and levelling but no input handling.
				rigidbody.AddForce(new Vector3(0, ufoLift * 0.6f, 0));
				Vector3 idleSpin = rigidbody.angularVelocity;
				idleSpin.x = 0;
				rigidbody.angularVelocity = idleSpin;
				idleSpin = rigidbody.angularVelocity;
				idleSpin.y = 0;
				rigidbody.angularVelocity = idleSpin;
				idleSpin = rigidbody.angularVelocity;
				idleSpin.z = 0;
				rigidbody.angularVelocity = idleSpin;
			}
			if (!(transform.eulerAngles.x >= 50))
			{
				transform.Rotate(-readjustVar * Time.deltaTime, 0, 0);
			}
			if (!(transform.eulerAngles.x <= 310))
			{
				transform.Rotate(readjustVar * Time.deltaTime, 0, 0);
			}
			if (!(transform.eulerAngles.z >= 179))
			{
				transform.Rotate(0, 0, -readjustVar * Time.deltaTime);
			}
			if (!(transform.eulerAngles.z <= 180))
			{
				transform.Rotate(0, 0, readjustVar * Time.deltaTime);
			}
		}
		// Clearing runs whatever the vehicle state, so presses made while idle are dropped rather
		// than kept for later.
		changeTargetDown = vehicleDown = false;
	}

	public virtual void AddTarget(GameObject targetObj)
	{
		targetListArray.Add(targetObj);
	}

	/// <summary>
	/// Removes only the first entry equal to targetObj and stops at once, so the enumerator is
	/// never advanced over the changed array. Nothing happens if the entry is absent.
	/// </summary>
	public virtual void RemoveTarget(GameObject targetObj)
	{
		int index = 0;
		IEnumerator enumerator;
		object target;
		enumerator = targetListArray.GetEnumerator();
		while (enumerator.MoveNext())
		{
			target = enumerator.Current;
			if (RuntimeServices.EqualityOperator(target, targetObj))
			{
				targetListArray.RemoveAt(index);
				break;
			}
			index = checked(index + 1);
		}
	}

	public virtual void OnGUI()
	{
		// The HUD shows only while driving and while the camera script's stateOfProgram equals
		// Play; negative health is shown as 0.
		if (enabledVehicle == 1 && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(cameraComp, "stateOfProgram"), "Play"))
		{
			GUI.Label(new Rect(0, camera.pixelHeight - 132, 66, 66), healthHUD);
			GUI.Label(new Rect(64, camera.pixelHeight - 119, 300, 75), Mathf.Max(0, healthVar).ToString(), guiStyleVar);
		}
	}

	public virtual void OnCollisionEnter(Collision colInfo)
	{
		// Damage per hit by tag: TurretBullet 10, Missile 100, AndroidBullet 20, Landmine 50;
		// other tags do nothing.
		if (colInfo.gameObject.tag == "TurretBullet")
		{
			ChangeHealth(-10);
		}
		if (colInfo.gameObject.tag == "Missile")
		{
			ChangeHealth(-100);
		}
		if (colInfo.gameObject.tag == "AndroidBullet")
		{
			ChangeHealth(-20);
		}
		if (colInfo.gameObject.tag == "Landmine")
		{
			ChangeHealth(-50);
		}
	}

	public virtual void ChangeHealth(int number)
	{
		// A loss also spawns an overlay that shows icon 1 for 0.5 seconds. A gain only adds, and 0
		// changes nothing. The checked addition throws on integer overflow.
		if (number < 0)
		{
			healthVar = checked(healthVar + number);
			GameObject overlay = (GameObject)UnityEngine.Object.Instantiate(overlayObj, transform.position, transform.rotation);
			object overlayText = overlay.GetComponent("TriggerStoryTextScript");
			RuntimeServices.SetProperty(overlayText, "isDamageObjVar", true);
			RuntimeServices.SetProperty(overlayText, "overlayIconIndex", 1);
			RuntimeServices.SetProperty(overlayText, "overlayIconPosition", new Vector2(0, 0));
			RuntimeServices.SetProperty(overlayText, "overlayIconTime", 0.5f);
		}
		if (number > 0)
		{
			healthVar = checked(healthVar + number);
		}
	}

	/// <summary>
	/// Keeps the closest target whose screen point is in front of the camera and strictly inside
	/// the pixel rectangle. A candidate replaces the current target only when strictly nearer:
	/// against a current target 40 units away, one at 25 takes over and one at 40 does not. The
	/// current target is compared even after it leaves the screen. It is cleared only when every
	/// entry is off screen, and an empty list leaves it unchanged.
	/// </summary>
	public virtual void ReturnTarget()
	{
		int offscreenCount = 0;
		IEnumerator enumerator;
		GameObject target;
		Vector3 screenPoint;
		enumerator = targetListArray.GetEnumerator();
		while (enumerator.MoveNext())
		{
			target = (GameObject)enumerator.Current;
			screenPoint = Camera.main.WorldToScreenPoint(target.transform.position);
			if (!(screenPoint.z <= 0) && !(screenPoint.x <= 0) && !(screenPoint.y <= 0) && !(screenPoint.x >= Camera.main.pixelWidth) && !(screenPoint.y >= Camera.main.pixelHeight))
			{
				if (missileTarget != null)
				{
					if (!(Vector3.Distance(target.transform.position, transform.position) >= Vector3.Distance(missileTarget.transform.position, transform.position)))
					{
						missileTarget = target;
					}
				}
				else
				{
					missileTarget = target;
				}
			}
			else
			{
				offscreenCount = checked(offscreenCount + 1);
			}
			if (offscreenCount == targetListArray.length)
			{
				missileTarget = null;
			}
		}
	}

	public virtual void Main()
	{
		// Locks the cursor and sets the white text and font size that OnGUI uses for the health
		// number.
		Screen.lockCursor = true;
		guiStyleVar.normal.textColor = Color.white;
		guiStyleVar.fontSize = fontSizeVar;
	}

}
