/*
 * Runs a door that opens once a set of key objects is gone, with stateOfDoor moving from Locked to
 * Opening to Open. Update sets allKeysFound once every entry of destroyedObj is destroyed, and
 * turns the door while it is Opening. The trigger callbacks record whether the player is in range.
 * While the door is Locked and the player is in range, OnGUI shows either the open prompt or
 * needKeyString, and it starts Opening when the Vehicle button is pressed.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DoorScript : MonoBehaviour
{
    public string stateOfDoor = "Locked";
    
    public GameObject overlayObj;
    
    public Vector3 doorOpen;
    
    Vector3 doorShut;
    
    public float speedVar = 3;
    
    public GameObject[] destroyedObj;
    
    int enabledVar = 0;
    
    public bool canClose = false;
    
    bool allKeysFound = false;
    
    public string needKeyString = "Cannot open door.  You need to find the key.";
    
    public virtual void  Update ()
    {
        if (!allKeysFound)
        {
            int keysFound = 0;
            
            for (int keyIndex = 0, keyCount = destroyedObj.Length; keyIndex < keyCount; keyIndex++)
            {
                GameObject keyObj = destroyedObj[keyIndex];
                
                // A destroyed GameObject compares equal to null in Unity, so with three keys and
                // two of them destroyed the count is 2 and allKeysFound stays false.
                if (keyObj == null)
                    keysFound = keysFound + 1;
            }
            // An empty destroyedObj gives 0 == 0, so the keys count as found on the first frame.
            if (keysFound == destroyedObj.Length)
            {
                allKeysFound = true;
            }
        }
        if (stateOfDoor == "Opening")
        {
            // The door turns toward the rotation doorOpen by the short way, at speedVar degrees per
            // second.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(doorOpen), speedVar * Time.deltaTime);
            // Only the yaw is compared. eulerAngles.y is reported in the range 0 to 360, so a
            // doorOpen.y given in that range can match.
            if (Mathf.Approximately(transform.eulerAngles.y, doorOpen.y))
            {
                stateOfDoor = "Open";
            }
        }
    }
    
    public virtual void  OnTriggerEnter ( Collider other  )
    {
        if (other.tag == "Player")
        {
            enabledVar = 1;
        }
    }
    
    public virtual void  OnTriggerExit ( Collider other  )
    {
        if (other.tag == "Player")
        {
            enabledVar = 0;
        }
    }
    
    public virtual void  OnGUI ()
    {
        if (stateOfDoor == "Locked" && enabledVar == 1)
        {
            if (allKeysFound) {
                GUI.Box(new Rect(0, 30, Camera.main.pixelWidth, 30), "Press R to open the door.");
                if (Input.GetButtonDown("Vehicle")) {
                    stateOfDoor = "Opening";
                }
            } else {
                GUI.Box(new Rect(0, 30, Camera.main.pixelWidth, 30), needKeyString);
            }
        }
    }
}
