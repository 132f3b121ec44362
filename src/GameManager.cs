/*
 * Runs the game loop as a scene-wide singleton. An intro sequence plays first, then it respawns
 * the player at a random PlayerStart. After that, each frame it updates the timer and ammo HUD and
 * spawns Slendermen on a cooldown up to a cap that grows with every kill. HandGun asks it for ammo
 * after each shot, PlayerHead sets DeadPlayer and later triggers respawn, and RespawnPlayer clears
 * the scene before placing a new player.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	private GameObject[] m_AmmosSpawners;
	private GameObject[] m_PlayerStarts;
	public GUIText TimerText;
	public GUIText AmmosText;
	public GUIText RespawnText;
	public GUIText IntroText;
	public GUITexture CrossHair;

	public GameObject SlendermanPrefab;
	public float SlenderManSpawnRadius = 100;
	public int MaxSlendermen = 1;

	private float m_ElapsedTime;
	private int m_Minutes;
	private int m_Seconds;
	private HandGun m_Handgun;
	private float m_TimeSinceLastSlender;
	private List<Slenderman> m_Slendermen = new List<Slenderman>();
	[HideInInspector]
	public bool DeadPlayer = false;
	private bool m_GameStarted;
	private float m_IntroTime;

	void OnDrawGizmos()
	{
	}

	// Use this for initialization
	void Awake () {
		m_AmmosSpawners = GameObject.FindGameObjectsWithTag("AmmosSpawner");
		m_PlayerStarts = GameObject.FindGameObjectsWithTag("PlayerStart");
		TimerText.enabled = false;
		AmmosText.enabled = false;
		CrossHair.enabled = false;

		// Set in Awake so that other scripts reaching GameManager.Instance from their own Start or
		// Update find it ready.
		Instance = this;
	}

	private void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Until the intro finishes, no timer, HUD or Slenderman spawning runs.
		if (!m_GameStarted)
		{
			IntroLoop();
			return;
		}
		// Time
		if (!DeadPlayer)
			m_ElapsedTime += Time.deltaTime;
		// The timer stops while DeadPlayer is set, but the display still refreshes. For example,
		// 125.7 s gives 5 seconds and 2 minutes, shown as "02:05".
		m_Seconds = (int)(m_ElapsedTime % 60);
		m_Minutes = (int)(m_ElapsedTime / 60);
		TimerText.text = m_Minutes.ToString("D2") + ":" + m_Seconds.ToString("D2");
		if (m_Handgun != null)
		AmmosText.text = m_Handgun.CurrentAmmos + "/" + m_Handgun.MaxAmmos;

		// Slendermen
		SpawnSlenderman();
	}

	void CleanScene()
	{
		// The cap drops back to one so that each new life starts with a single Slenderman.
		MaxSlendermen = 1;
		// Slendermen
		GameObject[] slendermen = GameObject.FindGameObjectsWithTag("Slenderman");
		foreach (GameObject slendy in slendermen)
		{
			Destroy(slendy);
		}
		m_Slendermen.Clear();

		// Ammos
		GameObject[] ammosInstances = GameObject.FindGameObjectsWithTag("Ammos");
		foreach (GameObject ammos in ammosInstances)
		{
			Destroy(ammos);
		}

		// Time
		m_ElapsedTime = 0;
	}

	void IntroLoop()
	{
		m_IntroTime += Time.deltaTime;
		// Timeline: the first title shows from 3 to 10 s, the second from 11 to 16 s and the third
		// from 17 to 22 s. The gaps between them hide the text, and the game starts at 25 s.
		if (m_IntroTime >= 3 && m_IntroTime < 10)
		{
			IntroText.text = "Jordan Vale presents";
			IntroText.enabled = true;
		}
		else if (m_IntroTime >= 11 && m_IntroTime < 16)
		{
			IntroText.text = "A game made for a Northbridge Academy Exam";
			IntroText.enabled = true;
		}
		else if (m_IntroTime >= 17 && m_IntroTime < 22)
		{
			// The larger font set here persists on IntroText after this window.
			IntroText.fontSize = 50;
			IntroText.text = "SLENDER (revisited !)";
			IntroText.enabled = true;
		}
		else if (m_IntroTime >= 25)
		{
			// Runs only once, because m_GameStarted makes Update skip IntroLoop from then on.
			RespawnPlayer();
			m_GameStarted = true;
			TimerText.enabled = true;
			AmmosText.enabled = true;
			CrossHair.enabled = true;
		}
		else
		{
			IntroText.enabled = false;
		}
	}

	public void SpawnAmmos()
	{
		int rand = Random.Range(0, m_AmmosSpawners.Length);
		int i = 0;
		// The spawner is retried at random picks, so the same one may repeat. SpawnAmmos is called
		// at most 11 times: the first call plus ten retries while i counts 0 to 9.
		while (!m_AmmosSpawners[rand].GetComponent<AmmosSpawner>().SpawnAmmos() && (i++ < 10))
		{
			rand = Random.Range(0,m_AmmosSpawners.Length);
		}
	}
	
	public void RespawnPlayer()
	{
		// Clean scene
		CleanScene();

		// Respawn player
		int randomPlayerStart = Random.Range(0,m_PlayerStarts.Length);
		// The order matters: CleanScene runs first, and the handgun is looked up only after the
		// new player prefab exists.
		m_PlayerStarts[randomPlayerStart].GetComponent<PlayerStart>().Respawn ();
		m_Handgun = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<HandGun>();
		DeadPlayer = false;
	}

	public void SpawnSlenderman()
	{
		// The cooldown counts down and clamps at 0. A spawn happens only on a frame where it is
		// exactly 0 and fewer Slendermen exist than MaxSlendermen.
		m_TimeSinceLastSlender -= Time.deltaTime;
		if (m_TimeSinceLastSlender < 0)
			m_TimeSinceLastSlender = 0;
		if (m_TimeSinceLastSlender != 0)
			return;
		if (MaxSlendermen <= m_Slendermen.Count)
			return;
		// Spawn a slenderman at random position
		Vector2 spawningPos = Random.insideUnitCircle * SlenderManSpawnRadius;

		// The figure is placed at a random point inside a circle of SlenderManSpawnRadius around
		// the world origin, and then the cooldown restarts at 10 s.
		GameObject slenderman = Instantiate(SlendermanPrefab) as GameObject;
		// The circle's y is the map's z; the figure lands at height -2.
		slenderman.transform.position = new Vector3(spawningPos.x,-2,spawningPos.y);
		m_Slendermen.Add(slenderman.GetComponent<Slenderman>());
		m_TimeSinceLastSlender = 10f;
	}

	public void SlendermanDied(Slenderman slenderman)
	{
		m_Slendermen.Remove(slenderman);
		// Each kill raises the cap by one. After the first kill, two can coexist once the 10 s
		// cooldown elapses.
		MaxSlendermen++;
		m_TimeSinceLastSlender = 10f;
	}
}
