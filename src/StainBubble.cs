using UnityEngine;

/// <summary>
/// Launches a blob in a randomly skewed direction with random spin and pulls it back against that
/// direction each frame. When it enters an Arena-tagged trigger, it leaves a stain of its own color
/// parented to the arena and destroys itself.
/// </summary>
public class StainBubble : MonoBehaviour
{
    public GameObject stainPrefab;
    public Vector3 upDirection;

    Rigidbody2D myBody;

    void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        // Normalizing first makes the jitter of up to 0.8 per axis relative to unit length; (0,1)
        // might become (0.5,1.3) and then be renormalized.
        upDirection.Normalize();
        upDirection.x += Random.Range(-0.8f, 0.8f);
        upDirection.y += Random.Range(-0.8f, 0.8f);
        upDirection.Normalize();

        myBody.AddForce(upDirection * Random.Range(2f, 3f), ForceMode2D.Impulse);
        myBody.AddTorque(Random.Range(-15, 15), ForceMode2D.Impulse);
    }

    void Update()
    {
        // The pull is 600 times the frame time, opposite to the launch direction.
        myBody.AddForce(-upDirection.normalized * Time.deltaTime * 600);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Arena"))
        {

            if(stainPrefab)
            {
                GameObject myStain = Instantiate(stainPrefab, transform.position, Quaternion.identity);
                myStain.GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
                // Parenting makes the stain follow the arena's transform.
                myStain.transform.parent = other.transform;
            }

            Destroy(gameObject);
        }
    }
}
