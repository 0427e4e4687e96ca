/*
 * Runs a circle that cycles through three states, each with its own material. On the press that
 * lands on it, it hands scoring over to the component matching the current state. Update advances
 * the cycle on a shrinking timer, then checks for a press starting on the non-trigger collider,
 * using the mouse in the editor or the first touch on devices. Switch adds the new component
 * already marked as pressed and removes this one, so the rest of that press is judged by the new
 * component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CircleMulti : MonoBehaviour
{
	public enum CircleType
	{
		Green,
		Yellow,
		Black,
		Multi

	}

	public CircleType Type;
	public bool IsTouched = false;
	float Timer = 0.0f;
	public float MinimumTouchDelay = 0.2f;
	public float MaximumTouchDelay = 1.5f;
	public float ActualTimeDelay;
	
	void Start()
	{
		gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialGreen");
		Type = CircleType.Green;
		// The first change comes after a random wait of 0.8 to 1.5 seconds.
		ActualTimeDelay = UnityEngine.Random.Range(0.8f, 1.5f);
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.GameIsPaused)
		{
			return;
		}
		
			Timer += Time.deltaTime;
			
			// Each change shortens the next wait by 0.05 s while the wait is above
			// MinimumTouchDelay. For example, 1.0 becomes 0.95, then 0.90.
			if(Timer > ActualTimeDelay)
			{
				Timer = 0f;

				if(ActualTimeDelay > MinimumTouchDelay)
				{
					ActualTimeDelay -= 0.05f;
				}

				// Green becomes Yellow, Yellow becomes Black, and Black wraps back to Green.
				switch (Type)
				{
					case CircleType.Green:
						Type = CircleType.Yellow;
						gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialYellow");
						break;
						
					case CircleType.Yellow:
						Type = CircleType.Black;
						gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialBlack");
						break;
						
					case CircleType.Black:
						Type = CircleType.Green;
						gameObject.GetComponent<Renderer>().material = Resources.Load<Material>("MaterialGreen");
						break;
				}
			}

		// The cycle runs before this check, so it keeps advancing while the pointer is over UI.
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
					Switch();
				}
			}

			if (Input.GetMouseButton(0))
			{
				if (IsTouched)
				{
					if (col.OverlapPoint(pos2D))
					{
					}
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (IsTouched)
				{
					if (col.OverlapPoint(pos2D))
					{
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
						Switch();
					}
				}

				if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
				{
					if (IsTouched)
					{
						if (col.OverlapPoint(pos2D))
						{
						}
					}
				}

				if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
				{
					if (IsTouched)
					{
						if (col.OverlapPoint(pos2D))
						{
						}
					}
				}

				break;
			}
		}
	}

	void Switch()
	{
		// Green maps to CircleOrange, Yellow to CircleGreen and Black to CircleRed. Each added
		// component sets its own material in its Start.
		switch (Type)
		{
			case CircleType.Green:
				CircleOrange newOrange = gameObject.AddComponent<CircleOrange>();
				newOrange.IsTouched = true;
				break;
				
			case CircleType.Yellow:
				CircleGreen newGreen = gameObject.AddComponent<CircleGreen>();
				newGreen.IsTouched = true;
				break;

			case CircleType.Black:
				CircleRed newRed = gameObject.AddComponent<CircleRed>();
				newRed.IsTouched = true;
				break;
		}
		
		// Destroy on a component takes effect at the end of the frame and removes only this
		// component, leaving the circle and its new handler in place.
		Destroy(this);
	}

	void Count()
	{
	}
	
	public void handleTouchBegun(float x, float y, float force) {
	}
	public void handleTouchMoved(float x, float y, float force) {
	}
	public void handleTouchEnded(float x, float y,  float force) {
	}
}
