/*
 * Respawn location: GameManager picks one at random and calls Respawn, which instantiates the
 * player prefab at this transform's position and rotation.
 */
using UnityEngine;

public class PlayerStart : MonoBehaviour {

	public GameObject PlayerPrefab;

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawCube(transform.position,new Vector3(1f,2f,1f));
	}

	public void Respawn()
	{
		GameObject player = Instantiate (PlayerPrefab) as GameObject;
		player.transform.position = transform.position;
		player.transform.rotation = transform.rotation;
	}
}
