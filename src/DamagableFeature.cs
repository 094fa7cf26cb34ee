/*
 * Stores damage callbacks and calls each in registration order when fireEvent runs; its own damage
 * method does nothing.
 */
using System.Collections.Generic;

public class DamagableFeature : Damagable {

	private List<DamageEvent> damageEvents = new List<DamageEvent>();
	
	public void damage(float amount){}

	public void fireEvent(float amount, float hitPoints){
		foreach(DamageEvent damageEvent in damageEvents){
			damageEvent(amount, hitPoints);
		}
	}

	public void addDamageEvent(DamageEvent damageEvent){
		damageEvents.Add(damageEvent);
	}
}
