using UnityEngine;

public class Utils {

	/// <summary>
	/// Turns a toward the point about the vertical axis only, by the fraction t.
	/// </summary>
	public static void turnAToB(Transform a, Vector3 point, float t){
		Vector3 direction = point - a.position;
		direction.y = 0;
		a.rotation = Quaternion.Slerp(a.rotation, Quaternion.LookRotation(direction), t);
	}

	public static void turnAToB3D(Transform a, Vector3 point, float t){
		a.rotation = Quaternion.Slerp(a.rotation, Quaternion.LookRotation(point - a.position), t);
	}

	public static System.TimeSpan createTimeSpan(float seconds){
		return System.TimeSpan.FromSeconds(seconds);
	}

	public static System.DateTime createDateTime(float seconds){
		return new System.DateTime().AddSeconds(seconds);
	}
}
