/*
 * A one-shot key pickup: the first Player-tagged trigger contact hides the mesh, plays soundFX and
 * sets enabledVar. After that, OnGUI shows displayMessage across the top of the screen, and Update
 * schedules the object's destruction secondsToDisplay seconds later.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[System.Serializable]
public class KeyPickupScript : MonoBehaviour
{
	private int enabledVar;
	public string displayMessage;
	public float secondsToDisplay;
	public AudioClip soundFX;

	public KeyPickupScript()
	{
		displayMessage = "You picked up a key.";
		secondsToDisplay = 3;
	}
	public virtual void Update()
	{
		if (enabledVar == 1)
		{
			UnityEngine.Object.Destroy(gameObject, secondsToDisplay);
		}
	}

	public virtual void OnGUI()
	{
		if (enabledVar == 1)
		{
			GUI.Box(new Rect(0, 0, Camera.main.pixelWidth, 30), displayMessage);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && enabledVar == 0)
		{
			enabledVar = 1;
			gameObject.renderer.enabled = false;
			audio.clip = soundFX;
			audio.Play();
		}
	}

	public virtual void Main()
	{
	}
}
