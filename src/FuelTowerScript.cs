/*
 * Looks up the object tagged Player into playerObj when Main is called; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class FuelTowerScript : MonoBehaviour
{
    GameObject playerObj;
    
    public virtual void  Update ()
    {
        
    }
    
    public virtual void  Main ()
    {
        playerObj = GameObject.FindWithTag("Player");
    }
}
