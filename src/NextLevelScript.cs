/*
 * Loads another scene a set time after the player or main camera enters the trigger, showing a
 * banner across the top meanwhile. The trigger records the time and turns the banner on, and OnGUI
 * checks the elapsed time on each GUI call, loading levelNumber once timeToWait has passed, more
 * than 2 seconds by default.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NextLevelScript : MonoBehaviour
{
    public void OnTriggerEnter (Collider other) 
    {
        // Entering again restarts the timer.
        if ( other.tag == "Player" || other.tag == "MainCamera")
        {
            timeCounter = Time.time;
            enabledVar = 1;
        }
    }

    public void OnGUI () 
    {
        if ( enabledVar == 1 )
        {
            GUI.Box(new Rect(0, 0, Camera.main.pixelWidth, 30), textToDisplay);
            if ( Mathf.Abs(timeCounter-Time.time) <= timeToWait  )
            {

            }
            else
            {
                Application.LoadLevel(levelNumber);
            }
        }

    }

    private float timeCounter;
    private int enabledVar;
    public float timeToWait = 2 ;
    public int levelNumber;
    public string textToDisplay = "Next level loading...";
}
