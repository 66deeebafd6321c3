/*
 * Moves the crosshair from gyro rotation on mobile or from the Horizontal/Vertical axes on
 * desktop, keeps it inside the screen, and turns clicks or taps into shots. A shot kills at most
 * one overlapping "daltazo" target and reports it to GameManager. The clicked field counts misses
 * since the last hit, and passing the limit ends the round through GameManager.ChangeGameState.
 * GameManager enables this component only while the game is PLAYING.
 */
using UnityEngine;

[System.Serializable]
	public class CrossHairController : MonoBehaviour {
	
	public AudioClip clickExplode;
	private GameObject cam;
	private GameObject[] madcons;
	private GameManager gameMng;
	
	private float x;
	private float y;
	private float sensitivity;
	/// <summary>
	/// Misses since the last hit; CheckOverLaping resets it to 0 on a hit.
	/// </summary>
	private int clicked;
	
	/// <summary>
	/// Total finger travel in pixels above which a touch no longer counts as a tap.
	/// </summary>
	public float tapMaxMovement;
	private Vector2 movement;
	private bool tapGestureFailed;

	public CrossHairController ()
	{
		tapMaxMovement = 50.0f;
	}

	public virtual void Start (){
	    
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		gameMng = GameObject.Find("GameManager").GetComponent(typeof(GameManager)) as GameManager;
		sensitivity = 7.5f;
		clicked = 0;
		
		// The gyro is switched on here only when it is not already enabled.
		if(Input.gyro.enabled!=true){
				Input.gyro.enabled = true;
				Debug.Log("Gyro Enabled Android");
		}
		else
			Debug.Log("Gyro couldn't be enabled");
	}
	
	public virtual void Update (){
		// Backspace must be pressed this frame, but Escape only needs to be held.
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
		if(Application.isMobilePlatform)
			MobileControls();
		else
			PC_Controls();
	}
	
	public virtual void MobileControls (){
		
		x = Input.gyro.rotationRate.x;
		y = Input.gyro.rotationRate.y;
		
		MoveLeftRight(y);
		// Rotation about the device's x axis is negated so that its sign matches the upward screen
		// direction.
		MoveUpDown(-x);
		ClampCrossHairToScreen();
		ShootDaltazoMobile();
		
	}
	
	public virtual void PC_Controls (){
		
		x = Input.GetAxis("Horizontal");
		y = Input.GetAxis("Vertical");
		
		MoveLeftRight(x);
		MoveUpDown(y);
		ClampCrossHairToScreen();
		ShootDaltazoPC();
		
	}
	
	public virtual void MoveLeftRight (float axis){
		
		// Distance is scaled by frame time, so speed does not depend on frame rate; for example an
		// axis value of 2 at 60 fps moves 2 × (1/60) × 7.5 = 0.25 units.
		var xPos = axis * Time.deltaTime * sensitivity;
		transform.Translate(xPos,0,0);
	}
	
	public virtual void MoveUpDown (float axis){
		
		var yPos = axis * Time.deltaTime * sensitivity;
		transform.Translate(0,yPos,0);
	}
	
	public virtual void ClampCrossHairToScreen (){
		
		Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
		// Clamping happens in viewport space (0 to 1 across the screen), so the margins hold at
		// any resolution.
		viewPos.x = Mathf.Clamp(viewPos.x, 0.04f, 0.95f);
		viewPos.y = Mathf.Clamp(viewPos.y, 0.05f, 0.95f);
		transform.position = Camera.main.ViewportToWorldPoint(viewPos);
	}
	
	public virtual void ShootDaltazoPC (){
		    
	    if(Input.GetMouseButtonDown(0)){
	    	clicked += 1;
	    	// The end state is set before the hit test, so the fifth click ends the round even if
	    	// it also hits a target.
	    	if(clicked > 4){
		    	gameMng.ChangeGameState(GameState.END);
		    }
			CheckOverLaping();
		}
	}
	
	public virtual void ShootDaltazoMobile (){
	    if(Input.touchCount > 0){
			var touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began){
				// Accumulated movement is reset only when a new touch begins.
				movement = Vector2.zero;
			}
			else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary){
				movement += touch.deltaPosition;
				
				if(movement.magnitude > tapMaxMovement){
					tapGestureFailed = true;
				}
			}
			else{ //Touch phase must be ended or cancelled.
				// A tap counts as a shot only on release (Ended or Cancelled), and only if the
				// finger never travelled past tapMaxMovement.
				if(tapGestureFailed == false){
					clicked += 1;
					// On mobile the fourth missed tap ends the round, one sooner than the fifth
					// click on desktop.
					if(clicked > 3){
				    	gameMng.ChangeGameState(GameState.END);
				    }
					CheckOverLaping();
				}
				
				// Cleared after every release so the next touch starts fresh.
				tapGestureFailed = false;
			}
		}
	}
	
	public virtual void CheckOverLaping (){
		madcons = GameObject.FindGameObjectsWithTag("daltazo");
		if(madcons.Length == 0){
			return;
		}
		// The loop breaks after the first overlap, so a single shot destroys one target even when
		// several overlap the crosshair.
		for(var i = 0; i < madcons.Length; i++){
			if(GetComponent<Collider2D>().bounds.Intersects(madcons[i].GetComponent<Collider2D>().bounds) && madcons[i] != null){
				clicked = 0;
				// GameManager counts the kill; the win check runs on its next PLAYING frame.
				gameMng.DaltazoKilled();
				
	        	SoundManager.PlayOneSound(clickExplode,GetComponent<AudioSource>(),gameObject);
				Destroy(madcons[i]);
				break;
			}
		}
	}
	
	public virtual void PauseButtonPressed (){
		// Takes one off the miss counter.
		clicked--;
		Debug.Log("Click nr: " + clicked);
	}
}
