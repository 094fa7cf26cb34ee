/*
 * Runs one level. Start sets the countdown, 40 s plus 15 s per level by default, and wires player
 * damage and the UI buttons; Update then handles taps, the timer and the camera orbit until the
 * level is completed. A tap on the world turns the horizontal turret and makes the player shoot at
 * the hit point. Surviving the countdown wins, with stars from remaining health, while dying
 * loses; Complete shows the result, pauses, and records stars and unlocked levels.
 */
using UnityEngine;

public class Game : MScene {

	/// <summary>
	/// Static so other scripts, such as the enemy spawner, can see that the level has ended; Start
	/// resets it because static fields survive scene reloads.
	/// </summary>
	public static bool isCompleated = false;
	
	public PlayerController player;
	public WeaponManager weaponManager;
	
	public GameObject pause;
	public GameObject finish;
	public bool debugMode = false;
	public tk2dTextMesh timerLabel;
	public int score;
	public GameObject horizontTurret;
	public GameObject veritcalTurret;
	public tk2dTextMesh scoreLabel;
	private System.DateTime timeLeft = new System.DateTime();
	public MSlider hitPointsBar;
	public tk2dTextMesh plusLabel;
	public tk2dTextMesh minusLabel;
	public Terrain terrain;
	public float timeToFinish = 40;

	private Quaternion turnRotationH;
	private Quaternion turnRotationV;
	private bool isTurrelInMove;
	private Vector3 turrelDirection;
	/// <summary>
	/// Camera orbit speed, stepped by 0.5 between -5 and 5 by the Left and Right buttons and scaled
	/// by 5 and deltaTime in Update.
	/// </summary>
	private float cameraMove = 1;
	private Vector3 attackCoords;
	
	void Start () {
		timeToFinish += MApplication.instance.currentLevel * 15;

		isCompleated = false;
		player.addDamageEvent (new DamageEvent (damagePlayer));
		HidePause();
		initUIButtons();
		pause.active = false;
		finish.active = false;
		setTimeLeft(timeToFinish);
		Invoke ("afterInit", 0.1f);
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space)){
			// Screenshot capture still works after completion because it comes before the
			// isCompleated check.
			screenShoote();
		}
		
		if(isCompleated){
			return;
		}

		terrainClick();
		updateTimeLeft();
		turnCamera(cameraMove * Time.deltaTime * 5);
	}

	void afterInit(){
		// Adding zero just writes the current score into the label.
		addScore (0);
	}

	public Terrain getCurrentTerrain(){
		return terrain;
	}

	public void addScore(int score, Vector3 position){

		tk2dTextMesh newTextMesh = (tk2dTextMesh)Instantiate(plusLabel, position + Vector3.up*3, Camera.main.transform.rotation);
		newTextMesh.text = "+" + score;
		newTextMesh.rigidbody.velocity = Vector3.up*2;
		Destroy(newTextMesh.gameObject, 4);

		addScore(score);
	}

	protected override void InitGui ()
	{
		base.InitGui ();
	}

	public void addScore(int count){
		score += count;
		scoreLabel.text = score.ToString();
	}

	private void initUIButtons(){
		// buttons
		getButton("PauseBtn").onClick = delegate(MButton b){
			ShowPause();
		};

		getButton("RightBtn").onDown = delegate(MButton b){
			if(cameraMove > -5)
				cameraMove -= 0.5f;
		};

		getButton("LeftBtn").onDown = delegate(MButton b){
			if(cameraMove < 5)
				cameraMove += 0.5f;
		};

		getButton("lightGunBtn").onDown = delegate(MButton b){
			player.swordAttack();
		};

	}
	
	public static void screenShoote(){
		// Integer Random.Range excludes its upper bound, so names run from screen0 to screen11110.
		string path = Application.persistentDataPath + "/screen"+Random.Range(0,11111)+".png";
		Debug.Log(path);
		Application.CaptureScreenshot(path);
	}

	public void ShowPause(){
		MApplication.instance.pause = true;
		pause.active = true;
	}

	public void HidePause(){
		MApplication.instance.pause = false;
		pause.active = false;
	}

	public void RetryClick(){
		Application.LoadLevel("Game");
	}

	public void MenuClick(){
		Application.LoadLevel("Menu");
	}

	public void NextClick(){
		Application.LoadLevel("Menu");
	}
	
	private void ShowFinish (string text)
	{
		finish.active = true;		
		finish.GetComponentInChildren<MFinish> ().label.text = text;
	}

	private void showAds(){
		GameObject admobGameObject = GameObject.Find("AdmobVNTISInterstitialObject");
		if(admobGameObject != null){
			admobGameObject.GetComponent<AdmobVNTIS_Interstitial>().showInterstitial();
		}
	}

	/// <summary>
	/// Only the first call after Start acts, so a timeout win and a death cannot both show a
	/// result.
	/// </summary>
	public void Complete (bool complete, int stars)
	{
		if(isCompleated){
			return;
		}
		isCompleated = true;
		showAds();
		MApplication.instance.pause = true;		
		
		// Clamped to 0..3; on a loss the value (score/2) is neither shown nor saved.
		if (stars < 0)
			stars = 0;
		if (stars > 3)
			stars = 3;

		ShowFinish (Localization.getText (complete ? "win" : "lose"));

		if (complete) {
			finish.GetComponentInChildren<MFinish> ().label.color = new Color(0f, 1f, 0f);
			finish.GetComponentInChildren<MFinish> ().showStars(stars, complete);
		} else {
			finish.GetComponentInChildren<MFinish> ().label.color = new Color(1f, 0f, 0f);
		}

		if (complete) {
			MApplication.instance.profile.setStars(MApplication.instance.currentLevel, stars);
			// Unlocks the next level; replaying an earlier level keeps the later ones unlocked.
			if(MApplication.instance.profile.levels <= MApplication.instance.currentLevel)
				MApplication.instance.profile.levels = MApplication.instance.currentLevel + 1;
		}		
	}

	private void inputClick(Vector3 clickPosition){
		//check for UI click
		Ray rayUI = GameObject.Find ("UICamera").GetComponent<Camera> ().ScreenPointToRay (clickPosition);
		RaycastHit2D hitUI = Physics2D.Raycast (rayUI.origin, rayUI.direction);

		if (hitUI.collider != null && hitUI.collider.gameObject.tag == "Button") {
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(clickPosition);
		RaycastHit hit;
		if(!Physics.Raycast(ray, out hit)){
			return;
		}
		
		turrelDirection = horizontTurret.transform.position - hit.point;
		
		Debug.Log("Clicked on: " + hit.collider.gameObject.tag + " coords: " + hit.point);
		attackCoords = hit.point;
		turrelDirection = turrelDirection.normalized;
		turnRotationH = Quaternion.LookRotation(turrelDirection, Vector3.up);
		// Zeroing x and z leaves only the rotation about the vertical axis for the horizontal
		// turret.
		turnRotationH.z = 0;
		turnRotationH.x = 0;

		isTurrelInMove = true;
	}

	private void terrainClick(){

		if(Input.GetMouseButtonDown(0)){
			inputClick(Input.mousePosition);
		}else if(Input.touchCount > 0){
			inputClick(Input.touches[0].position);
		}

		if(isTurrelInMove){
			Quaternion tmp = horizontTurret.transform.rotation;
			// Slerp with t = 1 jumps straight to the target, so the next frame sees no angle
			// change and fires.
			horizontTurret.transform.rotation = Quaternion.Slerp(horizontTurret.transform.rotation, turnRotationH, 1);

			if(Quaternion.Angle(horizontTurret.transform.rotation, tmp) == 0){
				isTurrelInMove = false;			
				player.shoot(attackCoords);
			}else if(Input.touchCount > 0){
				player.shoot(attackCoords);
			}
		}
	}

	protected override void OnBackClick()
	{
		if(isCompleated){
			Application.LoadLevel("Menu");
		}else{
			if(MApplication.instance.pause)
				HidePause();
			else
				ShowPause();
		}
	}

	private void updateTimeLeft(){
		System.TimeSpan delta = Utils.createTimeSpan(Time.deltaTime);
		// When the remaining time is no more than this frame's delta, the level is won. Stars are
		// the health ratio times 3, truncated, so 0.7 gives 2.
		if(timeLeft.Ticks <= delta.Ticks){
			Complete(true, (int)(player.getHPRatio()*3));
		}else{
			timeLeft = timeLeft - delta;
		}
		if(timerLabel != null){
			if(!debugMode){
				timerLabel.text = timeLeft.ToString("mm:ss.f");
			}else{
				// Debug mode replaces the timer with frames per second, computed from this frame's
				// delta.
				timerLabel.text = (1/Time.deltaTime).ToString() + " fps";
			}
		}
	}

	public void setTimeLeft(float second){
		timeLeft = Utils.createDateTime(second);
	}

	public void damagePlayer(float amount, float hpLeft){
		// Ignores hits after the level ends, so the damage labels and the health bar stop
		// changing.
		if(isCompleated){
			return;
		}
		inGameLabel(player.getPosition(), "-" + (int)amount, minusLabel);
		hitPointsBar.value = player.getHPRatio();
		if(hpLeft < 1){
			Complete(false, score/2);
		}
	}

	private void turnCamera(float turnAngle){
		Vector3 centerWorld = player.getPosition();
		Vector3 cameraC = new Vector3(Camera.main.transform.position.x, 0 ,Camera.main.transform.position.z);
		Vector3 centerP = new Vector3(centerWorld.x, 0, centerWorld.z);
		// The offset from player to camera is flattened to the ground plane and rotated about Y,
		// so the camera orbits the player at its current height.
		Vector3 offset = cameraC - centerP;
		offset = Quaternion.Euler(0, turnAngle, 0) * offset;
		Vector3 newPosition = centerP + offset;
		Camera.main.transform.position = new Vector3(newPosition.x, Camera.main.transform.position.y, newPosition.z);
		Utils.turnAToB3D(Camera.main.transform, centerWorld, Time.deltaTime);
	}

	public void inGameLabel(Vector3 position, string text, tk2dTextMesh labelProto){
		
		tk2dTextMesh newTextMesh = (tk2dTextMesh)Instantiate(labelProto, position + Vector3.up*3, Camera.main.transform.rotation);
		newTextMesh.text = text;
		newTextMesh.rigidbody.velocity = Vector3.up*2;
		Destroy(newTextMesh.gameObject, 4);
	}

	public void inGameLabel(Vector3 position, string text){
		inGameLabel(position, text, plusLabel);
	}
}
