/*
 * Whenever this object collides with anything that has neither a Player nor a Wrench component,
 * spawns a random bullet-hole decal at the first contact point and removes it after lifeTime
 * seconds.
 */
using UnityEngine;

public class BulletHole : MonoBehaviour
{
    [SerializeField]
    private GameObject[] bulletHolesPrefabs;
    [SerializeField]
    private float lifeTime = 0.5f;

    void OnCollisionEnter(Collision c)
    {
        if (!c.gameObject.GetComponent<Player>() && !c.gameObject.GetComponent<Wrench>())
        {
            GameObject spawned = Instantiate(bulletHolesPrefabs[Random.Range(0, bulletHolesPrefabs.Length)]);
            spawned.transform.position = c.contacts[0].point;
            // Faces the decal into the surface; parenting it to the hit object keeps it attached
            // if that object moves.
            spawned.transform.rotation = Quaternion.LookRotation(-c.contacts[0].normal);
            spawned.transform.SetParent(c.gameObject.transform);
            Destroy(spawned, lifeTime);
        }
    }
}
