using UnityEngine;

/// <summary>
/// A pickup that gives a local player extra speed, shield time or one life on contact. After pickup
/// it regrows from zero scale over timeToReadyUp seconds and can be collected again only once fully
/// grown. Shield pickups, and optional speed pickups, deactivate themselves at Start when
/// PlayerCountManager's settings disallow them. bonusReadyT links the parts: Update raises it and
/// the scale together, and collection resets it to 0.
/// </summary>
public class SpeedBonus : MonoBehaviour
{

    public enum BonusType
    {
        Speed, Shield, Life
    }

    Vector3 initialSize;
    Vector3 smallSize;

    public GameObject collectBonusParticles;
    public GameObject bonusReadyParticles;
    public BonusType myBonusType = BonusType.Speed;

    public bool isOptionalSpeedBonus;

    public float bonusSpeedValue = 5;
    public float time = 5;
    /// <summary>
    /// Starts at 1, so the pickup is ready at once; any value below 1 means it is still regrowing.
    /// </summary>
    public float bonusReadyT = 1;
    public float timeToReadyUp = 3;

    void Start()
    {
        initialSize = transform.localScale;
        smallSize = new Vector3(0, 0, 0);

        if(myBonusType == BonusType.Shield)
        {
            if(!PlayerCountManager.instance.allowShields)
            {
                gameObject.SetActive(false);
            }
        }
        if (myBonusType == BonusType.Speed)
        {
            if (isOptionalSpeedBonus)
            {
                if (!PlayerCountManager.instance.allCrystals)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void Update()
    {
        if(bonusReadyT < 1)
        {
            // With timeToReadyUp at 3, the value climbs about a third per second, so it is ready 3
            // seconds after collection. The ready particles spawn once, on the frame the value
            // crosses 1.
            bonusReadyT += Time.deltaTime / timeToReadyUp;
            transform.localScale = Vector3.Lerp(smallSize, initialSize, bonusReadyT);
            if(bonusReadyT >= 1)
            {
                Instantiate(bonusReadyParticles, transform.position, Quaternion.identity);
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            // Touches during regrowth do nothing.
            if(bonusReadyT >= 1)
            {
                if (myBonusType == BonusType.Speed)
                {
                    // The collider must carry PlayerMovement.
                    collision.GetComponent<PlayerMovement>().AddSpeed(bonusSpeedValue, time);
                }
                if(myBonusType == BonusType.Shield)
                {
                    collision.GetComponent<PlayerMovement>().AddShieldTime(time);
                }
                if (myBonusType == BonusType.Life)
                {
                    int id = collision.GetComponent<PlayerMovement>().playerID;
                    // A Life bonus adds one life for that player's ID through DeathManager.
                    DeathManager.instance.AddPlayerLife(id, 1);
                }

                // Resetting to 0 collapses the pickup and restarts its regrowth in Update.
                bonusReadyT = 0;
                Instantiate(collectBonusParticles, transform.position, Quaternion.identity);
            }

        }
    }


}
