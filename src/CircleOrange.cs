/*
 * Scores a circle that must be held. Keeping the press on it for more than MinimumTouchDelay
 * seconds adds two points and destroys the object. Releasing early or sliding off first takes two
 * points, once, with a message naming the cause. Update follows the mouse in the editor and the
 * first touch on devices, filling the child Timer display toward the required hold. With force
 * touch, Update only refreshes the display and the handle methods do the scoring: pressure above
 * 0.9 replaces hold time, and any release before that counts as too low.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CircleOrange : MonoBehaviour
{
	public bool IsTouched = false;
	float Timer = 0.0f;
	/// <summary>
	/// Required hold in seconds. With the default 0.65, a press must last just over 0.65 s to
	/// score.
	/// </summary>
	public float MinimumTouchDelay = 0.65f;
	public float MaximumTouchDelay = 5.0f;
	public float Force = 0.0f;
	/// <summary>
	/// Explode reads its label text from this field, so callers set it just before calling Explode.
	/// </summary>
	string message = string.Empty;

	void Start()
	{
		gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialGreen");
		GetComponentInChildren<Timer>().SetMaterial(Resources.Load<Material>("MaterialGreenTime")); 
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.GameIsPaused)
		{
			return;
		}
		if (ForceTouch.IsForceTouchAvailable()){
			 // The display is full when pressure reaches the 0.9 threshold that scores in
			 // handleTouchMoved.
			 GetComponentInChildren<Timer>().SetTime(Force/0.9f); 
		}
		
		else
		{
			// Fraction of the required hold so far. For example, 0.325 s held with the default
			// 0.65 gives 0.5.
			GetComponentInChildren<Timer>().SetTime(Timer/MinimumTouchDelay); 
		
			if (EventSystem.current.IsPointerOverGameObject())
			{
				return;
			}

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
							// Reaching the hold ends the circle at once through Count, so a
							// release never needs to score.
							if (Timer > MinimumTouchDelay)
							{
								Count();
							}
						}
						
						else
						{
							IsTouched = false;
							// Sliding off before the hold is done is a Miss. The press is cleared
							// either way, so the later release does nothing.
							if (Timer <MinimumTouchDelay)
							{
								message = "Miss";
								Explode();
							}
						}
					}
				}

				if (Input.GetMouseButtonUp(0))
				{
					if (IsTouched)
					{
						IsTouched = false;
						// Letting go before the required hold counts as a Short press.
						if (Timer <MinimumTouchDelay)
						{
							message = "Short";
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
								if (Timer > MinimumTouchDelay)
								{
									Count();
								}
							}
							
							else
							{
								IsTouched = false;
								if (Timer <MinimumTouchDelay)
								{
									message = "Miss";
									Explode();
								}
							}
						}
					}

					if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
					{
						if (IsTouched)
						{
							IsTouched = false;
							if (Timer <MinimumTouchDelay)
							{
								message = "Short";
								Explode();
							}
						}
					}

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
			// Circle.Exploded limits the penalty to once per circle; this method does not destroy
			// the object.
			GameController.Score -= 2;
			CreateScoreLabel(circle.ScoreLabel, -2, message);
			circle.Exploded = true;
		}
	}

	void Count()
	{
		Circle circle = GetComponent<Circle>();
		circle.PlayImplosion();
		CreateScoreLabel(circle.ScoreLabel, 2, string.Empty);
		GameController.Score +=2;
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

	public void handleTouchBegun(float x, float y, float force)
	{
		Debug.Log("Force B " + x + "  " + y + "\n");
		
		CircleCollider2D col = GetComponents<CircleCollider2D>().FirstOrDefault(circle => circle.isTrigger == false);
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
		Vector2 pos2D = new Vector2(pos.x, pos.y);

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
				if(Force > 0.9){
					Count();
				}
			}
			
			else
			{
				IsTouched = false;
				message = "Miss";
				Explode();
			}
		}
		
	}
	/// <summary>
	/// In force mode, any armed release is a failure, because reaching 0.9 would already have
	/// scored.
	/// </summary>
	public void handleTouchEnded(float x, float y,  float force)
	{
		if (IsTouched)
		{
			IsTouched = false;
			message = "Too Low";
			Explode();
		}
	}
}
