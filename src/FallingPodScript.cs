/*
 * Lowers a pod toward the terrain height beneath it at speedVar units per second on each physics
 * step. On the first step where it is at or below the ground, it stops, makes the hatch's
 * rigidbody non-kinematic, kicks the hatch with a fixed velocity change in the hatch's own frame,
 * and spawns explosionObj at the hatch.
 */
using UnityEngine;

[System.Serializable]
public class FallingPodScript : MonoBehaviour
{
    public float speedVar = 0;
    
    int enabledVar = 1;
    
    public GameObject hatchObj;
    
    public GameObject explosionObj;
    
    public virtual void  FixedUpdate ()
    {
        if (enabledVar == 1)
        {
            Vector3 position = transform.position;
            position.y = Mathf.MoveTowards(transform.position.y, Terrain.activeTerrain.SampleHeight(transform.position), speedVar * Time.deltaTime);
            transform.position = position;
        }
        if ((transform.position.y <= Terrain.activeTerrain.SampleHeight(transform.position) && enabledVar == 1))
        {
            enabledVar = 0;
            hatchObj.rigidbody.isKinematic = false;
            hatchObj.rigidbody.AddRelativeForce(0, 10, 25, ForceMode.VelocityChange);
            Instantiate(explosionObj, hatchObj.transform.position, hatchObj.transform.rotation);
        }
    }
    
    
}
