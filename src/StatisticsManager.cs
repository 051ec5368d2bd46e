/*
 * Records the match's catches. The first instance becomes the static Instance and later copies
 * destroy themselves. AddListItem appends each catch as a two-element killer, killed array.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticsManager : MonoBehaviour
{
    public static StatisticsManager Instance;

    // Each catch of the match as { killer, killed } player IDs.
    public List<int[]> catches = new List<int[]>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AddListItem(int killer, int killed)
    {
        catches.Add(new int[] { killer, killed });
    }
}
