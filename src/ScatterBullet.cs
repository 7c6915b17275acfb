/*
 * Rises straight up at bulletSpeed units per second while spinning about y. On reaching
 * heightToExplode it spawns one explosion and howManyProjectiles projectiles facing random
 * directions, then destroys itself.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public class ScatterBullet : MonoBehaviour
{
    public float bulletSpeed;
    public GameObject projectileObj;
    public float heightToExplode;
    public GameObject explosionObj;
    public int howManyProjectiles;
    public float rotateVar;

    public virtual void Update()
    {
        float newHeight = (transform.position.y + (bulletSpeed * Time.deltaTime));
        Vector3 position = transform.position;
        position.y = newHeight;
        transform.position = position;
        transform.Rotate(0, rotateVar * Time.deltaTime, 0);
        if (!(transform.position.y >= heightToExplode))
        {
            return;
        }

        Instantiate(explosionObj, transform.position, transform.rotation);
        // Counts from 1 to howManyProjectiles inclusive, so a count of zero or below spawns none.
        int i = 1;
        GameObject newProjectile;
        while (i <= howManyProjectiles)
        {
            newProjectile = (GameObject)Instantiate(projectileObj, transform.position, transform.rotation);
            // Integer Random.Range excludes its upper bound, so each angle is a whole degree from
            // 0 to 359.
            newProjectile.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
            i++;
        }

        Destroy(gameObject);
    }
}
