/*
 * Replaces an object with an explosion prefab while keeping chosen transforms alive. Start adds
 * the player's transform to objectsToSave. Explode spawns the prefab at this object's pose.
 * destroyOwner then detaches saved transforms from whatever is about to go and destroys either
 * this object or objectToDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExplodingObject : MonoBehaviour
{
	[SerializeField]
    private GameObject explodingPrefab;
    [SerializeField]
    private GameObject objectToDestroy;
    [SerializeField]
    private List<Transform> objectsToSave;
    [SerializeField]
    private bool destroySelf = true;

    void Start()
    {
        // With the player on the list, it is detached instead of destroyed whenever it is parented
        // beneath the exploding object.
        Transform playerTransform = FindObjectOfType<Player>().transform;
        if (!objectsToSave.Contains(playerTransform))
        {
            objectsToSave.Add(playerTransform);
        }
    }

    public void Explode()
    {
        // Without a prefab nothing explodes and nothing is destroyed.
        if(!explodingPrefab)
        {
            return;
        }
        Instantiate(explodingPrefab, transform.position, transform.rotation);
        destroyOwner();
    }

    private void destroyOwner()
    {
        // Detaching must come before Destroy, because destroying a parent also destroys its
        // children.
        SaveObjects();
        if (destroySelf)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(objectToDestroy);
        }
    }

    public void SaveObjects()
    {
        foreach (var t in objectsToSave)
        {
            // Only objects that are still alive and sit somewhere under what is destroyed are
            // detached.
            if (t && t.IsChildOf(destroySelf || !objectToDestroy ? transform : objectToDestroy.transform))
            {
                // A null parent moves the transform to the scene root.
                t.SetParent(null);
            }
        }
    }
}
