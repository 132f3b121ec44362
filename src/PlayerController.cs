/*
 * First-person player controller. Each frame it moves and turns the body from input, with the
 * camera following the Eyes transform. It also fires the handgun and tests every Slenderman for
 * visibility. Looking at one builds up a stare timer that narrows and flickers the flashlight and
 * plays a fear sound, and once the timer reaches SlenderTime the player dies. On death it leaves a
 * PlayerHead prefab behind to carry the camera and destroys itself. Slendermen get OnVisible,
 * OnInvisible and InFront messages from here, and pickups and attackers call GiveAmmos and
 * KillPlayer.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("Entities/CharacterController")]
public class PlayerController : MonoBehaviour {
	public Transform Eyes;
	public Transform Hands;
	public LayerMask ViewFilter;
	public float MoveSpeed = 10.0f;
	public float RotateSpeed = 180.0f;
	public float SlenderTime = 3.0f;
	public float FootStepTime = 0.2f;
	public GameObject HeadPrefab;
	public AudioClip PlayerDeathSound;
	public AudioClip FearSound;
	public AudioClip[] FootSteps;
	public AudioClip FlashLightSound;

	private CharacterController m_Controller;
	private Vector3 m_Gravity = Vector3.zero;
	private float m_YRotation;
	private HandGun m_HandGun;
	private GameObject[] m_SlenderMen;
	private GameObject m_CurrentSlenderMan;
	private Light m_FlashLight;
	private float m_FlashTime;
	private float m_SlenderInSight;
	private float m_LastFootStep;
	private AudioSource m_FearSource;
	private float m_SoundFadeTime;

	// Use this for initialization
	void Awake () {
		m_Controller = GetComponent<CharacterController>();
		m_HandGun = GetComponentInChildren<HandGun>();
		m_FlashLight = GetComponentInChildren<Light>();
		m_FearSource = GetComponent<AudioSource>();
		// Snaps the main camera to the eyes at creation, because the player is instantiated fresh
		// on every respawn.
		Camera.main.transform.position = Eyes.position;
		Camera.main.transform.rotation = Eyes.rotation;
	}

	void Start()
	{
		AudioSource.PlayClipAtPoint(FlashLightSound,Camera.main.transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		Screen.lockCursor = true;

		// The order matters: the camera is moved in Motion before the frustum and line-of-sight
		// tests, so visibility uses this frame's view.
		Motion();
		Fire();
		LookForSlenderman();
		CheckSlenderTime();
	}

	void Motion()
	{
		// Mouvement
		Vector3 motion = Vector3.zero;
		// Both input axes are added at full MoveSpeed, so a diagonal moves faster than a straight
		// line.
		motion += transform.forward * Input.GetAxis("Vertical") * MoveSpeed;
		motion += transform.right * Input.GetAxis("Horizontal") * MoveSpeed;

		// Gravité
		if (m_Controller.isGrounded)
		{
			// Grounded resets vertical gravity so that it does not accumulate while standing.
			m_Gravity.y = 0;
		}
		else
		{
			// While airborne, the fall velocity grows toward Physics.gravity by 20 units per
			// second each second instead of jumping to full speed at once.
			m_Gravity = Vector3.MoveTowards(m_Gravity,Physics.gravity,20f * Time.deltaTime);
		}
		motion += m_Gravity;

		// Rotation de l'horizontal
		m_YRotation += -(Input.GetAxis("Mouse Y") * RotateSpeed * Time.deltaTime);
		// Normalisation de la valeur
		m_YRotation = Mathf.Clamp(m_YRotation, -90, 90);

		// On applique les rotations
		transform.Rotate(0f, Input.GetAxis("Mouse X") * RotateSpeed * Time.deltaTime, 0f);
		// Pitch goes on the Eyes only, clamped to ±90°, while yaw turns the whole body, so forward
		// movement stays horizontal.
		Eyes.transform.localEulerAngles = new Vector3(m_YRotation, 0, 0);

		// On deplace la camera
		m_Controller.Move(motion * Time.deltaTime);

		// Animation
		PlayFootSteps(motion);

		// On met a jour la camera
		EyesUpdate();
	}

	/// <summary>
	/// Uses the horizontal part of the frame's motion, so falling alone plays no steps.
	/// </summary>
	void PlayFootSteps(Vector3 motion)
	{
		// Steps play while the player moves along the ground in any direction.
		if (motion.x != 0 || motion.z != 0)
		{
			m_LastFootStep -= Time.deltaTime;
			if (m_LastFootStep <= 0)
			{
				// Plays a random clip from FootSteps every FootStepTime seconds of movement.
				m_LastFootStep = FootStepTime;
				int rand = Random.Range(0,FootSteps.Length);
				AudioSource.PlayClipAtPoint(FootSteps[rand],transform.position);
			}
		}
		else
		{
			// Standing still rearms the timer, so the first step after starting to move comes
			// after a full FootStepTime.
			m_LastFootStep = FootStepTime;
		}
	}

	void EyesUpdate()
	{
		Camera.main.transform.position = Eyes.position;
		Camera.main.transform.rotation = Eyes.rotation;
	}

	void Fire()
	{
		if (Input.GetButtonDown("Fire1"))
			m_HandGun.Fire();
	}

	/// <summary>
	/// A figure counts as seen when its bounds are in the camera frustum and at least one of five
	/// lines from the camera reaches it unblocked. The lines go to its centre, its top and bottom
	/// (half the controller height), and its left and right (the controller radius along world x).
	/// </summary>
	void LookForSlenderman()
	{
		// Check if one of the slendermen are in front
		m_SlenderMen = GameObject.FindGameObjectsWithTag("Slenderman");
		Plane[] cameraPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		bool didSeeSlenderman = false;
		for (int i = 0; i < m_SlenderMen.Length; i++)
		{
			Slenderman currentSlender = m_SlenderMen[i].GetComponent<Slenderman>();

			if (GeometryUtility.TestPlanesAABB(cameraPlanes,m_SlenderMen[i].collider.bounds)
			    && (!Physics.Linecast(Camera.main.transform.position,m_SlenderMen[i].transform.position,ViewFilter)
			        || !Physics.Linecast(Camera.main.transform.position,
			                             new Vector3(m_SlenderMen[i].transform.position.x,
			            					   m_SlenderMen[i].transform.position.y - currentSlender.Controller.height / 2,
			                           	       m_SlenderMen[i].transform.position.z),
			            		 		 ViewFilter)
			        || !Physics.Linecast(Camera.main.transform.position,
			            				 new Vector3(m_SlenderMen[i].transform.position.x,
			                           		       m_SlenderMen[i].transform.position.y + currentSlender.Controller.height / 2,
			                           	           m_SlenderMen[i].transform.position.z),
			            		 		 ViewFilter)
			     		|| !Physics.Linecast(Camera.main.transform.position,
			            				     new Vector3(m_SlenderMen[i].transform.position.x - currentSlender.Controller.radius,
			                           		       	   m_SlenderMen[i].transform.position.y,
			                           	           	   m_SlenderMen[i].transform.position.z),
			            		 		 	 ViewFilter)
			        || !Physics.Linecast(Camera.main.transform.position,
			            				new Vector3(m_SlenderMen[i].transform.position.x + currentSlender.Controller.radius,
			                           	      	 	m_SlenderMen[i].transform.position.y,
			                           	         	m_SlenderMen[i].transform.position.z),
			            		 		ViewFilter)))
			{
				// A visible Slenderman is told OnVisible, which in Slenderman stops its forward
				// movement. Each visible one adds to the stare this frame, so two visible figures
				// build it twice as fast.
				m_SlenderMen[i].SendMessage("OnVisible", SendMessageOptions.DontRequireReceiver);
				m_CurrentSlenderMan = m_SlenderMen[i];
				SeeSlenderman();
				didSeeSlenderman = true;
			}
			else
			{
				m_SlenderMen[i].SendMessage("OnInvisible", SendMessageOptions.DontRequireReceiver);
				
				// Clears the stare once a frame, at the last figure, when none was seen.
				if (!didSeeSlenderman && i == m_SlenderMen.Length - 1)
					LostSlenderman();
			}
			// Same test, but only the Default layer blocks the four side lines.
			if (GeometryUtility.TestPlanesAABB(cameraPlanes,m_SlenderMen[i].collider.bounds)
			    && (!Physics.Linecast(Camera.main.transform.position,m_SlenderMen[i].transform.position,ViewFilter)
			    || !Physics.Linecast(Camera.main.transform.position,
			             new Vector3(m_SlenderMen[i].transform.position.x,
			                   m_SlenderMen[i].transform.position.y - currentSlender.Controller.height / 2,
			                   m_SlenderMen[i].transform.position.z),
			              1 << LayerMask.NameToLayer("Default"))
			    || !Physics.Linecast(Camera.main.transform.position,
			             new Vector3(m_SlenderMen[i].transform.position.x,
			                    m_SlenderMen[i].transform.position.y + currentSlender.Controller.height / 2,
			                    m_SlenderMen[i].transform.position.z),
			             1 << LayerMask.NameToLayer("Default"))
			    || !Physics.Linecast(Camera.main.transform.position,
			             new Vector3(m_SlenderMen[i].transform.position.x - currentSlender.Controller.radius,
			                    m_SlenderMen[i].transform.position.y,
			                    m_SlenderMen[i].transform.position.z),
			              1 << LayerMask.NameToLayer("Default"))
			    || !Physics.Linecast(Camera.main.transform.position,
			             new Vector3(m_SlenderMen[i].transform.position.x + currentSlender.Controller.radius,
			                    m_SlenderMen[i].transform.position.y,
			                    m_SlenderMen[i].transform.position.z),
			             1 << LayerMask.NameToLayer("Default"))))
			{
				// InFront uses the same five lines but only the Default layer blocks the four edge
				// lines. Slenderman uses this to choose whether walls are ignored and to count
				// time before teleporting.
				m_SlenderMen[i].SendMessage("InFront",true, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				m_SlenderMen[i].SendMessage("InFront",false, SendMessageOptions.DontRequireReceiver);
			}
		}
		// With no Slendermen the loop never runs, so the stare has to be cleared here.
		if (m_SlenderMen.Length == 0)
		{
			LostSlenderman();
		}
	}

	/// <summary>
	/// Fills the fear volume back to full while a figure is seen.
	/// </summary>
	void SeeSlenderman()
	{
		m_SlenderInSight += Time.deltaTime;
		m_SoundFadeTime = SlenderTime;
	}

	/// <summary>
	/// Decays the stare and the fear fade at real-time rate, clamped at 0. It also turns the
	/// flashlight back on and resets its flicker timer.
	/// </summary>
	public void LostSlenderman()
	{
		m_SoundFadeTime -= Time.deltaTime;
		if (m_SoundFadeTime < 0)
			m_SoundFadeTime = 0;
		m_SlenderInSight -= Time.deltaTime;
		if (m_SlenderInSight < 0)
			m_SlenderInSight = 0;
		m_CurrentSlenderMan = null;
		m_FlashLight.enabled = true;
		m_FlashTime = 0;
	}

	/// <summary>
	/// Flicker: the light goes off each time m_FlashTime reaches (SlenderTime - stare) / 4, then
	/// comes back after 0.1 s. With SlenderTime 3 and a 1 s stare, it drops out every 0.5 s, and
	/// the cone shrinks to 70 × 2 / 3 ≈ 46.7°.
	/// </summary>
	void CheckSlenderTime()
	{
		if (m_SlenderInSight > 0)
		{
			m_FlashTime += Time.deltaTime;
			if (m_FlashTime >= (SlenderTime - m_SlenderInSight) / 4)
			{
				m_FlashLight.enabled = false;
				m_FlashTime = 0;
			}
			else if (m_FlashTime >= 0.1f)
			{
				m_FlashLight.enabled = true;
			}
			if (!m_FearSource.isPlaying)
			{
				m_FearSource.Play();
			}
		}
		// Volume stays at 1 while a figure is seen and falls linearly to 0 over SlenderTime
		// seconds after sight is lost, which then stops the clip.
		m_FearSource.volume = m_SoundFadeTime / SlenderTime;
		m_FlashLight.spotAngle = 70 *(SlenderTime - m_SlenderInSight) / SlenderTime;
		if (m_SoundFadeTime == 0)
		{
			m_FearSource.Stop();
		}
		// Death comes once the stare reaches SlenderTime; the current figure must be set here.
		if (m_SlenderInSight >= SlenderTime)
		{
			KillPlayer(m_CurrentSlenderMan.GetComponent<Slenderman>());
		}
	}

	/// <summary>
	/// Also reached by SendMessage from Slenderman.Attack. The head spawns at the eyes' pose, so
	/// the camera hand-off to PlayerHead has no jump before this object is destroyed.
	/// </summary>
	public void KillPlayer(Slenderman killer)
	{
		AudioSource.PlayClipAtPoint(PlayerDeathSound,killer.transform.position);
		GameObject headInstance = Instantiate(HeadPrefab) as GameObject;
		headInstance.transform.position = Eyes.position;
		headInstance.transform.rotation = Eyes.rotation;
		headInstance.GetComponent<PlayerHead>().SetKiller(killer);
		Destroy(gameObject);
	}

	public void GiveAmmos()
	{
		// Receives the GiveAmmos message sent by an Ammos pickup.
		m_HandGun.CurrentAmmos++;
	}
}
