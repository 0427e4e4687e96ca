using UnityEngine;

/// <summary>
/// The player's settings, on the object tagged "PlayerPreferences".
/// </summary>
public class PlayerPreferences : MonoBehaviour
{
	public bool SoundSettings;
}
