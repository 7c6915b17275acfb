/*
 * A mine that pushes itself toward the object held in CameraScript.cameraObj while the main camera
 * is inside its trigger. It explodes on touching a Player or Hovercraft, or once bullets and
 * missiles bring its health to zero. The trigger callbacks only set a state string, which
 * FixedUpdate reads each physics step.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[System.Serializable]
public class LandMineScript : MonoBehaviour
{
	public float speedVar;
	public float rotationSpeed;
	public GameObject explosionObj;
	/// <summary>
	/// Holds Attack or Idle; it starts null, which counts as idle.
	/// </summary>
	private object enabledVar;
	private GameObject playerObj;
	public int healthVar;
	public int playerBulletVar;
	public int hovercraftMissileVar;

	public LandMineScript()
	{
	}
	public virtual void Awake()
	{
		playerObj = CameraScript.cameraObj;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "MainCamera")
		{
			enabledVar = "Attack";
			audio.Play();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "MainCamera")
		{
			enabledVar = "Idle";
		}
	}

	public virtual void OnCollisionEnter(Collision colInfo)
	{
		if (colInfo.gameObject.tag == "Player" || colInfo.gameObject.tag == "Hovercraft")
		{
			UnityEngine.Object.Instantiate(explosionObj, transform.position, transform.rotation);
			UnityEngine.Object.Destroy(gameObject);
		}
		if (colInfo.gameObject.tag == "PlayerBullet")
		{
			healthVar = checked(healthVar - playerBulletVar);
		}
		if (colInfo.gameObject.tag == "Missile")
		{
			healthVar = checked(healthVar - hovercraftMissileVar);
		}
	}

	public virtual void FixedUpdate()
	{
		if (healthVar <= 0)
		{
			UnityEngine.Object.Instantiate(explosionObj, transform.position, transform.rotation);
			UnityEngine.Object.Destroy(gameObject);
			// Destroy takes effect at the end of the frame, so the rest of this step still runs;
			// disabling the script stops later FixedUpdate calls.
			enabled = false;
		}
		if (playerObj != CameraScript.cameraObj)
		{
			playerObj = CameraScript.cameraObj;
		}
		if (RuntimeServices.EqualityOperator(enabledVar, "Attack") && playerObj != null)
		{
			Vector3 heading;
			heading = playerObj.transform.position - transform.position;
			// Normalising makes the push equal to speedVar whatever the distance.
			heading = Vector3.Normalize(heading);
			rigidbody.AddForce(heading * speedVar);
		}
	}

	public virtual void Main()
	{
	}

}
