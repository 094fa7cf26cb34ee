using UnityEngine;

/// <summary>
/// What lasts through the whole run: the level picked, the pause and the player's profile.
/// </summary>
public class MApplication {

	public static MApplication instance = new MApplication();

	public int currentLevel;
	public Profile profile = new Profile();

	/// <summary>
	/// Pausing stops game time.
	/// </summary>
	public bool pause {
		get { return Time.timeScale == 0; }
		set { Time.timeScale = value ? 0 : 1; }
	}
}
