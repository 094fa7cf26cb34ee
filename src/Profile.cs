using UnityEngine;

/// <summary>
/// The player's progress, kept through PlayerPrefs.
/// </summary>
public class Profile {

	public int levels {
		get { return PlayerPrefs.GetInt("levels", 1); }
		set { PlayerPrefs.SetInt("levels", value); }
	}

	public void setStars(int level, int stars){
		PlayerPrefs.SetInt("stars" + level, stars);
	}
}
