/*
 * Pickup: when a Player-tagged collider enters its trigger, it gives the player ammo, frees its
 * spawner's slot, plays a sound and destroys itself.
 */
using UnityEngine;

public class Ammos : MonoBehaviour {
	[HideInInspector]
	public AmmosSpawner ParentSpawner;

	public AudioClip PickSound;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == ("Player"))
		{
			other.SendMessage("GiveAmmos", SendMessageOptions.DontRequireReceiver);
			ParentSpawner.AmmosInstance = null;
			AudioSource.PlayClipAtPoint(PickSound,other.transform.position);
			Destroy(gameObject);
		}
	}
}
