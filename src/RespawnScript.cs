/*
 * Sets enabledVar when an object tagged MainCamera or Player enters this trigger; nothing in this
 * class clears it again.
 */
using System;
using UnityEngine;

[Serializable]
public class RespawnScript : MonoBehaviour
{
    public GameObject respawnPoint;
    public bool enabledVar;

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "MainCamera" || other.tag == "Player"))
        {
            enabledVar = true;
        }
    }
}
