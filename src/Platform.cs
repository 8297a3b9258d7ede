using UnityEngine;

/// <summary>
/// Carries the player that lands on it: the player is parented to it until it leaves.
/// </summary>
public class Platform : MonoBehaviour
{
    void OnCollisionEnter(Collision c)
    {
        Player player = c.gameObject.GetComponent<Player>();
        // The normal points into the platform, so a player coming from above pushes down on it.
        if (player && c.contacts[0].normal.y < -0.5f)
        {
            player.transform.SetParent(transform);
            player.SetPlatform(this);
        }
    }

    void OnCollisionExit(Collision c)
    {
        Player player = c.gameObject.GetComponent<Player>();
        if (player && player.GetPlatform() == this)
        {
            player.transform.SetParent(null);
            player.SetPlatform(null);
        }
    }
}
