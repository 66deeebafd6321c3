/*
 * Drives the level-select screen: 15 buttons per page, with buttons unlocked up to the highest
 * level reached. Picking a button creates that level through LevelGenerator, stores it as the
 * current level, fades out and loads the game scene. Paging state is static and reset in Start.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
	public class LevelManager : MonoBehaviour {
	
	private LevelGenerator levelGenerator;
	private static string daltazoLevelString = "DaltazoCurrentLevel";
	
	private static int levelPage;
	private static int maxLevelPage;
	private static Level currentLevel;
	private static Level maxLevel;
	
	private ScreenFader fader;
	
	public Button[] levels = new Button[ 15 ];
	public Text[] levelLabels = new Text[ 15 ];
	
	private GameObject backButton;
	private GameObject nextButton;
	
	public AudioClip[] sounds;
	
	public virtual void Awake (){
		levelGenerator = GameObject.Find("LevelGenerator").GetComponent(typeof(LevelGenerator)) as LevelGenerator;
	}
	
	public virtual void Start (){
		levelPage = 1;
		maxLevelPage = 3;
		fader = GameObject.Find("ScreenFader").GetComponent(typeof(ScreenFader)) as ScreenFader;
		
		maxLevel = levelGenerator.GetMaxLevel();
		// The static current level is reset to 1 on each visit to this screen.
		currentLevel = levelGenerator.CreateLevel(1);
		
		backButton = GameObject.Find("BackButton");
		nextButton = GameObject.Find("NextButton");
		
		UpdateView();		
		SoundManager.PlayLoopSound(sounds[1],GetComponent<AudioSource>());
	}
	
	public virtual void Update (){
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	public virtual void ClickSelectLevel (int levelIndex) {
		
		fader.gameEnded = true;
		
		SoundManager.PlayOneSound(sounds[0],GetComponent<AudioSource>(),gameObject);
	
		// Converts a button number on the page to a level number; for example, button 3 on page 2
		// gives 3 + 15 = 18.
		levelIndex = levelIndex + ((levelPage - 1) * 15);
		currentLevel = levelGenerator.CreateLevel(levelIndex);
		levelGenerator.SetCurrentLevel(currentLevel);

		Application.LoadLevelAsync("Test");
	}
	
	public virtual void ClickBackButton () {
		
		SoundManager.PlayOneSound(sounds[0],GetComponent<AudioSource>(),gameObject);
		
		// On the first page, Back leaves to the main scene instead of paging.
		if( levelPage == 1 ) {
			fader.gameEnded = true;
			Application.LoadLevelAsync("MainScene");
			return;
		}
		levelPage -= 1;
		UpdateView();
	}
	
	public virtual void ClickNextButton () {
		SoundManager.PlayOneSound(sounds[0],GetComponent<AudioSource>(),gameObject);
	
		levelPage += 1;
		UpdateView();
	}
	
	public virtual void UpdateView () {
		// Next is hidden once this page reaches the highest unlocked level.
		if( levelPage * 15 >= maxLevel.level ) {
			nextButton.SetActive(false);
		}else{
			nextButton.SetActive(true);
		}
		
		int aux;
		int maxLevelFixed;
		if(maxLevel.level % 15 != 0 ){
			aux = maxLevel.level / 15 + 1;
		}else{
			aux = maxLevel.level / 15; 
		}
		
		int i = 0;
		
		for( ; i < 15; i++) {
			levels[i].interactable = true;
			levelLabels[i].text = "" + (i+1 + ((levelPage-1) * 15));
		}
		if(levelPage * 15 <= maxLevel.level){
			maxLevelFixed = 15;
		}else{
			// When this page goes past the maximum, the unlocked count is max − (page−1)×15 after
			// the sign flip below; for example, max 20 on page 2 gives −5, then 5, so buttons
			// 16–20 stay enabled and 21–30 are disabled.
			maxLevelFixed = (levelPage-1) * 15 - maxLevel.level;
		}
		
		if(maxLevelFixed < 0){
			maxLevelFixed = maxLevelFixed * -1;
		}
		
		i = maxLevelFixed;
		for( ; i < 15; i++) {
			levels[i].interactable = false;	
		}
	}
}
