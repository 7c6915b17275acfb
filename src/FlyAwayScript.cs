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
        if (enabledVar == 1)
        {
            // The object moves toward a world position, while the lift only pitches locally until
            // its x angle reaches 270.
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speedVar * Time.deltaTime);
            // The step is cut to what is left, so the last step lands on 270 and the lift stops.
            if (!Mathf.Approximately(liftObj.transform.localEulerAngles.x, 270))
            {
                liftObj.transform.Rotate(Mathf.Min(speedVar * Time.deltaTime, Mathf.Abs(liftObj.transform.localEulerAngles.x - 270)), 0, 0);
            }
        }
    }
    
    
}
