/*
 * Opens a great gate once every object in destroyedObj is destroyed, and at once if that array is
 * empty. On that frame only, it spawns overlayObj and sets up its TriggerStoryTextScript by member
 * name to show stringVar once for 6 seconds at stringPos, with sound. On the same frame it
 * destroys each remaining object in destroyTheseObj. From then on, Update turns the gate toward
 * worldRotateTo at speedVar degrees per second.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GreatDoorScript : MonoBehaviour
{
    public float speedVar = 0;
    
    public GameObject[] destroyedObj;
    
    public Vector3 worldRotateTo;
    
    int enabledVar = 0;
    
    public GameObject overlayObj;
    
    public string stringVar;
    
    public Vector2 stringPos = new Vector2(0, 30);
    
    public GameObject[] destroyTheseObj;
    
    public virtual void  Update ()
    {
        // The count is recomputed every frame, even after the gate has started opening.
        int targetsGone = 0;
        
        for (int destroyedIndex = 0, destroyedCount = destroyedObj.Length; destroyedIndex < destroyedCount; destroyedIndex++)
        {
            GameObject destroyedItem = destroyedObj[destroyedIndex];
            
            if (destroyedItem == null)
            {
                targetsGone = targetsGone+1;
            }
        }
        
        // The enabledVar gate makes the overlay and the destruction happen on one frame only.
        if (targetsGone == destroyedObj.Length
            && enabledVar == 0)
        {
            enabledVar = 1;
            object overlay = Instantiate(overlayObj, transform.position, transform.rotation);
            object tempComp;
            
            // The component and its members are reached by name through late binding, so a
            // misnamed member shows up only when this line runs.
            tempComp = UnityRuntimeServices.Invoke(overlay, "GetComponent", new object[] {"TriggerStoryTextScript"}, typeof(MonoBehaviour));
            RuntimeServices.SetProperty(tempComp, "quickTextObj", true);
            RuntimeServices.SetProperty(tempComp, "defaultToMiddle", true);
            // This sets element 0 of textMessageText to stringVar.
            RuntimeServices.SetSlice(tempComp, "textMessageText", new object[] {0, stringVar});
            RuntimeServices.SetProperty(tempComp, "textMessagePosition", stringPos);
            // The message box spans the main camera's full pixel width and is 30 pixels high.
            RuntimeServices.SetProperty(tempComp, "textMessageSize", new Vector2(Camera.main.pixelWidth, 30));
            RuntimeServices.SetProperty(tempComp, "textMessageTime", 6);
            RuntimeServices.SetProperty(tempComp, "textMessageHowManyTimes", 1);
            RuntimeServices.SetProperty(tempComp, "playSound", true);
            for (int destroyIndex = 0, destroyCount = destroyTheseObj.Length; destroyIndex < destroyCount; destroyIndex++)
            {
                GameObject destroyItem = destroyTheseObj[destroyIndex];
                
                // Entries that are empty or already destroyed are skipped.
                if (destroyItem != null)
                {
                    Destroy(destroyItem);
                }
            }
        }
        if (enabledVar == 1)
        {
            // Keeps turning the gate toward the rotation worldRotateTo at speedVar degrees per second.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(worldRotateTo), speedVar * Time.deltaTime);
        }
    }
    
    
}
