/*
 * On disable, damages each non-null listed item by damageAmount at its own position with a zero
 * vector.
 */
using UnityEngine;

public class DamageItemsOnDisable : MonoBehaviour
{
	public Item[] items;
	public float damageAmount;

	public void OnDisable()
	{
		if (items != null)
		{
			foreach (Item item in items)
			{
				if (item != null)
				{
					item.ApplyDamage(damageAmount, item.transform.position, Vector3.zero);
				}
			}
		}
	}
}
