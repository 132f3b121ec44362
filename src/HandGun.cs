/*
 * Player's handgun: it limits shots by ammo count and a cooldown, plays effects, and hit-tests
 * along the screen-centre ray. A hit on a Slenderman makes it die, and every shot asks GameManager
 * to spawn an ammo pickup elsewhere.
 */
using UnityEngine;

[AddComponentMenu("Entities/HandGun")]
public class HandGun : MonoBehaviour {
	public int MaxAmmos = 4;
	public int CurrentAmmos = 4;
	public float FireDelay = 1f;
	public ParticleSystem GunSmoke;
	public ParticleSystem MuzzleFlash;
	public GameObject ImpactParticlePrefab;
	public AudioClip FireSound;
	public AudioClip ReloadSound;

	private Animation m_Animation;
	private AnimationState m_FireState;
	private float m_Delay;
	private AudioSource m_AudioSource;

	// Use this for initialization
	void Awake () {
		m_Animation = GetComponent<Animation>();
		m_FireState = m_Animation["fire"];
		// Plays the "fire" clip at four times its speed.
		m_FireState.speed = 4f;
		m_AudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// m_Delay counts down from FireDelay after a shot. The frame it goes below zero, the
		// reload sound plays and it snaps back to 0, which Fire treats as ready.
		if (m_Delay != 0)
			m_Delay -= Time.deltaTime;
		if (m_Delay < 0)
		{
			m_AudioSource.clip = ReloadSound;
			m_AudioSource.Play();
			m_Delay = 0;
		}
	}

	public void Fire()
	{
		// Firing needs at least one round and a finished cooldown.
		if ((CurrentAmmos == 0) || (m_Delay != 0))
			return;
		CurrentAmmos--;
		m_Delay = FireDelay;

		m_Animation.Play("fire");
		MuzzleFlash.Emit(1);
		GunSmoke.Emit(1);

		m_AudioSource.clip = FireSound;
		m_AudioSource.Play();
		CheckImpact();

		GameManager.Instance.SpawnAmmos();
	}

	private void CheckImpact()
	{
		// Casts from the viewport centre, where the crosshair sits, up to 100 units.
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100f))
		{
			// Spawn a particle
			if (ImpactParticlePrefab != null)
			{
				GameObject impactInstance = Instantiate(ImpactParticlePrefab) as GameObject;
				impactInstance.transform.position = hit.point;
				impactInstance.transform.rotation = Quaternion.LookRotation(hit.normal);
				Destroy(impactInstance,1f);
			}

			// Check if the target was a slenderman
			if (hit.collider.tag == "Slenderman")
			{
				// Sent without DontRequireReceiver, so the hit object is expected to handle
				// KillSlenderman.
				hit.collider.SendMessage("KillSlenderman");
			}
		}
	}
}
