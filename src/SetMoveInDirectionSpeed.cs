using UnityEngine;

/// <summary>
/// At start, sets the speed on every MoveInDirection whose GameObject carries the given tag.
/// </summary>
public class SetMoveInDirectionSpeed : MonoBehaviour
{
    public float newSpeed = 14;
    public string gameObjectTag = "Player";

    private void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets such as prefabs.
        MoveInDirection[] allMoveInDirections = Resources.FindObjectsOfTypeAll<MoveInDirection>();
        for (int i = 0; i < allMoveInDirections.Length; i++)
        {
            if (allMoveInDirections[i].CompareTag(gameObjectTag))
            {
                allMoveInDirections[i].speed = newSpeed;
            }
        }
    }

}
