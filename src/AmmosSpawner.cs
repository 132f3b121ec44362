/*
 * Spawn point that keeps at most one ammo pickup alive at a time. It only spawns where the camera
 * cannot plainly see it, and a taken pickup clears AmmosInstance, which opens the slot again.
 */
using UnityEngine;

public class AmmosSpawner : MonoBehaviour {

	public GameObject AmmosPrefab;
	public LayerMask ViewFilter;
	[HideInInspector]
	public GameObject AmmosInstance;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawCube(transform.position,new Vector3(0.5f,0.5f,0.5f));
	}

	void Awake()
	{
		// Lifts the spawn point half a unit at startup.
		transform.position = new Vector3(transform.position.x,transform.position.y + 0.5f,transform.position.z);
	}

	public bool SpawnAmmos()
	{
		// If we have already spawned an ammo we won't do it again
		if (AmmosInstance != null)
			return false;

		// Check if the spawner is on screen
		Plane[] cameraPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		// Refuses when the collider's bounds are inside the camera frustum and nothing on
		// ViewFilter blocks the line to the spawner. An off-screen or hidden spawner passes.
		if (GeometryUtility.TestPlanesAABB(cameraPlanes,collider.bounds)
		    && !Physics.Linecast(Camera.main.transform.position,transform.position,ViewFilter))
			return false;

		AmmosInstance = Instantiate(AmmosPrefab) as GameObject;
		AmmosInstance.GetComponent<Ammos>().ParentSpawner = this;
		AmmosInstance.transform.position = transform.position;

		return true;
	}
}
