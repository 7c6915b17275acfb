using UnityEngine;

[System.Serializable]
public class FlyAwayScript : MonoBehaviour
{
    int enabledVar = 0;
    
    public GameObject liftObj;
    
    public Vector3 endPosition;
    
    public Vector3 endRotation;
    
    public float speedVar = 3;
    
    public virtual void  OnTriggerEnter ( Collider other  )
    {
        if (other.tag == "Player")
        {
            enabledVar = 1;
        }
    }
    
    public virtual void  Update ()
    {
        bool boo = true;
        
        if (enabledVar == 1)
        {
            // The object moves toward a world position, while the lift only pitches locally until
            // its x angle reaches 270.
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speedVar * Time.deltaTime);
            // The Approximately match must land on the angle within float tolerance. A large step
            // per frame can pass 270 and keep turning.
            if (Mathf.Approximately(liftObj.transform.localEulerAngles.x, 270) != boo)
            {
                liftObj.transform.Rotate(speedVar * Time.deltaTime, 0, 0);
            }
        }
    }
    
    
}
