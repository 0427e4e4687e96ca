// The start: plays the Unity engine's part for the game's scripts. It builds the scene that they
// look up, runs frames at a fixed step and feeds the player's touches, read one line at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Example
{
	/// <summary>
	/// When true, down and move lines need a third number, the force, and each touch that is not
	/// Stationary also goes through ForceTouch.Send.
	/// </summary>
	readonly bool forceTouch;
	/// <summary>
	/// Names of the circles still in the scene; Run drops each one that Find no longer finds and
	/// prints it as removed.
	/// </summary>
	readonly List<string> circles = new List<string>();
	/// <summary>
	/// Prefab already takes these out of the scene, so they exist only to be copied by Instantiate.
	/// </summary>
	readonly GameObject scoreLabel = Engine.Prefab("ScoreLabel");
	readonly GameObject successAudio = Engine.Prefab("SuccessAudio");
	readonly GameObject failAudio = Engine.Prefab("FailAudio");
	readonly ParticleSystem explosion = Engine.Prefab("Explosion").AddComponent<ParticleSystem>();
	readonly ParticleSystem implosion = Engine.Prefab("Implosion").AddComponent<ParticleSystem>();
	/// <summary>
	/// The finger held between input lines: Frame turns a Began or Moved touch into a Stationary
	/// one here, and the up branch clears it.
	/// </summary>
	Touch? finger;
	float force;
	/// <summary>
	/// score, labels and ended hold what Run last printed, so each change is reported once.
	/// </summary>
	int score;
	int labels;
	bool ended;

	// Builds the scene on a device (touches, no mouse), with force touch when asked for.
	public Example(bool forceTouch)
	{
		// Statics outlive an instance, so each new Example resets them: a second Example built
		// mid-test starts at score 0, unpaused and not ended.
		this.forceTouch = forceTouch;
		ForceTouch.available = forceTouch;
		Application.isEditor = false;
		GameController.Score = 0;
		GameController.GameIsPaused = false;
		GameController.EndGame = false;
		// The prefab fields were built by field initialisers before this body, but Prefab already
		// took them out of the scene, so clearing it leaves them usable.
		Engine.Clear();

		scoreLabel.AddComponent<Text>();
		successAudio.AddComponent<AudioSource>();
		failAudio.AddComponent<AudioSource>();

		GameObject eye = new GameObject("Main Camera") { tag = "MainCamera" };
		// The camera keeps orthographicSize 5, so the view spans y -5 to 5 and, at aspect 600/1000
		// = 0.6, x -3 to 3; world (-2.25, 0) maps to screen (75, 500).
		eye.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		Camera camera = eye.AddComponent<Camera>();
		camera.pixelWidth = 600;
		camera.pixelHeight = 1000;
		camera.backgroundColor = new Color(1.0f, 1.0f, 1.0f);
		eye.AddComponent<CameraShaker>();

		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(600.0f, 1000.0f);
		new GameObject("GamePanel").transform.SetParent(canvas.transform);
		new GameObject("ScreenBounds").AddComponent<ScreenBounds>();
		new GameObject("GameController").AddComponent<GameController>();
		new GameObject("PlayerPreferences") { tag = "PlayerPreferences" }.AddComponent<PlayerPreferences>().SoundSettings = true;
		new GameObject("GameCenter").AddComponent<GameCenter>();
		// The floor box spans x -3 to 3 and y -6 to -5, so its top is the bottom edge of the view.
		GameObject floor = new GameObject("Floor") { tag = "BOT" };
		floor.transform.position = new Vector3(0.0f, -5.5f, 0.0f);
		floor.AddComponent<BoxCollider2D>().size = new Vector2(6.0f, 1.0f);

		// Each call places the next circle, so these four land at x -2.25, -0.75, 0.75 and 2.25 in
		// this order.
		AddCircle<CircleGreen>("quick-tap");
		AddCircle<CircleOrange>("hold");
		AddCircle<CircleRed>("hands-off");
		AddCircle<CircleMulti>("changing");
	}

	public static void Main(string[] args)
	{
		Example example = new Example(args.Contains("--force-touch"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			example.Run(line);
		}
		Console.WriteLine("final score " + GameController.Score);
	}

	// Side by side along y = 0, 1.5 apart: neither their bodies nor their triggers touch.
	void AddCircle<T>(string kind) where T : MonoBehaviour, new()
	{
		GameObject circle = new GameObject(typeof(T).Name);
		circle.transform.position = new Vector3(-2.25f + 1.5f * circles.Count, 0.0f, 0.0f);
		circle.AddComponent<MeshFilter>();
		circle.AddComponent<Renderer>();
		// The solid collider is added before the trigger, so GetComponent<CircleCollider2D>
		// returns the solid one.
		circle.AddComponent<CircleCollider2D>();
		CircleCollider2D trigger = circle.AddComponent<CircleCollider2D>();
		trigger.isTrigger = true;
		trigger.radius = 0.6f;
		circle.AddComponent<Rigidbody2D>();
		Circle body = circle.AddComponent<Circle>();
		body.ScoreLabel = scoreLabel;
		body.SuccessAudio = successAudio;
		body.FailAudio = failAudio;
		body.ExplosionPrefab = explosion;
		body.ImplosionPrefab = implosion;
		body.Radius = 0.5f;

		GameObject timer = new GameObject("Timer");
		timer.AddComponent<MeshFilter>();
		timer.AddComponent<Renderer>();
		timer.AddComponent<Timer>();
		timer.transform.position = circle.transform.position;
		timer.transform.SetParent(circle.transform);
		// Added after Circle on the same object, so each frame runs Circle's Start and Update
		// before this script's.
		circle.AddComponent<T>();

		circles.Add(circle.name);
		// For the first call this prints "CircleGreen quick-tap at (-2.25, 0)".
		Console.WriteLine(circle.name + " " + kind + " at (" + circle.transform.position.x + ", " + circle.transform.position.y + ")");
	}

	// Plays one input line, then prints what it changed.
	public void Run(string line)
	{
		// Runs of spaces collapse; a blank line has no words, so Play rejects it and it is printed
		// as unreadable.
		if (!Play(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
		{
			Console.WriteLine("cannot read: " + line);
			return;
		}

		Transform panel = GameObject.Find("GamePanel").transform;
		// labels only grows, so each label added under GamePanel is printed once, with its
		// newlines written as \n to keep it on one line.
		for (; labels < panel.childCount; labels++)
		{
			Console.WriteLine("label \"" + panel.GetChild(labels).GetComponent<Text>().text.Replace("\n", "\\n") + "\"");
		}
		// ToList takes a snapshot first, so circles can be changed inside the loop.
		foreach (string removed in circles.Where(name => GameObject.Find(name) == null).ToList())
		{
			circles.Remove(removed);
			Console.WriteLine("removed " + removed);
		}
		if (score != GameController.Score)
		{
			score = GameController.Score;
			Console.WriteLine("score " + score);
		}
		if (!ended && GameController.EndGame)
		{
			ended = true;
			Console.WriteLine("game over");
		}
	}

	bool Play(string[] words)
	{
		string command = words.Length > 0 ? words[0] : string.Empty;
		// A place line names its object in words[1], so its numbers start one word later.
		int first = command == "place" ? 2 : 1;
		// Max keeps the length at zero for an empty line, where Length - first is -1.
		float[] numbers = new float[Math.Max(words.Length - first, 0)];
		for (int i = 0; i < numbers.Length; i++)
		{
			// Invariant culture reads 0.5 the same in every locale; a single word that is not a
			// number rejects the whole line.
			if (!float.TryParse(words[first + i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
			{
				return false;
			}
		}

		// Without force touch these take x y, with it x y force; the point goes through the
		// camera, so "down -2.25 0" touches screen (75, 500).
		if ((command == "down" || command == "move") && numbers.Length == (forceTouch ? 3 : 2))
		{
			Vector2 position = Camera.main.WorldToScreenPoint(new Vector3(numbers[0], numbers[1], 0.0f));
			force = forceTouch ? numbers[2] : 0.0f;
			Frame(new Touch { position = position, phase = command == "down" ? TouchPhase.Began : TouchPhase.Moved });
		}
		else if (command == "up" && numbers.Length == 0 && finger.HasValue)
		{
			// An up with no finger held matches no branch and the line is rejected; the finger
			// lifts where it last was and is cleared only after the frame.
			force = 0.0f;
			Frame(new Touch { position = finger.Value.position, phase = TouchPhase.Ended });
			finger = null;
		}
		else if (command == "wait" && numbers.Length == 1)
		{
			// The frame count is seconds / Step, rounded: wait 0.5 gives 30 frames, wait 0.02
			// gives 1, wait 0.005 gives none.
			for (int i = 0; i < Math.Round(numbers[0] / Engine.Step); i++)
			{
				// A held finger stays on the screen as Stationary through every frame; with none
				// held, the frames get no touch.
				Frame(finger);
			}
		}
		else if (command == "place" && numbers.Length == 2 && GameObject.Find(words[1]) != null)
		{
			// Moved between frames, as the physics would move it.
			GameObject.Find(words[1]).transform.position = new Vector3(numbers[0], numbers[1], 0.0f);
			Frame(finger);
		}
		else if (command == "leaderboard" && numbers.Length == 0)
		{
			// The button is pressed on a shown screen: a frame has run, and GameCenter has started.
			Frame(finger);
			GameObject.Find("GameCenter").GetComponent<GameCenter>().ShowLeaderboard();
		}
		else
		{
			return false;
		}
		return true;
	}

	// One frame with the finger, if any; a finger that stays on the screen is Stationary after.
	void Frame(Touch? touch)
	{
		// Force goes only with Began, Moved and Ended touches, so a finger held still sends no new
		// force.
		if (touch.HasValue && forceTouch && touch.Value.phase != TouchPhase.Stationary)
		{
			ForceTouch.Send(touch.Value, force);
		}
		Engine.Frame(new Vector3(), false, touch.HasValue ? new[] { touch.Value } : new Touch[0]);
		// An Ended touch leaves finger as it was; the up branch clears it.
		if (touch.HasValue && touch.Value.phase != TouchPhase.Ended)
		{
			finger = new Touch { position = touch.Value.position, phase = TouchPhase.Stationary };
		}
	}
}
