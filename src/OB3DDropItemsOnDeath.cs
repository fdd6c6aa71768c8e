using UnityEngine;

/// <summary>
/// Holds settings only and has no behaviour of its own.
/// </summary>
public class OB3DDropItemsOnDeath : MonoBehaviour
{
    public int[] itemsToDrop;//dropper to create items on death

    public GameObject[] activateOnDeath;
}
