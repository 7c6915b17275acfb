/*
 * Plays songsVar[songIndex] on the object's AudioSource the first time the player or main camera
 * enters the trigger; enabledVar then blocks any replay.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlaySongScript : MonoBehaviour
{
    public void OnTriggerEnter (Collider other) 
    {
        if ( other.tag == "Player" || other.tag == "MainCamera")
        {
            if ( enabledVar == 0 )
            {
                // songIndex must lie within songsVar's bounds.
                audio.clip = songsVar[songIndex];
                audio.Play();
                enabledVar = 1;
            }
        }
    }

    public AudioClip[] songsVar;
    public int songIndex;
    private int enabledVar;
}
