/*
 * Runs one round as a state machine that Update advances once per frame. BEGIN starts the music
 * and moves to TUTORIAL, which plays the level-one tutorial steps (or skips them on other levels),
 * spawns the targets and enters PLAYING. PLAYING ends in a win once CrossHairController has
 * reported every target killed through DaltazoKilled, or in a loss when the ten-second countdown
 * runs out. CrossHairController can also force END after too many misses. END disables the
 * crosshair and moves to STOP, which shows the win or lose popup. The level comes from the static
 * current level held by LevelGenerator.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum GameState{
		Ads,
		TUTORIAL,
		BEGIN,
		PLAYING,
		PAUSE,
		END,
		STOP,
}

[System.Serializable]
public enum TutorialState{
		TUT1,
		hTUT1,
		TUT2,
		hTUT2,
		TUT3,
		hTUT3,
		END,
}

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
	public class GameManager : MonoBehaviour {

	/// <summary>
	/// Drives GameBehaviour; other scripts change it through ChangeGameState.
	/// </summary>
	public GameState gameState;
	public GameObject daltazoPrefab;
	public AudioClip[] sounds;
	/// <summary>
	/// True for a win and false for a loss; GameEndStatus reads it in STOP.
	/// </summary>
	public bool win_lose;
	public GameObject[] tutorials;
	
	/// <summary>
	/// Spawn points indexed [line, slot], filled from the objects tagged "line1" to "line3".
	/// </summary>
	private GameObject[,] spawnPoints;
	/// <summary>
	/// Targets still alive; set from the level and decremented by DaltazoKilled.
	/// </summary>
	private int numberOfMadcons;
	private float countTimer;
	private bool timerDone;
	private int score;
	/// <summary>
	/// Latches after the first SetScore so the score and the saved record are written once, even
	/// though STOP repeats every frame.
	/// </summary>
	private bool showScore;
	private bool isSeen;
	private int tutIndex;
	private int afterTutIndex;
	
	private LevelGenerator levelGen;
	public Level currLevel;
	
	private CrossHairController crossHair;
	private GameObject targetSystem;
	
	private TutorialState tutorialState;
	
	private Text timeObj;
	private Text winPopUpScore;
	private Text winPopUpLevel;
	
	private Animator winPopUp;
	private Animator losePopUp;
	private Animator pausePopUp;
	
	private ScreenFader fader;
	
	private float tutorialCountTimer;
	

	public virtual void Start (){
		GetReferences();
		fader = GameObject.Find("ScreenFader").GetComponent(typeof(ScreenFader)) as ScreenFader;
		spawnPoints = new GameObject[3,3];
		
		GameObject[] spawnPointsTmp = null;
		
		// Row i is built from the objects tagged "line" + (i+1), in the order
		// FindGameObjectsWithTag returns them.
		for(var i = 0; i < 3; i++){
			spawnPointsTmp = GameObject.FindGameObjectsWithTag("line"+(i+1));
			for(var j = 0; j < spawnPointsTmp.Length; j++){
				spawnPoints[i,j] = spawnPointsTmp[j];
			}
		}
		gameState = GameState.BEGIN;
	}
	
	public virtual void GetReferences (){
	
		timeObj = GameObject.Find("TimeLeft").GetComponent (typeof(Text)) as Text;
		crossHair = GameObject.Find("CrossHair").GetComponent(typeof(CrossHairController)) as CrossHairController;
		// Aiming stays off until GamePlaying turns it on.
		crossHair.enabled = false;
		
		winPopUpScore = GameObject.Find("WinScore").GetComponent(typeof(Text)) as Text;
		winPopUpScore.alignment = TextAnchor.MiddleCenter;
		
		winPopUpLevel = GameObject.Find("WinLevel").GetComponent(typeof(Text)) as Text;
		winPopUp = GameObject.Find("PopupWin").GetComponent(typeof(Animator)) as Animator;
		losePopUp = GameObject.Find("PopupLose").GetComponent(typeof(Animator)) as Animator;
		
		pausePopUp = GameObject.Find("PopupPause").GetComponent(typeof(Animator)) as Animator;
		
		targetSystem = GameObject.Find("TargetingSystem");
			
		// Preloading 10 means Timer counts down from the very first PLAYING frame instead of
		// spending a frame arming itself.
		countTimer = 10;
		timeObj.text = "10";
		showScore = false;
		isSeen = false;
		tutIndex = 1;
		afterTutIndex = 1;
		
		levelGen = GameObject.Find("LevelGenerator").GetComponent(typeof(LevelGenerator)) as LevelGenerator;
		
		currLevel = levelGen.GetCurrentLevel();
		
		// Only level 1 runs the tutorial; every other level starts at END, so TUTORIAL spawns
		// targets at once and moves to PLAYING.
		tutorialState = (currLevel.level != 1 ? TutorialState.END : TutorialState.TUT1);
		
		numberOfMadcons = currLevel.nMadcons;
		
		if(currLevel.level != 1 )
			tutorials[0].SetActive(false);
	}
	
	public virtual void Update (){
		GameBehaviour();
	}
	
	public virtual void GameBehaviour (){
		
		switch (gameState){
			// Ads does nothing here, so the game stays frozen until another script changes the
			// state.
			case GameState.Ads:
				return;
			case GameState.BEGIN:
				InitializeGame();
				break;
			case GameState.TUTORIAL:
				ShotTut();
				break;
			case GameState.PLAYING:
				GamePlaying();
				break;
			case GameState.PAUSE:
				PausingGame();
				break;
			case GameState.END:
				GameEnded();
				break;
			case GameState.STOP:
				GameEndStatus();
				break;
		}
	}
	
	public virtual void InitializeGame (){
		SoundManager.PlayOneSound(sounds[0],GetComponent<AudioSource>(),gameObject);
		SoundManager.PlayLoopSound(sounds[1],GetComponent<AudioSource>());		
	
		ChangeGameState(GameState.TUTORIAL);
	}
	
	public virtual void GenerateMadcons (){
	
		int index = numberOfMadcons;
		
		while(index > 0){
			for(int i = 0; i < 3 && index > 0; i++){
				index --;
			
				var rndIndex = Random.Range(0,3);
	
				GameObject daltazo = Instantiate(daltazoPrefab, spawnPoints[i,rndIndex].transform.position, Quaternion.identity) as GameObject;
				daltazo.SetActive(true);
				daltazo.transform.parent = targetSystem.transform;
				// Making each target the first child of the targeting system places it earliest in
				// sibling order, which for UI draws it beneath later siblings.
				daltazo.transform.SetAsFirstSibling();
			}
		}
	}
	
	public virtual void ShotTut (){
		
		switch(tutorialState){
		
			// Each TUT step starts a tutorial animation, and each hTUT step slides that panel 0.5
			// units per frame; TutorialTimer moves on after the stated seconds.
			case TutorialState.TUT1:
				(tutorials[1].GetComponent(typeof(Animator)) as Animator).SetBool("tut",true);
				if(TutorialTimer(2.5f)){
					tutorialState = TutorialState.hTUT1;
				}
				break;
			
			case TutorialState.hTUT1:
				var temp1 = tutorials[1].transform.position;
				// The slide amount is per frame, not per second, so the distance covered depends
				// on frame rate.
				temp1.x -= 0.5f;
				tutorials[1].transform.position = temp1;
				if(TutorialTimer(2.0f)){
					tutorialState = TutorialState.TUT2;
				}
				break;
				
			case TutorialState.TUT2:
				(tutorials[2].GetComponent(typeof(Animator)) as Animator).SetBool("tut",true);
				if(TutorialTimer(2.5f)){
					tutorialState = TutorialState.hTUT2;
				}
				break;
				
			case TutorialState.hTUT2: 
				var temp2 = tutorials[2].transform.position;
				temp2.x += 0.5f;
				tutorials[2].transform.position = temp2;
				if(TutorialTimer(2.0f)){
					tutorialState = TutorialState.TUT3;
				}
				break;
				
			case TutorialState.TUT3:
				(tutorials[3].GetComponent(typeof(Animator)) as Animator).SetBool("tut",true);
				if(TutorialTimer(3.5f)){
					tutorialState = TutorialState.hTUT3;
				}
				break;
				
			case TutorialState.hTUT3:
				var temp3 = tutorials[3].transform.position;
				temp3.x -= 0.5f;
				tutorials[3].transform.position = temp3;
				if(TutorialTimer(1.5f)){
					tutorialState = TutorialState.END;
				}
				break;
				
			// Reached either after the tutorial or straight away on levels above 1.
			case TutorialState.END:
				tutorials[0].SetActive(false);
				GenerateMadcons();
				SoundManager.PlayOneSound(sounds[0],GetComponent<AudioSource>(),gameObject);
				ChangeGameState(GameState.PLAYING);
				break;
		}
	}
	
	public virtual string GetGameState (){
		
		Debug.Log(gameState.ToString());
		return gameState.ToString();
	}
	
	public virtual void GamePlaying (){
		// Setting these every frame also resumes play after PAUSE, because PauseGame returns to
		// PLAYING and this restores timeScale to 1.
		crossHair.enabled = true;
		UnPausingGame();
		CheckMadconsAlive();
		CheckTimer();
	}
	
	public virtual void GameEnded (){
		timeObj.color = Color.red;
		crossHair.enabled = false;
		SoundManager.PlayOneSound(sounds[2],GetComponent<AudioSource>(),gameObject);
		ChangeGameState(GameState.STOP);
	}
	
	public virtual void CheckMadconsAlive (){
		// Skips the win check if the crosshair already switched the state to END during this
		// frame.
		if( gameState != GameState.PLAYING){
			return;
		}
		if(numberOfMadcons <= 0){
			win_lose = true;
			ChangeGameState(GameState.END);
		}
	}
	
	public virtual void CheckTimer (){
		if(Timer(10.0f)){
			win_lose = false;
			ChangeGameState(GameState.END);
		}
	}
	
	public virtual void PauseGame (){
		// Pause toggles only between PLAYING and PAUSE; in any other state it does nothing.
		if(gameState == GameState.END || gameState == GameState.STOP){
			return;
		}
		if(gameState == GameState.PLAYING){
			ChangeGameState(GameState.PAUSE);
		}
		else if(gameState == GameState.PAUSE){
			ChangeGameState(GameState.PLAYING);
		}
	}
	
	public virtual void PausingGame (){
		// With timeScale at 0, Time.deltaTime is 0, so the countdown and crosshair movement
		// freeze.
		Time.timeScale = 0.0f;
	}
	
	public virtual void UnPausingGame (){
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Returns true exactly once, on the frame after the count drops to 0 or below; timerDone then
	/// makes every later call return false.
	/// </summary>
	public virtual bool Timer (float time) {
		if(timerDone){
			return false;
		}
		if(countTimer == 0){
			countTimer = time;
		}
		else if(countTimer > 0){
			countTimer -= Time.deltaTime;
			UpdateUITimer();
		}
		else{
			countTimer = 0;
			timerDone = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Call repeatedly with the same duration: the first call arms the timer, later calls count
	/// down, and it returns true once it has run out. Because it resets itself to 0, the next
	/// tutorial step's first call arms it again.
	/// </summary>
	public virtual bool TutorialTimer (float time) {
		if(tutorialCountTimer == 0){
			tutorialCountTimer = time;
		}
		else if(tutorialCountTimer > 0){
			tutorialCountTimer -= Time.deltaTime;
		}
		else{
			tutorialCountTimer = 0;
			return true;
		}
		return false;
	}
	
	public virtual void DaltazoKilled (){
		numberOfMadcons--;
	}
	
	public virtual void UpdateUITimer (){
		int intTime = (int)countTimer;
		// The cast truncates, so 3.9 seconds shows as "3".
		timeObj.text = ""+intTime;
		timeObj.color = Color.gray;
	}
	
	public virtual void GameEndStatus (){
		if(win_lose == true){
			ShowWin();
		}
		else{
			ShowLose();
		}
	}
	
	public virtual void ShowWin (){
		winPopUp.SetBool("Win",true);
		SetScore();
		SetLevel();
	}
	public virtual void ShowLose (){
		losePopUp.SetBool("Lose",true);
	}
	
	public virtual void ChangeGameState (GameState state){
		gameState = state;
	}
	
	public virtual void SetScore (){
			if(showScore){
			return;
		}	
		// The score rewards time left: for example, 4.2 s left × 1 target × speed 7.5 = 31.5,
		// truncated to 31.
		score = (int)(countTimer * currLevel.nMadcons * currLevel.speed);
		
		// The best score is stored per level under "DaltazoLevelScore" plus the level number. It
		// is replaced only when beaten; equal scores show as plain points.
		if(PlayerPrefs.HasKey ("DaltazoLevelScore" + currLevel.level)){
			if(PlayerPrefs.GetInt ("DaltazoLevelScore"+currLevel.level) < score){
				winPopUpScore.text = "NEW RECORD " + score;
				PlayerPrefs.SetInt("DaltazoLevelScore"+currLevel.level,score);
			}else{
				winPopUpScore.text = score + " POINTS";
			}
		}else{
			winPopUpScore.text = "NEW RECORD " + score;
			PlayerPrefs.SetInt ("DaltazoLevelScore"+currLevel.level,score);
		}
		
		showScore = true;
	}
	
	public virtual void SetLevel (){
		winPopUpLevel.text = "LEVEL " + currLevel.level;
	}
	
	public virtual void Retry (){
		Application.LoadLevel("Test");
	}
	
	public virtual void NextLevel (){
		// CreateLevel also raises and saves the unlocked maximum when this level is new.
		levelGen.SetCurrentLevel(levelGen.CreateLevel(currLevel.level+1));
		Application.LoadLevelAsync("Test");
	}
	
	public virtual void Settings (){
		Application.LoadLevelAsync("Options");
	}
	
	public virtual void Levels (){
		Application.LoadLevelAsync("LevelScene");
	}
	
	public virtual void FadeScreen (){
		fader.gameEnded = true;
	}
	
	public virtual int GetCurrentLevel () {
		return currLevel.level;
	}
	
	public virtual int GetCurrentScore () {
		return score;
	}
	
	public virtual string GetFinishTime () {
		return timeObj.text;
	}
	
	public virtual void QuitGame () {
		Application.LoadLevelAsync("MainScene");
	}
	
	public virtual void Back (){
		Application.LoadLevelAsync("MainScene");
	}
}
