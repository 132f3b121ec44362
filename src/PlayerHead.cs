/*
 * Death camera. Spawned at the player's eyes, it marks the player dead, gets knocked by a force
 * and carries the camera. After 5 s it shows the respawn prompt, and Fire1 asks GameManager to
 * respawn, after which it removes itself.
 */
using UnityEngine;

public class PlayerHead : MonoBehaviour {

	public Transform Eyes;
	public AudioClip DeathSound;

	private Slenderman m_Killer;
	private float m_LookTime;
	private float m_WaitForRespawn;
	
	// Use this for initialization
	void Awake () {
		// Done in Awake so the timer freezes starting from the spawn frame.
		GameManager.Instance.DeadPlayer = true;
	}

	void Start()
	{
		// Pushes the head with a fixed force along all three axes so it rolls away.
		collider.rigidbody.AddForce(50,50,50);
		Camera.main.GetComponentInChildren<Light>().enabled = true;
		AudioSource.PlayClipAtPoint(DeathSound,transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		// Camera movement
		m_WaitForRespawn += Time.deltaTime;
		Screen.lockCursor = true;
		Camera.main.transform.position = Eyes.position;
		Camera.main.transform.rotation = Eyes.rotation;

		// Waiting for respawn
		if (m_WaitForRespawn >= 5)
		{
			// The prompt only appears after 5 s, and Fire1 is only read from then on.
			GameManager.Instance.RespawnText.enabled = true;
			if (Input.GetButtonDown("Fire1"))
			{
				Respawn();
				GameManager.Instance.RespawnText.enabled = false;
			}
		}
	}

	void Respawn()
	{
		GameManager.Instance.RespawnPlayer();
		// Undoes the light enabled in Start before the new player takes over the camera.
		Camera.main.GetComponentInChildren<Light>().enabled = false;
		Destroy(gameObject);
	}

	public void SetKiller(Slenderman killer)
	{
		m_Killer = killer;
	}
}
