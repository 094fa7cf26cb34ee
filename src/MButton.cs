using UnityEngine;

public delegate void MButtonEvent(MButton button);

/// <summary>
/// A UI button: the mouse messages on its 2D collider fire onDown and onClick.
/// </summary>
public class MButton : MonoBehaviour {

	public MButtonEvent onClick;
	public MButtonEvent onDown;

	void OnMouseDown () {
		if(onDown != null)
			onDown(this);
	}

	void OnMouseUpAsButton () {
		if(onClick != null)
			onClick(this);
	}
}
