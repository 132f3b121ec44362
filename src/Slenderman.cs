using UnityEngine;

/// <summary>
/// Stalker that walks toward the player only while off screen and kills on contact.
/// </summary>
public class Slenderman : MonoBehaviour {

	public GameObject DeathParticlesPrefab;
	public CharacterController Controller
	{
		get{ return m_Controller;}
	}
	public float MoveSpeed = 1;
	public Vector3 AttackOffset = Vector3.zero;
	public float AttackRadius = 1.0f;

	private CharacterController m_Controller;
	private Vector3 m_Gravity = Vector3.zero;
	private GameObject m_Player;
	private bool m_IsOnScreen;
	private bool m_IsInFront;
	private float m_TimeInFront;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.TransformPoint(AttackOffset),AttackRadius);
	}

	// Use this for initialization
	void Awake () {
		m_Controller = GetComponent<CharacterController>();
		m_Player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		// Looked up each frame because the player object is replaced on every respawn.
		m_Player = GameObject.FindGameObjectWithTag("Player");

		// Rotate to direct the player
		if (m_Player != null)
		{
			Vector3 lookAt = new Vector3(m_Player.transform.position.x,transform.position.y,
			                             m_Player.transform.position.z);

			transform.LookAt(lookAt);
		}

		// Move
		Motion();
		Attack();

		if (m_IsInFront)
		{
			m_TimeInFront += Time.deltaTime;
		}

		// A figure kept in plain view for 10 s is moved to a random spot.
		if (m_TimeInFront >= 10)
		{
			Teleport();
		}
	}

	void Teleport()
	{
		// Spawn a slenderman at random position
		Vector2 spawningPos = Random.insideUnitCircle * GameManager.Instance.SlenderManSpawnRadius;

		// As in spawning, the circle's y is the map's z, at height -2.
		transform.position = new Vector3(spawningPos.x,-2,spawningPos.y);
		m_TimeInFront = 0;
	}

	void Motion()
	{
		// Mouvement
		Vector3 motion = Vector3.zero;

		// Gravité
		if (m_Controller.isGrounded || transform.position.y <= -4)
		{
			m_Gravity.y = 0;
		}
		else
		{
			m_Gravity = Vector3.MoveTowards(m_Gravity,Physics.gravity,20f * Time.deltaTime);
		}

		// Layer collision toggles are global, so every figure shares the latest wall setting.
		Physics.IgnoreLayerCollision(8,10,true); // Ignore layer with Slendermen

		if (!m_IsOnScreen && m_Player != null)
		{
			motion += transform.forward * MoveSpeed;

			if (!m_IsInFront)
			{
				// Vous pouvez nous passer au dessus :)
				// Vous pouvez nous passer en dessous aussi c'est bon :)
				Physics.IgnoreLayerCollision(8,9,true); // Ignore layer with Walls
				// A huge step offset lets it climb over obstacles while unseen and not in front.
				m_Controller.stepOffset = 20;
			}
			else
			{
				// Ne nous passez pas au dessus sinon vous mourrez ...
				Physics.IgnoreLayerCollision(8,9,false); // Do not ignore Walls
				m_Controller.stepOffset = 1;
			}
		}
		else
		{
			Physics.IgnoreLayerCollision(8,9,false);
		}
		motion += m_Gravity;

		m_Controller.Move(motion * Time.deltaTime);

		PutOnGround();
	}

	void PutOnGround()
	{
		// Cast a ray to see if the ground is there
		Ray ray = new Ray();
		ray.direction = new Vector3(0,-1,0);
		ray.origin = transform.position;
		RaycastHit rh;
		// With no ground within 100 units below, it snaps to the player's height or rises slowly.
		if (!Physics.Raycast(ray,out rh, 100))
		{
			if (m_Player != null)
			{
				transform.position = new Vector3(transform.position.x, m_Player.transform.position.y, transform.position.z);
			}
			else
			{
				transform.position += new Vector3(0, 0.15f, 0);
			}
		}
	}

	void Attack()
	{
		Collider[] colliders;
		colliders = Physics.OverlapSphere(transform.TransformPoint(AttackOffset),AttackRadius);

		for (int i = 0; i < colliders.Length; i++)
		{
			// Every overlapping collider other than its own gets KillPlayer; objects without it
			// ignore it.
			if (colliders[i] != collider)
			{
				colliders[i].SendMessage("KillPlayer",this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void OnVisible()
	{
		m_IsOnScreen = true;
	}

	public void OnInvisible()
	{
		m_IsOnScreen = false;
	}

	public void InFront(bool value)
	{
		if (m_IsInFront != value)
			Debug.Log("In Front : " + value) ;
		m_IsInFront = value;
		// Leaving the front view resets the teleport timer.
		if (!m_IsInFront)
		{
			m_TimeInFront = 0;
		}
	}

	public void KillSlenderman()
	{
		GameObject particle = Instantiate(DeathParticlesPrefab) as GameObject;
		particle.transform.position = transform.position;
		particle.transform.rotation = transform.rotation;
		// The manager is told before destruction so its list drops this figure.
		GameManager.Instance.SlendermanDied(this);
		Destroy(particle,5);
		Destroy(gameObject);
	}
}
