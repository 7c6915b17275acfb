/*
 * Runs a floating enemy on each physics step. It takes damage on tagged collisions and explodes
 * and removes itself when healthVar reaches zero. While the player or camera is inside its
 * trigger, it turns toward the tracked camera object by yaw only, pushes forward until within
 * distanceToMove, and fires a bullet from each muzzle when aimed and reloaded. Entering and
 * leaving the trigger also add it to or remove it from the target list of a HovercraftControls
 * component on the player's root, found by name. When it is not engaged, it turns and pushes back
 * toward the position it had at Awake.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FloatingAndroidScript : MonoBehaviour
{
    GameObject playerObj;
    
    public float rotationSpeed = 0;
    
    public float distanceToMove = 0;
    
    public float speedVar = 0;
    
    public float heightVar = 0;
    
    int enabledVar = 0;
    
    public GameObject muzzleOne;
    
    public GameObject muzzleTwo;
    
    public float timeToShoot = 0;
    
    float lastTimeShot = 0;
    
    public float angleAllowed = 0;
    
    public float rateOfFire = 0;
    
    public float howManyBullets = 0;
    
    public GameObject bulletPrefab;
    
    public int healthVar = 0;
    
    public int playerBulletVar = 0;
    
    public int hovercraftMissileVar = 0;
    
    public GameObject explosionObj;
    
    Vector3 startPos;
    
    Quaternion startRot;
    
    public virtual void  Awake ()
    {
        // Starting the shot clock here makes the first volley wait timeToShoot seconds after
        // Awake.
        lastTimeShot = Time.time;
        // Physics cannot spin the body, so its rotation comes only from the script below.
        rigidbody.freezeRotation = true;
        startPos = transform.position;
        startRot = transform.rotation;
    }
    
    public virtual void  OnTriggerEnter ( Collider other  )
    {
        if (other.tag == "Player"
            || other.tag == "MainCamera")
        {
            enabledVar = 1;
            // The component is looked up on the root of playerObj, the tracked camera object, not
            // on other. It is then called by method name through late binding.
            object hovercraftControls = playerObj.transform.root.GetComponent("HovercraftControls");
            if (!RuntimeServices.EqualityOperator(hovercraftControls, null))
            {
                UnityRuntimeServices.Invoke(hovercraftControls, "AddTarget", new object[] {gameObject}, typeof(MonoBehaviour));
            }
        }
    }
    
    public virtual void  OnTriggerExit ( Collider other  )
    {
        if (other.tag == "Player"
            || other.tag == "MainCamera")
        {
            enabledVar = 0;
            object hovercraftControls = playerObj.transform.root.GetComponent("HovercraftControls");
            if (!RuntimeServices.EqualityOperator(hovercraftControls, null))
            {
                UnityRuntimeServices.Invoke(hovercraftControls, "RemoveTarget", new object[] {gameObject}, typeof(MonoBehaviour));
            }
        }
    }
    
    public virtual void  OnCollisionEnter ( Collision colInfo  )
    {
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "PlayerBullet"))
        {
            healthVar = healthVar - playerBulletVar;
        }
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Missile"))
        {
            healthVar = healthVar - hovercraftMissileVar;
        }
    }
    
    public virtual void  FixedUpdate ()
    {
        // Destroy is deferred, so the rest of this step still runs. Setting enabled to false stops
        // FixedUpdate from being called on later steps before the object is gone.
        if (healthVar <= 0)
        {
            Instantiate(explosionObj, transform.position, transform.rotation);
            Destroy(gameObject);
            enabled = false;
        }
        // Only a non-null camera object replaces the current target.
        if (playerObj != CameraScript.cameraObj
            && CameraScript.cameraObj != null)
        {
            playerObj = CameraScript.cameraObj;
        }
        if (enabledVar == 1 && CameraScript.cameraObj != null)
        {
            Vector3 dir = playerObj.transform.position-transform.position;
            // The desired rotation includes pitch toward the target. The x and z angles are then
            // zeroed, so the body keeps only its yaw.
            Quaternion desiredRotation = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, desiredRotation, rotationSpeed * Time.deltaTime);
			Vector3 eulerAngles1;
			eulerAngles1 = transform.eulerAngles;
			eulerAngles1.x = 0;
			transform.eulerAngles = eulerAngles1;
			Vector3 eulerAngles;
			eulerAngles = transform.eulerAngles;
			eulerAngles.z = 0;
			transform.eulerAngles = eulerAngles;
            if (distanceToMove < Vector3.Distance(transform.position, playerObj.transform.position))
            {
                rigidbody.AddRelativeForce(Vector3.forward*speedVar);
            }
            // The aim test compares the full desired rotation, including pitch, with the yaw-only
            // rotation. For example, with angleAllowed 10 and timeToShoot 1.5, it fires when
            // within 10 degrees and more than 1.5 seconds after the last volley.
            if (angleAllowed > Quaternion.Angle(desiredRotation, transform.rotation)
                && timeToShoot < Mathf.Abs(Time.time-lastTimeShot))
            {
                lastTimeShot = Time.time;
                Instantiate(bulletPrefab, muzzleOne.transform.position, muzzleOne.transform.rotation);
                Instantiate(bulletPrefab, muzzleTwo.transform.position, muzzleTwo.transform.rotation);
            }
            Vector3 position;
            position = transform.position;
            position.y = Terrain.activeTerrain.SampleHeight(transform.position)+heightVar;
            transform.position = position;
        }
        // The height is pinned before the direction home is taken, so dir2 includes the height
        // difference between the current position and startPos.
        if (enabledVar == 0)
        {
			Vector3 position2;
			position2 = transform.position;
			position2.y = Terrain.activeTerrain.SampleHeight(transform.position)+heightVar;
			transform.position = position2;
            Vector3 dir2 = startPos-transform.position;
            Quaternion desiredRotation2 = Quaternion.LookRotation(dir2);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, desiredRotation2, rotationSpeed * Time.deltaTime);
			Vector3 eulerAngles3;
			eulerAngles3 = transform.eulerAngles;
			eulerAngles3.x = 0;
			transform.eulerAngles = eulerAngles3;
			Vector3 eulerAngles2;
			eulerAngles2 = transform.eulerAngles;
			eulerAngles2.z = 0;
			transform.eulerAngles = eulerAngles2;
            // The forward push stops once the body is within distanceToMove of startPos.
            if (distanceToMove < Vector3.Distance(transform.position, startPos))
            {
                rigidbody.AddRelativeForce(Vector3.forward*speedVar);
            }
        }
    }
    
    public virtual void  Main ()
    {
        // Sets the starting target. FixedUpdate replaces it with CameraScript.cameraObj whenever
        // that is non-null.
        playerObj = GameObject.FindWithTag("MainCamera");
    }
}
