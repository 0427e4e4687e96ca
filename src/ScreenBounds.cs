using UnityEngine;

/// <summary>
/// The line along the top edge of the main camera's view that a grounded circle must not pass.
/// </summary>
public class ScreenBounds : MonoBehaviour
{
	public BoxCollider2D TopColider;

	void Start()
	{
		Camera main = Camera.main;
		float top = main.transform.position.y + main.orthographicSize;

		TopColider = gameObject.AddComponent<BoxCollider2D>();
		TopColider.isTrigger = true;
		TopColider.center = new Vector2(main.transform.position.x, top) - (Vector2)transform.position;
		TopColider.size = new Vector2(2.0f * main.orthographicSize * main.aspect, 0.1f);
	}
}
