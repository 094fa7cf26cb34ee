/// <summary>
/// Listeners get the damage dealt and the hit points left after the hit.
/// </summary>
public delegate void DamageEvent(float amount, float hitPoints);

public interface Damagable {
	void damage(float amount);
	void addDamageEvent(DamageEvent damageEvent);
}
