/*
 * Drives the example's scene one input line at a time through Example.Run, then checks the static
 * score, the labels under GamePanel, which circles are gone, how far a circle's Timer has filled
 * and what reached the console. xUnit builds a new instance for each test, so each starts with a
 * fresh Example, whose constructor empties the scene and resets the statics that tests flip, such
 * as Application.isEditor and GameController.GameIsPaused. A test that builds another Example
 * mid-way starts over the same way. That constructor does not reset the PlayGamesPlatform flags,
 * so the test that sets them clears them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/jobs.md, then the rules that the jobs rest on, all played through the
// example's scene. The game's state is static, so the tests share one class and run in turn.
public class JobTests
{
	Example game = new Example(false);

	void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			game.Run(line);
		}
	}

	static string[] Labels()
	{
		Transform panel = GameObject.Find("GamePanel").transform;
		// Every label in order, whereas Run prints only those it has not printed before.
		return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<Text>().text).ToArray();
	}

	// The fraction of a turn that the circle's Timer fills, read off the sector's last vertex.
	static double Fill(string circle)
	{
		// The sector's last vertex lies at 2π times the fraction, clockwise from the top, and
		// Atan2(x, y) measures the same way: fraction 0.25 puts it at (R, 0), giving π/2 and so
		// 0.25.
		Vector3 edge = GameObject.Find(circle).GetComponentInChildren<Timer>().GetComponent<MeshFilter>().sharedMesh.vertices.Last();
		double angle = Math.Atan2(edge.x, edge.y);
		// Atan2 returns -π to π, so a sector past half a turn comes back negative: 0.75 gives
		// -π/2, and adding 2π gives 3π/2, so 0.75.
		return (angle < 0 ? angle + 2 * Math.PI : angle) / (2 * Math.PI);
	}

	static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Console.Out is put back even when the action throws, so a failing test does not swallow
		// later output.
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	void AssertScored(string circle, int score, string label)
	{
		// A single label also shows that the circle scored or cost only once.
		Assert.Equal(score, GameController.Score);
		Assert.Equal(new[] { label }, Labels());
		Assert.Null(GameObject.Find(circle));
	}

	[Theory]
	[InlineData("up", 1, "\n1")]
	[InlineData("move -2.25 2", 1, "\n1")]
	[InlineData("wait 0.5", -1, "Too Much\n-1")]
	public void QuickTapScoresBeforeMaximumTouchDelayElseCostsOnce(string then, int score, string label)
	{
		// 0.2 s is 12 frames, which fills green's timer past half.
		Run("down -2.25 0", "wait 0.2");
		Assert.InRange(Fill("CircleGreen"), 0.5, 0.6);
		// Where the case already lifted the finger, this last up finds none and is only printed as
		// unreadable.
		Run(then, "wait 0.1", "up");
		AssertScored("CircleGreen", score, label);
	}

	[Theory]
	[InlineData("wait 0.4", 2, "\n2")]
	[InlineData("up", -2, "Short\n-2")]
	[InlineData("move -0.75 2", -2, "Miss\n-2")]
	public void HoldScoresAfterMinimumTouchDelayElseCosts(string then, int score, string label)
	{
		// 0.3 s is 18 frames; the cases then hold on to 0.7 s, lift early, or slide off the
		// circle.
		Run("down -0.75 0", "wait 0.3");
		Assert.InRange(Fill("CircleOrange"), 0.4, 0.5);
		Run(then, "wait 0.1");
		AssertScored("CircleOrange", score, label);
	}

	[Fact]
	public void HandsOffScoresWhenLeftAloneThroughDelayAndCountdown()
	{
		// 294 frames: red is still there, and 2.2 s later (7.1 s in all) it has scored.
		Run("wait 4.9");
		Assert.NotNull(GameObject.Find("CircleRed"));
		Run("wait 2.2");
		AssertScored("CircleRed", 1, "\n1");
	}

	[Fact]
	public void HandsOffCostsThreeWhenTouchedAndNothingOnceTheGameEnded()
	{
		Run("down 0.75 0", "wait 0.1");
		AssertScored("CircleRed", -3, "Wrong\n-3");

		// The new Example resets EndGame to false, so the test ends the game after building it; a
		// touch and 8 s of frames must then change nothing.
		game = new Example(false);
		GameController.EndGame = true;
		Run("down 0.75 0", "wait 8");
		Assert.Equal(0, GameController.Score);
		Assert.Empty(Labels());
	}

	[Fact]
	public void EditorMousePathScoresLikeTheTouchPath()
	{
		// Set after building the Example, whose constructor sets it false; Engine.Frame is then
		// called directly, holding the mouse on green's screen point (75, 500) for six frames and
		// releasing it in the seventh, with no touches.
		Application.isEditor = true;
		Vector3 green = Camera.main.WorldToScreenPoint(new Vector3(-2.25f, 0.0f, 0.0f));
		for (int frame = 0; frame < 6; frame++)
		{
			Engine.Frame(green, true);
		}
		Engine.Frame(green, false);
		AssertScored("CircleGreen", 1, "\n1");
	}

	[Fact]
	public void ChangingCircleCyclesFasterAndItsFirstTouchCarriesOverToTheSwappedScript()
	{
		// One frame runs the scripts' Start.
		Run("wait 0.02");
		CircleMulti multi = GameObject.Find("CircleMulti").GetComponent<CircleMulti>();
		Assert.InRange(multi.ActualTimeDelay, 0.8f, 1.5f);
		// From 0.5, each wait of delay + 0.05 (33, 30, then 27 frames) must change the material
		// once and cut the delay by 0.05: 0.5, 0.45, 0.4, 0.35.
		multi.ActualTimeDelay = 0.5f;
		foreach (string colour in new[] { "Yellow", "Black", "Green" })
		{
			float delay = multi.ActualTimeDelay;
			Run("wait " + (delay + 0.05f));
			Assert.Equal("Material" + colour, multi.GetComponent<Renderer>().material.name);
			Assert.Equal(delay - 0.05f, multi.ActualTimeDelay, 4);
		}

		// The down line's single frame already leaves a touched CircleOrange and no CircleMulti;
		// 0.8 s more (48 frames) then scores it as a hold.
		Run("down 2.25 0");
		Assert.True(multi.GetComponent<CircleOrange>().IsTouched);
		Assert.Null(multi.GetComponent<CircleMulti>());
		Run("wait 0.8");
		AssertScored("CircleMulti", 2, "\n2");
	}

	[Theory]
	[InlineData("CircleGreen", "-2.25", "0.13", "move -2.25 0 0.2", -1, "Too Much\n-1")]
	[InlineData("CircleGreen", "-2.25", "0.13", "up", 1, "\n1")]
	[InlineData("CircleGreen", "-2.25", "0.13", "move -2.25 2 0.05", 1, "\n1")]
	[InlineData("CircleOrange", "-0.75", "0.9", "move -0.75 0 1", 2, "\n2")]
	[InlineData("CircleOrange", "-0.75", "0.9", "up", -2, "Too Low\n-2")]
	[InlineData("CircleOrange", "-0.75", "0.9", "move -0.75 2 0.5", -2, "Miss\n-2")]
	public void ForceTouchScoresByPressure(string circle, string x, string threshold, string then, int score, string label)
	{
		// Force touch on: down and move take a third number, the force.
		game = new Example(true);
		// Down with force 0, then a quarter of the threshold (0.13 / 4 = 0.0325 for green); after
		// 3 frames the timer must read 0.25, the same quarter.
		Run("down " + x + " 0 0", "move " + x + " 0 " + float.Parse(threshold) / 4, "wait 0.05");
		Assert.Equal(0.25, Fill(circle), 3);
		// Running the then line twice sends a move with its force again, while a second up finds
		// no finger and is rejected.
		Run(then, then, "wait 0.1");
		AssertScored(circle, score, label);
	}

	[Fact]
	public void RadiusSizesColliderMeshAndTimer()
	{
		// Set before the first frame; the single frame must carry 0.8 into the solid collider (the
		// one GetComponent finds first), the mesh and the Timer.
		Circle circle = GameObject.Find("CircleOrange").GetComponent<Circle>();
		circle.Radius = 0.8f;
		Run("wait 0.02");
		Assert.Equal(0.8f, circle.GetComponent<CircleCollider2D>().radius);
		Assert.Equal(0.8f, circle.GetComponent<MeshFilter>().sharedMesh.vertices[32].x, 4);
		Assert.Equal(0.8f, circle.GetComponentInChildren<Timer>().Radius);
	}

	[Fact]
	public void ExplodingCirclePushesOverlappingBodiesAwayInItsLastFrame()
	{
		// Orange sits 1.15 to the right of green; held 0.5 s, green costs Too Much as in the
		// quick-tap test and goes, and the force on orange must point along +x, away from green.
		Run("place CircleOrange -1.1 0", "down -2.25 0", "wait 0.5");
		Vector2 push = GameObject.Find("CircleOrange").rigidbody2D.addedForce;
		Assert.Equal(140.0f, push.x, 3);
		Assert.Equal(0.0f, push.y, 3);
		Assert.Null(GameObject.Find("CircleGreen"));
		Assert.True(GameObject.Find("Explosion(Clone)").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void ParticlesTakeTheCircleColourAndSoundPlaysOnlyWhenOn()
	{
		// The material is recoloured after one frame; the tap that follows must pass that red to
		// the Implosion copy's startColor.
		Run("wait 0.02");
		GameObject.Find("CircleGreen").GetComponent<Renderer>().material.color = new Color(1.0f, 0.0f, 0.0f);
		Run("down -2.25 0", "up");
		ParticleSystem implosion = GameObject.Find("Implosion(Clone)").GetComponent<ParticleSystem>();
		Assert.True(implosion.isPlaying);
		Assert.Equal(new Color(1.0f, 0.0f, 0.0f), implosion.startColor);
		Assert.True(GameObject.Find("SuccessAudio(Clone)").GetComponent<AudioSource>().isPlaying);
		// 1.1 s later the SuccessAudio copy has been destroyed.
		Run("wait 1.1");
		Assert.Null(GameObject.Find("SuccessAudio(Clone)"));

		GameObject.FindWithTag("PlayerPreferences").GetComponent<PlayerPreferences>().SoundSettings = false;
		// With sound off, a touch on red still makes a FailAudio copy but must not play it.
		Run("down 0.75 0", "wait 0.1");
		Assert.False(GameObject.Find("FailAudio(Clone)").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void GroundedCircleAboveTheTopLineEndsTheGameAndReportsTheScore()
	{
		// Green rests on the floor, its bottom at y -5, the floor's top, and orange rests on
		// green.
		Run("place CircleGreen -2 -4.5", "place CircleOrange -2 -3.5");
		Assert.True(GameObject.Find("CircleOrange").GetComponent<Circle>().CanEndGame);
		Assert.False(GameController.EndGame);

		GameController.Score = 5;
		// The top line is at y 5 (camera y 0 plus orthographicSize 5); green and red are placed
		// above it.
		Run("place CircleGreen -2 6", "place CircleRed -2 7");
		Assert.True(GameController.EndGame);
		Run("place CircleMulti 2 -4.5");
		Assert.False(GameObject.Find("CircleMulti").GetComponent<Circle>().CanEndGame);
		// The board must show the score 5 that was set before the game ended.
		Assert.Contains("YOUR_LEADERBOARD_ID: 5", Output(() => Run("leaderboard")));
	}

	[Fact]
	public void PausedCirclesIgnoreTouchesAndTheirTimersStandStill()
	{
		Run("wait 0.02");
		// Paused after the first frame: the touches and 8 s of frames must leave the score at 0,
		// both timers empty and red in place.
		GameController.GameIsPaused = true;
		Run("down -2.25 0", "wait 0.5", "up", "down 0.75 0", "up", "wait 8");
		Assert.Equal(0, GameController.Score);
		Assert.Equal(0.0, Fill("CircleGreen"));
		Assert.Equal(0.0, Fill("CircleRed"));
		Assert.NotNull(GameObject.Find("CircleRed"));
	}

	[Fact]
	public void CameraShakeJittersAndTurnsRedThenRestoresUnlessStopped()
	{
		Camera camera = Camera.main;
		Vector3 rest = camera.transform.position;
		camera.GetComponent<CameraShaker>().Shake();
		// 18 frames into the shake the camera must be off its rest point (0, 0, -10) by at most
		// 0.05, with the background's green lowered; by 0.8 s all is back.
		Run("wait 0.3");
		Assert.NotEqual(rest, camera.transform.position);
		Assert.InRange(camera.transform.position.x, -0.05f, 0.05f);
		Assert.InRange(camera.transform.position.y, -0.05f, 0.05f);
		Assert.InRange(camera.backgroundColor.g, 0.5f, 0.9f);
		Run("wait 0.5");
		Assert.Equal(rest, camera.transform.position);
		Assert.Equal(new Color(1.0f, 1.0f, 1.0f), camera.backgroundColor);

		camera.GetComponent<CameraShaker>().Shake();
		Run("wait 0.2");
		// StopShake must freeze the colour where it was, short of white.
		camera.GetComponent<CameraShaker>().StopShake();
		Color halted = camera.backgroundColor;
		Run("wait 1");
		Assert.Equal(halted, camera.backgroundColor);
		Assert.NotEqual(new Color(1.0f, 1.0f, 1.0f), halted);
	}

	[Fact]
	public void ScoreLabelLandsOnTheCanvasScaledUnderTheGamePanel()
	{
		// Green's screen point is (75, 500); the expected label position (150, 1000) and scale 2
		// both match the scale factor 2.
		GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor = 2.0f;
		Run("down -2.25 0", "up");
		Transform label = GameObject.Find("GamePanel").transform.GetChild(0);
		Assert.Equal(new Vector3(150.0f, 1000.0f, 0.0f), label.position);
		Assert.Equal(new Vector3(2.0f, 2.0f, 2.0f), label.localScale);
	}

	[Fact]
	public void PlayGamesReportsTheAchievementOnSignInElseRetriesThreeTimesACall()
	{
		Run("wait 0.02");
		IAchievement[] achievements = null;
		Social.LoadAchievements(loaded => achievements = loaded);
		Assert.Equal(100.0, Assert.Single(achievements, achievement => achievement.id == "Achievement01").percentCompleted);

		PlayGamesPlatform.RefuseSignIn = true;
		try
		{
			// A fresh scene with every sign-in refused: across its frames and two presses the
			// failure messages are counted, and no board may be shown.
			game = new Example(false);
			string output = Output(() => Run("leaderboard", "leaderboard"));
			Assert.Equal(7, output.Split("Failed to authenticate").Length - 1);
			Assert.DoesNotContain("Leaderboard", output);
		}
		finally
		{
			PlayGamesPlatform.RefuseSignIn = false;
		}

		PlayGamesPlatform.HeldSignIns = new List<Action<bool>>();
		try
		{
			// Sign-ins are held: after one press two wait unanswered and no board is shown;
			// answering them true must print it.
			game = new Example(false);
			Assert.DoesNotContain("Leaderboard", Output(() => Run("leaderboard")));
			Assert.Equal(2, PlayGamesPlatform.HeldSignIns.Count);
			Assert.Contains("Leaderboard", Output(() => PlayGamesPlatform.HeldSignIns.ToList().ForEach(signIn => signIn(true))));
		}
		finally
		{
			PlayGamesPlatform.HeldSignIns = null;
		}
	}
}
