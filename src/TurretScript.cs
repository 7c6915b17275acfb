/*
 * A turret that, while the player or camera is inside its trigger, turns turretTop toward the
 * current camera object and fires pairs of bullets from both muzzles in bursts. A shot needs the
 * aim to be within angleAllowed, more than timeToShoot since the last shot, and more than
 * rateOfFire since the last burst ended. Collisions with bullets or missiles lower healthVar, and
 * at zero or below it explodes, destroys itself and stops processing.
 */
using UnityEngine;

[System.Serializable]
public class TurretScript : MonoBehaviour {
	 private GameObject playerObj;
	 public float rotationSpeed;
	 public float distanceToMove;
	 public float speedVar;
	 public float heightVar;
	 private int  enabledVar;
	 public GameObject muzzleOne;
	 public GameObject muzzleTwo;
	 public float timeToShoot;
	 /// <summary>
	 /// Spaces the individual shots within a burst.
	 /// </summary>
	 private float lastTimeShot;
	 public float angleAllowed;
	 public float rateOfFire;
	 /// <summary>
	 /// Time the last burst finished. It starts at 0, so the first burst waits only until
	 /// rateOfFire seconds of game time have passed.
	 /// </summary>
	 private float rateOfFireTime;
	 public int howManyBullets;
	 /// <summary>
	 /// Counts shots in the current burst. Each shot spawns two bullets.
	 /// </summary>
	 private int howManyBulletsFired = 0;
	 public GameObject bulletPrefab;
	 public GameObject turretTop;
	 public int healthVar;
	 public int playerBulletVar;
	 public int hovercraftMissileVar;
	 public GameObject explosionObj;
	
	
	public virtual void Awake () {
		lastTimeShot = Time.time;
		playerObj=GameObject.FindWithTag("MainCamera");
	}
	
	public virtual void OnTriggerEnter ( Collider other  )    {
		if(other.tag == "Player"|| other.tag == "MainCamera"){
			enabledVar = 1;
		}
	}
	
	public virtual void OnTriggerExit ( Collider other  )   {
		if(other.tag == "Player"|| other.tag == "MainCamera"){
			enabledVar = 0;
		}
	}
	
	public virtual void OnCollisionEnter ( Collision colInfo ) {
		if(colInfo.gameObject.tag == "PlayerBullet"){
			healthVar-=playerBulletVar;
		}
		if(colInfo.gameObject.tag=="Missile"){
			healthVar-=hovercraftMissileVar;
		}
	}
	
	public virtual void FixedUpdate () {
		//down and distory
		if(healthVar<=0){
			Instantiate(explosionObj,transform.position,transform.rotation);
			Destroy(this.gameObject);
			enabled=false;
			// Returning here keeps the turret from aiming or firing in the step it is destroyed.
			return;
		}
		if(playerObj!=CameraScript.cameraObj){
			playerObj=CameraScript.cameraObj;
		}
		if(enabledVar==1 && playerObj!=null){
			Vector3 lookRotation = playerObj.transform.position-turretTop.transform.position;
			Quaternion turretRotation = Quaternion.LookRotation(lookRotation,Vector3.up);
			// The turn per step is capped at rotationSpeed degrees per second, scaled by the fixed
			// timestep.
			turretTop.transform.rotation=Quaternion.RotateTowards(turretTop.transform.rotation,turretRotation,rotationSpeed*Time.deltaTime);
			if(Quaternion.Angle(turretRotation,turretTop.transform.rotation) < angleAllowed && timeToShoot < Mathf.Abs((Time.time-lastTimeShot)) && rateOfFire<(Mathf.Abs(Time.time-rateOfFireTime))){
				lastTimeShot=Time.time;
				Instantiate(bulletPrefab,muzzleOne.transform.position,muzzleOne.transform.rotation);
				Instantiate(bulletPrefab,muzzleTwo.transform.position,muzzleTwo.transform.rotation);
				howManyBulletsFired++;
				//if you've shot the amount of times reset and wait
				if(howManyBulletsFired >= howManyBullets){
					rateOfFireTime = Time.time;
					howManyBulletsFired = 0;
				}
			}
		}
		if(enabledVar==0){
		}
	}
	
	public virtual void Main () {
	}
}
