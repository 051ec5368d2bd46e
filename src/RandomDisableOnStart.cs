using UnityEngine;

public class RandomDisableOnStart : MonoBehaviour
{
    public float chanceToStay = 50f;
    // Use this for initialization
    void Start()
    {
        // Gives 0 to 99. With 50, values 51 to 99 disable, so 49% are disabled.
        if (Random.Range(0, 100) > chanceToStay)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
