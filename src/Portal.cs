using UnityEngine;

/// <summary>
/// Teleports any Player-tagged collider that enters the trigger to otherPortal, using its
/// PlayerMovement.
/// </summary>
public class Portal : MonoBehaviour
{
    public Transform otherPortal;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerMovement>().TeleportPlayer(otherPortal);
        }
    }
}
