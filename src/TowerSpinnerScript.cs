/*
 * A stationary enemy that fires copies of projectileObj and plays its animation at fixed intervals
 * while the player is inside its trigger volume. On entry and exit it adds or removes itself from
 * the HovercraftControls target list on the root of the current camera object. Collisions with
 * bullets or missiles lower healthVar, and at zero or below it spawns an explosion and destroys
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class TowerSpinnerScript : MonoBehaviour {
	 public GameObject projectileObj;
	 /// <summary>
	 /// Time of the last shot, or of Awake before the first shot. The firing interval is measured
	 /// from here.
	 /// </summary>
	 private float timeVar;
	 public float timeAllowed;
	 /// <summary>
	 /// Set to 1 while the player or camera is inside the trigger and 0 after it leaves. Firing
	 /// only happens while it is 1.
	 /// </summary>
	 private int enabledVar;
	 private GameObject playerObj;
	 public int healthVar;
	 public int playerBulletVar;
	 public int hovercraftMissileVar;
	 public GameObject explosionObj;
	
	
	public virtual void Awake () {
		timeVar=Time.time;
		playerObj=GameObject.FindWithTag( "MainCamera" );
	}
	
	public virtual void OnCollisionEnter ( Collision colInfo ) {
		if(colInfo.gameObject.tag == "PlayerBullet"){
			healthVar -= playerBulletVar;
		}
		if(colInfo.gameObject.tag=="Missile"){
			healthVar-=hovercraftMissileVar;
		}
	}
	
	public virtual void FixedUpdate () {
		if(healthVar<=0){
			Instantiate(explosionObj,transform.position,transform.rotation);
			Destroy(this.gameObject);
			enabled=false;
		}
		if(playerObj!=CameraScript.cameraObj){
			playerObj=CameraScript.cameraObj;
		}
		// With timeAllowed 2 and a shot at time 10, the next shot comes in the first physics step
		// after time 12.
		if(enabledVar == 1 && Mathf.Abs(timeVar - Time.time) > timeAllowed){
			timeVar=Time.time;
			Instantiate(projectileObj, transform.position, transform.rotation);
			animation.Play();
		}
	}
	
	public virtual void OnTriggerEnter ( Collider other  )   {
		if(other.tag=="Player"|| other.tag=="MainCamera"){
			enabledVar = 1;
			// The component is looked up on the root of whatever object CameraScript currently
			// reports as the camera, so it follows a camera switch.
			HovercraftControls hovercraftControls = playerObj.transform.root.GetComponent("HovercraftControls") as HovercraftControls;
        	if(hovercraftControls != null) hovercraftControls.AddTarget(gameObject);
		}
	}
	
	public virtual void OnTriggerExit ( Collider other  )   {
		if(other.tag=="Player" || other.tag=="MainCamera"){
			enabledVar = 0;
			HovercraftControls hovercraftControls = playerObj.transform.root.GetComponent("HovercraftControls") as HovercraftControls;
        	if(hovercraftControls != null) hovercraftControls.RemoveTarget(gameObject);
		}
	}
	
	public virtual void Main () {
	}
	
}
