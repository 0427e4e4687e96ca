/*
 * Scores a circle that must be tapped and released quickly. Letting go, or sliding off, before
 * MaximumTouchDelay seconds of holding adds one point and destroys the object. Holding longer
 * takes one point, once, and leaves the object in place. Update drives this from the mouse in the
 * editor and from the first touch on devices, and fills the child Timer display as it goes. When
 * force touch is available, Update only refreshes the display; input then arrives through the
 * three handle methods, where pressure above 0.13 takes the place of held time. IsTouched is
 * public so a component that adds this one can start it already pressed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CircleGreen : MonoBehaviour
{
	public bool IsTouched = false;
	float Timer = 0.0f;
	public float MinimumTouchDelay;
	/// <summary>
	/// Hold limit in seconds. With the default 0.35, a press held for more than 0.35 s is penalised
	/// instead of scored.
	/// </summary>
	public float MaximumTouchDelay = 0.35f;
	public float Force = 0.0f;

	void Start()
	{
		gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialYellow");
		GetComponentInChildren<Timer>().SetMaterial(Resources.Load<Material>("MaterialYellowTime")); 
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.GameIsPaused)
		{
			return;
		}

		if (ForceTouch.IsForceTouchAvailable()){
			 // The display shows pressure against the 0.13 threshold used in handleTouchMoved, so
			 // it is full when a press would be penalised.
			 GetComponentInChildren<Timer>().SetTime(Force/0.13f); 
		}
		
		else
		{
			// Fraction of the hold limit used so far. For example, 0.175 s held with the default
			// 0.35 gives 0.5.
			GetComponentInChildren<Timer>().SetTime(Timer/MaximumTouchDelay); 

			// No input is read while the pointer is over a UI element, so presses on buttons do
			// not reach circles.
			if (EventSystem.current.IsPointerOverGameObject())
			{
				return;
			}

			// The hit area is the circle's non-trigger collider; trigger colliders on the same
			// object are ignored.
			CircleCollider2D col = GetComponents<CircleCollider2D>().FirstOrDefault(circle => circle.isTrigger == false);
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 pos2D = new Vector2(pos.x, pos.y);

			if (UnityEngine.Application.isEditor)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (col.OverlapPoint(pos2D))
					{
						IsTouched = true;
						Timer = 0.0f;
					}
				}

				if (Input.GetMouseButton(0))
				{
					if (IsTouched)
					{
						if (col.OverlapPoint(pos2D))
						{
							Timer += Time.deltaTime;
							// Past the limit, the press is cleared right after the penalty, so the
							// later release does not also score.
							if (Timer > MaximumTouchDelay)
							{
								Explode();
								IsTouched = false;
							}
						}
						
						else
						{
							// Sliding off the circle ends the press and scores the same way as a
							// release.
							IsTouched = false;
							Count();
						}
					}
				}

				if (Input.GetMouseButtonUp(0))
				{
					if (IsTouched)
					{
						IsTouched = false;
						Count();
					}
				}
			}
			
			else
			{
				foreach (Touch touch in Input.touches)
				{
					pos = Camera.main.ScreenToWorldPoint(touch.position);
					pos2D = new Vector2(pos.x, pos.y);

					if (touch.phase == TouchPhase.Began)
					{
						if (col.OverlapPoint(pos2D))
						{
							IsTouched = true;
							Timer = 0.0f;
						}
					}

					if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
					{
						if (IsTouched)
						{
							if (col.OverlapPoint(pos2D))
							{
								Timer += Time.deltaTime;
								if (Timer > MaximumTouchDelay)
								{
									Explode();
									IsTouched = false;
								}
							}
							
							else
							{
								IsTouched = false;
								Count();
							}
						}
					}

					if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
					{
						if (IsTouched)
						{
							IsTouched = false;
							Count();
						}
					}

					// Only the first touch is examined each frame; any other touches are ignored.
					break;
				}
			}
		}
	}
	
	void Explode()
	{
		Circle circle = GetComponent<Circle>();

		// Panelty applies only once
		if (!circle.Exploded)
		{
			// Circle.Exploded is shared with the other scoring components on this object, so each
			// circle is penalised at most once. The object is not destroyed here.
			GameController.Score--;
			CreateScoreLabel(circle.ScoreLabel, -1, "Too Much");
			circle.Exploded = true;
		}
	}

	void Count()
	{
		Circle circle = GetComponent<Circle>();
		// Count ends the circle: it plays the implosion, shows +1, raises the score and destroys
		// the whole game object.
		circle.PlayImplosion();
		CreateScoreLabel(circle.ScoreLabel, 1, string.Empty);
		GameController.Score ++;
		Destroy(gameObject);
	}
	
	void CreateScoreLabel(GameObject prefab, int score, string message)
	{
		// The label is placed at the circle's position converted to canvas space, scaled by the
		// canvas scale factor and parented under GamePanel. Its text is the message, a line break,
		// then the score, so an empty message leaves the first line blank.
		Vector2 newPos = GameObject.Find("Canvas").GetComponent<Canvas>().WorldToCanvas(transform.position);
		GameObject scorePopUp = Instantiate(prefab, newPos, Quaternion.identity) as GameObject;
		
		scorePopUp.GetComponent<Text>().text = message + "\n" + score.ToString();
		float factor = GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor;
		scorePopUp.transform.localScale = new Vector3(factor, factor, factor);
		scorePopUp.transform.SetParent(GameObject.Find("GamePanel").transform);
	}

	public void handleTouchBegun(float x, float y, float force)
	{
		Debug.Log("Force B " + x + "  " + y + "\n");
		
		CircleCollider2D col = GetComponents<CircleCollider2D>().FirstOrDefault(circle => circle.isTrigger == false);
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
		Vector2 pos2D = new Vector2(pos.x, pos.y);

		// Only a press that starts on the circle arms it. Force is reset so the display starts
		// empty.
		if (col.OverlapPoint(pos2D))
		{
			IsTouched = true;
			Force = 0;
		}
	}
	public void handleTouchMoved(float x, float y, float force)
	{
		CircleCollider2D col = GetComponents<CircleCollider2D>().FirstOrDefault(circle => circle.isTrigger == false);
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
		Vector2 pos2D = new Vector2(pos.x, pos.y);

		if (IsTouched)
		{
			if (col.OverlapPoint(pos2D))
			{
				Force = force;
				if(Force > 0.13){
					Explode();
					// Cleared so a later release or slide-off does not also Count after the penalty.
					IsTouched = false;
				}
			}
			
			else
			{
				IsTouched = false;
				Count();
			}
		}
	}
	/// <summary>
	/// In force mode, releasing an armed press always scores; pressure is not checked here.
	/// </summary>
	public void handleTouchEnded(float x, float y,  float force)
	{
		if (IsTouched)
		{
			IsTouched = false;
			Count();
		}
	}
}
