/*
 * Runs a hovering enemy that loses healthVar when hit by objects tagged PlayerBullet or Missile,
 * and explodes and removes itself once health reaches zero. Each frame it follows
 * CameraScript.cameraObj as its target. While an object tagged Player, Vehicle or MainCamera is
 * inside its trigger, it aims gunVar, fires missileObj every waitShoot seconds, and drives forward
 * while turning. Its height is pinned to the terrain plus heightVar on every frame, whether or not
 * it is engaged.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FloaterBotScript : MonoBehaviour
{
    int enabledVar = 0;
    
    GameObject playerObj;
    
    public GameObject gunVar;
    
    public float waitShoot = 0;
    
    float lastShoot = 0;
    
    public float movementTime = 0;
    
    public float movementSpeed = 0;
    
    public GameObject missileObj;
    
    public float movementRotation = 0;
    
    public float heightVar = 0;
    
    public Texture targetGui;
    
    Camera cameraObj;
    
    Vector3 screenPos = new Vector3();
    
    int visibleVar = 0;
    
    public GameObject targetBoxObj;
    
    GameObject targetBoxObjInstantiate;
    
    public int healthVar = 0;
    
    public int playerBulletVar = 0;
    
    public int hovercraftMissileVar = 0;
    
    public GameObject explosionObj;
    
    public virtual void  OnCollisionEnter ( Collision colInfo  )
    {
        // The tag is read through a late-bound property lookup. Each hit subtracts a fixed amount,
        // so with healthVar 10 and playerBulletVar 4 the third bullet brings it to -2.
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "PlayerBullet"))
        {
            healthVar = healthVar - playerBulletVar;
        }
        if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(colInfo.gameObject, "tag"), "Missile"))
        {
            healthVar = healthVar - hovercraftMissileVar;
        }
    }
    
    public virtual void  OnGUI ()
    {
        
    }
    
    public virtual void  OnTriggerEnter ( Collider other  )
    {
        if (other.tag == "Player"
            || other.tag == "Vehicle"
            || other.tag == "MainCamera")
        {
            enabledVar = 1;
        }
    }
    
    public virtual void  OnTriggerExit ( Collider other  )
    {
        if (other.tag == "Player"
            || other.tag == "Vehicle"
            || other.tag == "MainCamera")
        {
            enabledVar = 0;
        }
    }
    
    public virtual void  Update ()
    {
        // Destroy takes effect at the end of the frame, so the rest of this Update still runs
        // once.
        if (healthVar <= 0)
        {
            Instantiate(explosionObj, transform.position, transform.rotation);
            Destroy(gameObject);
        }
        // The static is re-read on every frame, so a switch of camera object is followed on the
        // next frame.
        if (playerObj != CameraScript.cameraObj)
        {
            playerObj = CameraScript.cameraObj;
        }
        if (enabledVar == 1)
        {
            // LookAt points the gun's z axis at the target. The three blocks after it then
            // overwrite the Euler angles one axis at a time: x is set to 270, y is offset by 270
            // from the aimed yaw, and z is set to 90. Each block re-reads eulerAngles from the
            // transform.
            gunVar.transform.LookAt(playerObj.transform);
			Vector3 eulerAngles1;
			eulerAngles1 = gunVar.transform.eulerAngles;
			eulerAngles1.x = 270;
			gunVar.transform.eulerAngles = eulerAngles1;
			Vector3 eulerAngles;
			eulerAngles = gunVar.transform.eulerAngles;
			eulerAngles.y = gunVar.transform.eulerAngles.y+270;
			gunVar.transform.eulerAngles = eulerAngles;
			Vector3 eulerAngles2;
			eulerAngles2 = gunVar.transform.eulerAngles;
			eulerAngles2.z = 90;
			gunVar.transform.eulerAngles = eulerAngles2;
            // lastShoot starts at 0, so the first missile leaves as soon as Time.time passes
            // waitShoot. For example, with waitShoot 2, a last shot at 10 and a current time of
            // 12.5, it fires.
            if ((Mathf.Abs(lastShoot - Time.time) > waitShoot))
            {
                lastShoot = Time.time;
                Instantiate(missileObj, gunVar.transform.position, gunVar.transform.rotation);
            }
            // TransformPoint moves the bot along its local forward axis by movementSpeed per
            // second, scaled by the transform's scale.
            transform.position = transform.TransformPoint(0, 0, movementSpeed * Time.deltaTime);
            transform.Rotate(0, movementRotation * Time.deltaTime, 0);
        }
        Vector3 position;
        position = transform.position;
        position.y = Terrain.activeTerrain.SampleHeight(transform.position)+heightVar;
        transform.position = position;
        if (targetBoxObjInstantiate != null)
        {
            // The target box instance, when one exists, is kept 15 units above the bot.
            targetBoxObjInstantiate.transform.position = transform.position;
			Vector3 position2;
			position2 = targetBoxObjInstantiate.transform.position;
			position2.y = targetBoxObjInstantiate.transform.position.y+15;
			targetBoxObjInstantiate.transform.position = position2;
        }
    }
    
    public virtual void  ChangeTarget ()
    {
        
    }
    
    public virtual void  Main ()
    {
        // Sets the starting target and camera. Update replaces playerObj with
        // CameraScript.cameraObj afterward.
        playerObj = GameObject.FindWithTag("MainCamera");
        cameraObj = Camera.main;
    }
}
