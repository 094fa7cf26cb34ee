/*
 * Spawns waves of enemies: the first wave comes 0.1 s after Start, and each wave schedules the
 * next one 10 s later at 1.2 times the density, until Game.isCompleated stops it. Each enemy lands
 * on a random spawn plain, is picked from the enemies array up to a level-based limit, gets a
 * score callback and is aimed at the player.
 */
using UnityEngine;

public class EmenyManager : MonoBehaviour {


	public EnemyController[] enemies;
	public GameObject[] spawnPlains;
	public Game game;
	public float enemyDensity;

	//ark
	public float minRange;
	public float maxRange;

	// Use this for initialization
	void Start () {
		Invoke("afterInit", 0.1f);	
	}

	void afterInit(){
		spawnEnemy();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void spawnEnemy(){
		if(Game.isCompleated)
			return;
		

		Debug.Log("Spawn zombie: " + enemyDensity);
		// Density is a float, so 2.4 spawns three enemies, because i = 0, 1 and 2 are all below
		// 2.4.
		for(int i = 0; i < enemyDensity; i++){
			float newEnemyX = Random.Range(-5f, 5f);
			float newEnemyZ = Random.Range(-5f, 5f);
			float angle = Random.Range(0f, 360f);

			float newEnemyDistance = Random.Range(minRange, maxRange);
			if(newEnemyX == 0 && newEnemyZ == 0){
				newEnemyX = 1;
			}

			int plainIndex = Random.Range(0, spawnPlains.Length);
			Transform plain = spawnPlains[plainIndex].transform;

			newEnemyX = newEnemyX * plain.localScale.x + plain.position.x;
			newEnemyZ = newEnemyZ * plain.localScale.z + plain.position.z;

			Debug.Log("new enemy pos: " + newEnemyX + ", " + newEnemyZ);

			Vector3 newEnemyPosition = new Vector3(
				newEnemyX,
				plain.position.y,
				newEnemyZ);

			// Example: level 0 gives 1 + 1/3 = 1 enemy type, level 2 gives 1 + 3/3 = 2, and level
			// 5 gives 3, capped at the array length.
			int levelMaxEnemy = 1 + (MApplication.instance.currentLevel + 1) / 3;
			if(levelMaxEnemy > enemies.Length){
				levelMaxEnemy = enemies.Length;
			}

			int rndEnemyIndex = Random.Range(0, levelMaxEnemy);
			EnemyController newEnemy = enemies[rndEnemyIndex];
			newEnemy = (EnemyController)Instantiate(newEnemy, 
			                     					newEnemyPosition, 
			                         	 	 		Quaternion.Euler(0, angle, 0));

			newEnemy.addDamageEvent(new DamageEvent((amount, hpLeft) => {
                if (hpLeft < 1)
                {
                    game.addScore(100, newEnemy.transform.position);
                }
            }));

			newEnemy.target = game.player.getPlayerObject();
			newEnemy.activateEnemy();
		}

		enemyDensity *= 1.2f;
		Invoke("spawnEnemy", 10);
	}
}
