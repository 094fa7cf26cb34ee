using UnityEngine;

/// <summary>
/// Fires its projectile prefab (a bullet, light bullet or arrow) from the muzzle at a point.
/// </summary>
public class WeaponManager : MonoBehaviour {

	public GameObject projectile;
	public Transform muzzle;
	public float speed = 40;

	public void tryFire(Vector3 point){
		Vector3 direction = (point - muzzle.position).normalized;
		GameObject newProjectile = (GameObject)Instantiate(projectile, muzzle.position, Quaternion.LookRotation(direction));
		newProjectile.rigidbody.velocity = direction*speed;
	}
}
