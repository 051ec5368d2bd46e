/*
 * Moves this object toward a followed object plus an offset, but only on an axis where it is off
 * by more than that axis's margin. With no target assigned, it looks up an object tagged "Player",
 * and keeps retrying each frame while following, so a target that appears later is picked up. Each
 * frame's step is proportional to the remaining distance, so motion slows as it closes in.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    [SerializeField]
    public GameObject objectToFollow;

    private Vector3 myCurrentTargetPosition;

    [SerializeField]
    float marginDistanceX = 1f;
    [SerializeField]
    float marginDistanceY = 0.3f;

    public float xOffset = 4f;
    public float yOffset = 4f;

    public float followSpeed = 10f;

    public bool isFollowing = true;

    // Use this for initialization
    void Start()
    {
        if (objectToFollow == null)
        {
            objectToFollow = GameObject.FindGameObjectWithTag("Player");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isFollowing)
        {
            // Unity's overloaded equality also treats a destroyed target as null here.
            if (objectToFollow == null)
            {
                objectToFollow = GameObject.FindGameObjectWithTag("Player");
            }

            if (objectToFollow)
            {
                // Distance from the wanted spot (target x plus xOffset), not from the target; e.g.
                // self at x 10, target at 5, offset 4 gives |10 - 5 - 4| = 1, which does not
                // exceed the default margin 1, so x is left alone.
                float distanceX =
                    Mathf.Abs(transform.position.x - objectToFollow.transform.position.x - xOffset);

                // Starts from the current position so an axis within its margin stays put; z is
                // never changed.
                myCurrentTargetPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                if (distanceX > marginDistanceX) myCurrentTargetPosition.x = objectToFollow.transform.position.x + xOffset;


                float distanceY =
                    Mathf.Abs(transform.position.y - objectToFollow.transform.position.y - yOffset);

                if (distanceY > marginDistanceY) myCurrentTargetPosition.y = objectToFollow.transform.position.y + yOffset;



                if (distanceX > marginDistanceX || distanceY > marginDistanceY)
                {
                    float distance = Vector3.Distance(myCurrentTargetPosition, transform.position);
                    // The step is distance × deltaTime × followSpeed, so each frame covers about
                    // deltaTime × followSpeed of the gap, e.g. 1/60 × 10 ≈ a sixth; MoveTowards
                    // won't overshoot, so a product of 1 or more jumps straight to the target.
                    transform.position = Vector3.MoveTowards(transform.position,
                        myCurrentTargetPosition,
                        distance * Time.deltaTime * followSpeed);
                }
            }
        }
    }
}
