/*
 * Stops this object's particle emission about 0.1 seconds in and destroys the object after 5
 * seconds. Update keeps starting Waited until one run finishes and sets doneVar.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GreenExplosionScript : MonoBehaviour
{
    int doneVar = 0;
    
    public virtual void  Start ()
    {
        Destroy(gameObject, 5);
    }
    
    public virtual void  Update ()
    {
        if (doneVar == 0)
            StartCoroutine_Auto(Waited());
    }
    
    public virtual IEnumerator Waited ()
    {
        yield return new WaitForSeconds(0.1f);
        particleEmitter.emit = false;
        doneVar = 1;
    }
}
