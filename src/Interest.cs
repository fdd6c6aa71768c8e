using UnityEngine;

/// <summary>
/// Something to inspect (tag "Interest"), used or walked into (onEntry). It shows interestText,
/// or wins the round (victory), or sells itemToPurchase for points (purchasable).
/// </summary>
public class Interest : Photon.MonoBehaviour
{
	public string interestText = string.Empty;
	public bool victory = false;
	public bool viewOnce = false;
	public bool viewed = false;
	public bool onEntry = false;
	public bool purchasable = false;
	public int itemToPurchase = 0;
	public int itemToPurchaseCount = 1;
	public int itemToPurchaseCost = 0;
	public GameObject[] activateOnUse;
	public GameObject[] destroyOnUse;
	public string objectiveOnEntry = string.Empty;
	public int difficulty = 99;
	int baseCost;

	void Awake()
	{
		baseCost = itemToPurchaseCost;
	}

	// Each purchase raises the price by the starting price.
	public void AddToCost()
	{
		itemToPurchaseCost += baseCost;
	}

	[PunRPC]
	public void ActivateThenDie()
	{
		for (int i = 0; i < activateOnUse.Length; i++)
		{
			if (activateOnUse[i] != null)
			{
				activateOnUse[i].SetActive(true);
			}
		}
		Destroy(gameObject);
	}
}
