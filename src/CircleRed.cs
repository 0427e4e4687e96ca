/*
 * Scores a circle that must be left alone. After a random wait it runs a countdown, and if it was
 * never touched, it adds one point and destroys itself when the countdown ends. A press that
 * starts over it takes three points, once. Update drives both the countdown and the input checks
 * each frame, using the mouse in the editor and the first touch on devices. Neither score applies
 * once GameController.EndGame is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CircleRed : MonoBehaviour
{
	public bool IsTouched = false;
	float Timer = 0.0f;
	float DelayTimer = 0.0f;
	float DelayTimeOut = 4.0f;
	public float TimeOut = 4.0f;

	void Start()
	{
		gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialBlack");
		GetComponentInChildren<Timer>().SetMaterial(Resources.Load<Material>("MaterialBlackTime")); 
		// The int overload of Random.Range excludes its maximum, so the wait is 1, 2 or 3 seconds.
		DelayTimeOut = UnityEngine.Random.Range(1, 4);
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.GameIsPaused)
		{
			return;
		}

		DelayTimer += Time.deltaTime;
		
		if (DelayTimer > DelayTimeOut)
		{
			// The countdown only starts after the wait. For example, a 2 s wait with TimeOut 4
			// scores about 6 s after Start, and the display stays empty until the countdown
			// begins.
			Timer += Time.deltaTime;
		}
		
		if (Timer > TimeOut)
		{
			// Once the circle has exploded, Count returns early every frame and the circle stays
			// in place.
			Count();
		}
		
		GetComponentInChildren<Timer>().SetTime(Timer/TimeOut); 
		
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}

		CircleCollider2D col = GetComponents<CircleCollider2D>().FirstOrDefault(circle => circle.isTrigger == false);
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector2 pos2D = new Vector2(pos.x, pos.y);

		if (UnityEngine.Application.isEditor)
		{
			if (col.OverlapPoint(pos2D))
			{
				// A press here fires Explode, and the held check in the same frame calls it again;
				// the Exploded flag keeps the penalty to one.
				if (Input.GetMouseButtonDown(0))
				{
					IsTouched = true;
					Explode();
				}

				if (Input.GetMouseButton(0))
				{
					if (IsTouched)
					{
						IsTouched = false;
						Explode();
					}
				}

				if (Input.GetMouseButtonUp(0))
				{
					if (IsTouched)
					{
						IsTouched = false;
						Explode();
					}
				}
			}
		}
		
		else
		{
			foreach (Touch touch in Input.touches)
			{
				pos = Camera.main.ScreenToWorldPoint(touch.position);
				pos2D = new Vector2(pos.x, pos.y);

				if (col.OverlapPoint(pos2D))
				{
					if (touch.phase == TouchPhase.Began)
					{
						IsTouched = true;
						Explode();
					}

					if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
					{
						if (IsTouched)
						{
							IsTouched = false;
							Explode();
						}
					}

					if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
					{
						if (IsTouched)
						{
							IsTouched = false;
							Explode();
						}
					}
				}

				break;
			}
		}
	}
	
	void Explode()
	{
		Circle circle = GetComponent<Circle>();

		// Panelty applies only once
		if (!circle.Exploded && !GameController.EndGame)
		{
			GameController.Score -= 3;
			CreateScoreLabel(circle.ScoreLabel, -3, "Wrong");
			circle.Exploded = true;
		}
	}

	void Count()
	{
		Circle circle = GetComponent<Circle>();
		if (circle.Exploded || GameController.EndGame)
		{
			return;
		}
		circle.PlayImplosion();
		CreateScoreLabel(circle.ScoreLabel, 1, string.Empty);
		GameController.Score ++;
		Destroy(gameObject);
	}
	
	void CreateScoreLabel(GameObject prefab, int score, string message)
	{
		Vector2 newPos = GameObject.Find("Canvas").GetComponent<Canvas>().WorldToCanvas(transform.position);
		GameObject scorePopUp = Instantiate(prefab, newPos, Quaternion.identity) as GameObject;
		
		scorePopUp.GetComponent<Text>().text = message + "\n" + score.ToString();
		float factor = GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor;
		scorePopUp.transform.localScale = new Vector3(factor, factor, factor);
		scorePopUp.transform.SetParent(GameObject.Find("GamePanel").transform);
	}

	public void handleTouchBegun(float x, float y, float force) {
	}
	public void handleTouchMoved(float x, float y, float force) {
	}
	public void handleTouchEnded(float x, float y,  float force) {
	}
}
