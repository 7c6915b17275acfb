/*
 * Runs a short-lived explosion. The object removes itself 3 seconds after Awake, and its particle
 * emitters stop emitting once 0.2 seconds have passed. Rigidbodies touching the trigger are pushed
 * outward from this position with explosionForce over explosionRadius. Those tagged Vehicle get
 * the push on entry in any case. With affectAllRigidBodies set, every rigidbody gets it on entry
 * and on each physics step it stays.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionScript : MonoBehaviour
{
    public float explosionRadius = 0;
    
    public float explosionForce = 0;
    
    public float upwardsForce = 0;
    
    public GameObject secondParticle;
    
    float counterVar = 0;
    
    public bool affectAllRigidBodies;
    
    public virtual void  Awake ()
    {
        Destroy(gameObject, 3);
        counterVar = Time.time;
    }
    
    public virtual void  Update ()
    {
        // counterVar holds the spawn time. For example, an explosion spawned at 4.0 stops emitting
        // on the first frame after 4.2.
        if ((Mathf.Abs(counterVar - Time.time) > 0.2f))
        {
            particleEmitter.emit = false;
            if ((secondParticle != null))
            {
                secondParticle.particleEmitter.emit = false;
            }
        }
    }
    
    public virtual void  OnTriggerEnter ( Collider other  )
    {
        if (affectAllRigidBodies
            && other.rigidbody != null)
        {
            other.rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsForce);
        }
        
        // With affectAllRigidBodies set, a Vehicle receives the force twice on entry: once above
        // and once here.
        if (other.tag == "Vehicle")
        {
            if ((other.rigidbody != null))
            {
                other.rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsForce);
            }
        }
    }
    
    public virtual void  OnTriggerStay ( Collider other  )
    {
        if (affectAllRigidBodies
            && other.rigidbody != null)
        {
            other.rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsForce);
        }
    }
}
