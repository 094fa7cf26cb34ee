using UnityEngine;

/// <summary>
/// A bar whose width shows a value from 0 to 1.
/// </summary>
public class MSlider : MonoBehaviour {

	public GameObject bar;
	private float sliderValue = 1;

	public float value {
		get { return sliderValue; }
		set {
			sliderValue = value;
			bar.transform.localScale = new Vector3(value, 1, 1);
		}
	}
}
