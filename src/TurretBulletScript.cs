/*
 * An empty component, since Update and Main do nothing.
 */
using UnityEngine;

[System.Serializable]
public class TurretBulletScript : MonoBehaviour {
	
	
	public virtual void Update () {	
	}
	
	public virtual void Main () {
	}
}
