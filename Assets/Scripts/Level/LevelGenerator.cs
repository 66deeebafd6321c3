/*
 * Builds Level objects from a level number and the chosen difficulty. It tracks the highest level
 * reached in PlayerPrefs and keeps the level to be played in a static field, so it survives scene
 * loads.
 */
using UnityEngine;

[System.Serializable]
	public class LevelGenerator : MonoBehaviour {
	
	/// <summary>
	/// Static, so GameManager in the next scene reads what LevelManager or NextLevel stored here.
	/// </summary>
	private static Level currentLevel;
	public static int maxNrOfLevels = 200;
	private int daltazoPass;
	private float speedPass;
	private int maxLevel;
	private string daltazoString;
	private string currLevelString;

	public LevelGenerator()
	{
		daltazoPass = 10;
		speedPass = 7.897f;
		maxLevel = 1;
		daltazoString = "DaltazoLevel";
		currLevelString = "CurrLevelDaltazo";
	}
	
	public virtual Level GetCurrentLevel () {
		return currentLevel;
	}
	
	public virtual Level CreateLevel (int _level) {
		
		// Speed grows in proportion to the level number.
		float speed = speedPass * _level;
		int nMadcons;
		
		// Ceiling of level/10 targets: levels 1–10 give 1, 11–20 give 2, and level 25 gives 3.
		if(_level % daltazoPass != 0){
			nMadcons = _level / daltazoPass + 1;
		}
		else{
			nMadcons = _level / daltazoPass; 
		}
		
		// From level 40 on the count is capped at 4.
		if(_level > 39 ){
			nMadcons = 4;
			speed = speedPass * _level;
		} 
		
		Level level = new Level(_level,speed,nMadcons);
		
		int oldLevel = maxLevel;
		maxLevel = maxLevel > _level ? maxLevel : _level;
		// PlayerPrefs is written only when the maximum actually increases.
		if(oldLevel != maxLevel){
			SaveLevel();
		}
		
		return level;
	}
	
	public virtual void SetCurrentLevel (Level _level) {
		currentLevel = _level;
	}
	
	public virtual Level GetMaxLevel () {
		return CreateLevel(maxLevel);
	}
	
	public virtual void SaveLevel (){
		PlayerPrefs.SetInt (daltazoString,maxLevel);
	}
	
	public virtual void Awake (){
		if(PlayerPrefs.HasKey(daltazoString)){
			maxLevel = PlayerPrefs.GetInt(daltazoString);
		}else{
			maxLevel = 1;
		}
		
		Settings.Difficulty difficulty = Settings.GetDifficulty();
		
		if(difficulty == Settings.Difficulty.Easy){
			// Easy replaces the base value, while Medium and Hard multiply the constructor's 7.897
			// (about 19.74 and 39.49).
			speedPass = 2.5f; 
		}else if(difficulty == Settings.Difficulty.Medium){
			speedPass *= 2.5f;
		}else if(difficulty == Settings.Difficulty.Hard){
			speedPass *= 5;
		}
		
		// Keeps a level already chosen before this scene loaded.
		if(currentLevel == null){
			currentLevel = CreateLevel(1);
		}
	}
}
