/*
 * Tracks health for the object it is attached to, subtracting damage when something tagged as a
 * bullet or missile hits it. Each frame, Update checks health, and once it is zero or below,
 * spawns an explosion, destroys the object and can show a text overlay.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
[Serializable()]
public class DestructibleScript : MonoBehaviour
{
	public int healthVar;
	public GameObject explosionVar;
	public int damageFromBullet = 14;
	public int damageFromMissile = 36;
	public string stringVar;
	public bool displayMessage;
	public GameObject overlayObj;
	private object tempComp;
	public virtual void OnCollisionEnter(Collision colInfo)
	{
		// The two tag checks are independent, so other tags deal no damage; checked subtraction
		// throws on integer overflow. Example: 50 health minus 14 leaves 36, and a missile then
		// leaves 0.
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "PlayerBullet"))
		{
			healthVar = checked(healthVar - damageFromBullet);
		}
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Missile"))
		{
			healthVar = checked(healthVar - damageFromMissile);
		}
	}
	
	public virtual void Update()
	{
		if (healthVar <= 0)
		{
			Instantiate(explosionVar, transform.position, transform.rotation);
			// Destroy takes effect after the current frame, so the overlay setup below still runs.
			Destroy(gameObject);
			if (displayMessage)
			{
				object overlay = Instantiate(overlayObj, transform.position, transform.rotation);
				tempComp = UnityRuntimeServices.Invoke(overlay, "GetComponent", new object[]{"TriggerStoryTextScript"}, typeof(MonoBehaviour));
				RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
				RuntimeServices.SetProperty(tempComp, "defaultToMiddle", true);
				// Writes stringVar into element 0 of the overlay's textMessageText.
				RuntimeServices.SetSlice(tempComp, "textMessageText", new object[]{0, stringVar});
				RuntimeServices.SetProperty(tempComp, "textMessagePosition", new Vector2(0, 0));
				// The banner spans the full camera width and is 30 pixels tall.
				RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
				RuntimeServices.SetProperty(tempComp, "textMessageTime", 4);
				RuntimeServices.SetProperty(tempComp, "textMessageHowManyTimes", 1);
			}
		}
	}
	
	public virtual void Main()
	{
	}
	
}
