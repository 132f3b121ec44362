// The start: plays the editor's part, building the scene and its prefabs in code and running frames on typed input.
using System.Globalization;
using UnityEngine;

public static class Scene {
	/// <summary>
	/// Seconds per frame: Play turns a command's seconds into frames with it, 1.5 s being 75
	/// frames, and each frame advances Time.time by this much.
	/// </summary>
	const float FrameTime = 0.02f;
	// Ground (Default) and walls (layer 9).
	static readonly LayerMask m_ViewFilter = 1 << 0 | 1 << 9;

	/// <summary>
	/// Reads until standard input ends; Debug.Log lines written during the frames come out before
	/// the status line that Play returns.
	/// </summary>
	public static void Main()
	{
		Build();
		string line;
		while ((line = System.Console.ReadLine()) != null)
			System.Console.WriteLine(Play(line));
	}

	/// <summary>
	/// The parent is set before the local position, so the position is taken relative to the
	/// parent; with a null parent, local and world position are the same.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position)
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null)
			gameObject.transform.parent = parent;
		gameObject.transform.localPosition = position;
		return gameObject;
	}

	static BoxCollider Box(string name, Vector3 position, Vector3 size, int layer)
	{
		BoxCollider box = Make(name, null, position).AddComponent<BoxCollider>();
		box.size = size;
		box.gameObject.layer = layer;
		return box;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// Returns a prefab, so nothing is built now; each Instantiate runs the lambda for a fresh root
	/// object with a ParticleSystem.
	/// </summary>
	static GameObject Particles(string name)
	{
		return new GameObject(name, () => Make(name, null, Vector3.zero).AddComponent<ParticleSystem>().gameObject);
	}

	public static void Build()
	{
		// Clearing first resets the objects, the clock and the random seed, so Build can start a
		// fresh scene again.
		Engine.Clear();
		GameObject camera = Make("Main Camera", null, Vector3.zero);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Make("Light", camera.transform, Vector3.zero).AddComponent<Light>().enabled = false;

		// The ground's top is -3.5 + 0.5 = -3; each wall spans y -3 to 1, so it stands on the
		// ground, across z -15 at x 0 and at x 40.
		Box("Ground", new Vector3(0, -3.5f, 0), new Vector3(300, 1, 300), 0);
		Box("Wall", new Vector3(0, -1, -15), new Vector3(8, 4, 1), 9);
		Box("Wall", new Vector3(40, -1, -15), new Vector3(8, 4, 1), 9);

		GameObject impactParticle = Particles("ImpactParticle");
		GameObject deathParticles = Particles("DeathParticles");
		// Prefab lambdas run only when instantiated, and each run builds a whole new object tree.
		GameObject head = new GameObject("Head", () => {
			BoxCollider box = Make("Head", null, Vector3.zero).AddComponent<BoxCollider>();
			box.size = new Vector3(0.3f, 0.3f, 0.3f);
			box.gameObject.AddComponent<Rigidbody>();
			PlayerHead playerHead = box.gameObject.AddComponent<PlayerHead>();
			playerHead.Eyes = Make("Eyes", box.transform, Vector3.zero).transform;
			playerHead.DeathSound = Clip("head death");
			return box.gameObject;
		});
		GameObject player = new GameObject("Player", () => {
			GameObject body = Make("Player", null, Vector3.zero);
			body.tag = "Player";
			body.AddComponent<CharacterController>();
			AudioClip fear = Clip("fear");
			body.AddComponent<AudioSource>().clip = fear;
			Transform eyes = Make("Eyes", body.transform, new Vector3(0, 0.8f, 0)).transform;
			Transform hands = Make("Hands", eyes, new Vector3(0.3f, -0.3f, 0.5f)).transform;
			GameObject gun = Make("HandGun", hands, Vector3.zero);
			// Registering "fire" makes the Animation indexer return a state for that name instead
			// of null.
			gun.AddComponent<Animation>().AddClip(new AnimationClip(), "fire");
			gun.AddComponent<AudioSource>();
			HandGun handGun = gun.AddComponent<HandGun>();
			handGun.MuzzleFlash = Make("MuzzleFlash", gun.transform, Vector3.zero).AddComponent<ParticleSystem>();
			handGun.GunSmoke = Make("GunSmoke", gun.transform, Vector3.zero).AddComponent<ParticleSystem>();
			handGun.ImpactParticlePrefab = impactParticle;
			handGun.FireSound = Clip("fire");
			handGun.ReloadSound = Clip("reload");
			Make("FlashLight", eyes, Vector3.zero).AddComponent<Light>().spotAngle = 70;
			PlayerController controller = body.AddComponent<PlayerController>();
			controller.Eyes = eyes;
			controller.Hands = hands;
			controller.ViewFilter = m_ViewFilter;
			controller.HeadPrefab = head;
			controller.PlayerDeathSound = Clip("player death");
			controller.FearSound = fear;
			controller.FootSteps = new AudioClip[] { Clip("step 1"), Clip("step 2") };
			controller.FlashLightSound = Clip("flashlight");
			return body;
		});
		GameObject slenderman = new GameObject("Slenderman", () => {
			GameObject figure = Make("Slenderman", null, Vector3.zero);
			figure.tag = "Slenderman";
			// Layer 8 is not in m_ViewFilter, which holds layers 0 and 9 (mask 513).
			figure.layer = 8;
			figure.AddComponent<CharacterController>();
			figure.AddComponent<Slenderman>().DeathParticlesPrefab = deathParticles;
			return figure;
		});
		GameObject ammos = new GameObject("Ammos", () => {
			BoxCollider box = Make("Ammos", null, Vector3.zero).AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.gameObject.tag = "Ammos";
			box.gameObject.AddComponent<Ammos>().PickSound = Clip("pick");
			return box.gameObject;
		});

		foreach (float x in new float[] { 0, 40 })
		{
			GameObject start = Make("PlayerStart", null, new Vector3(x, -2, -30));
			start.tag = "PlayerStart";
			start.AddComponent<PlayerStart>().PlayerPrefab = player;
		}
		// Each spawner is a unit trigger box half sunk in the ground, from y -3.5 to -2.5; as a
		// trigger it is skipped by blocking and ray checks, but the engine still checks it for
		// overlaps each frame.
		foreach (Vector3 position in new Vector3[] { new Vector3(0, -3, -40), new Vector3(40, -3, -40), new Vector3(20, -3, 0) })
		{
			BoxCollider box = Box("AmmosSpawner", position, Vector3.one, 0);
			box.isTrigger = true;
			box.gameObject.tag = "AmmosSpawner";
			AmmosSpawner spawner = box.gameObject.AddComponent<AmmosSpawner>();
			spawner.AmmosPrefab = ammos;
			spawner.ViewFilter = m_ViewFilter;
		}

		GameManager manager = Make("GameManager", null, Vector3.zero).AddComponent<GameManager>();
		manager.TimerText = Make("TimerText", null, Vector3.zero).AddComponent<GUIText>();
		manager.AmmosText = Make("AmmosText", null, Vector3.zero).AddComponent<GUIText>();
		manager.RespawnText = Make("RespawnText", null, Vector3.zero).AddComponent<GUIText>();
		// These two texts start disabled, so Status leaves them out until something enables them.
		manager.RespawnText.text = "Fire to respawn";
		manager.RespawnText.enabled = false;
		manager.IntroText = Make("IntroText", null, Vector3.zero).AddComponent<GUIText>();
		manager.IntroText.enabled = false;
		manager.CrossHair = Make("CrossHair", null, Vector3.zero).AddComponent<GUITexture>();
		manager.SlendermanPrefab = slenderman;
		// Awake runs only now, once every field above is set and every scene object exists; Start
		// waits for the first stepped frame.
		Engine.Wake();
	}

	// "SECONDS [Axis=value]... [Button]..." runs frames with the axes held and each button down on the first frame;
	// "gizmos" draws the editor's markers.
	public static string Play(string line)
	{
		// Runs of spaces make no empty words; a blank line reports the status without stepping.
		string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return Status();
		if (words[0] == "gizmos")
		{
			Engine.DrawGizmos();
			return Status();
		}
		// Input is reset for each command, so an axis held before is released unless it is given
		// again.
		Input.Axes.Clear();
		Input.ButtonsDown.Clear();
		for (int i = 1; i < words.Length; i++)
		{
			// A word with exactly one '=' is an axis, with underscores standing for spaces, so
			// Mouse_X=0.5 sets "Mouse X" to 0.5; any other word is a button. A value that is not a
			// number makes float.Parse throw FormatException, which nothing here catches.
			string[] axis = words[i].Split('=');
			if (axis.Length == 2)
				Input.Axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1], CultureInfo.InvariantCulture);
			else
				Input.ButtonsDown.Add(words[i]);
		}
		// Rounds rather than truncates, since a float quotient can land just under a whole number;
		// halves round to even, so "0.01" gives 0.5 and then 0 frames, and a negative count runs
		// no frames.
		int frames = (int)System.Math.Round(float.Parse(words[0], CultureInfo.InvariantCulture) / FrameTime);
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(FrameTime);
			// This makes GetButtonDown true only on a command's first frame, while the axes stay
			// held throughout.
			Input.ButtonsDown.Clear();
		}
		return Status();
	}

	/// <summary>
	/// Builds one line: the time as t=1.50, each enabled text as name="text", crosshair when shown,
	/// the player's position and facing or dead, and then every figure and ammo pickup position.
	/// </summary>
	static string Status()
	{
		GameManager manager = GameManager.Instance;
		string status = "t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture);
		foreach (GUIText text in new GUIText[] { manager.IntroText, manager.TimerText, manager.AmmosText, manager.RespawnText })
			if (text.enabled)
				status += " " + text.gameObject.name + "=\"" + text.text + "\"";
		if (manager.CrossHair.enabled)
			status += " crosshair";
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
			status += " player " + player.transform.position + " facing " + player.transform.forward;
		else if (manager.DeadPlayer)
			status += " dead";
		foreach (GameObject figure in GameObject.FindGameObjectsWithTag("Slenderman"))
			status += " figure " + figure.transform.position;
		foreach (GameObject pickup in GameObject.FindGameObjectsWithTag("Ammos"))
			status += " ammos " + pickup.transform.position;
		return status;
	}
}
