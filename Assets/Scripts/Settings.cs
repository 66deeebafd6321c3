/// <summary>
/// Holds the chosen difficulty and sound setting in static fields with no storage of their own.
/// They default to Easy and sound on, and setters taking integers map unknown values back to those
/// defaults.
/// </summary>
[System.Serializable]
public class Settings{
	/// <summary>
	/// Numbering starts at 1, so the integers passed to SetDifficulty and SetSoundState match the
	/// enum values.
	/// </summary>
	public enum Difficulty {Easy = 1, Medium, Hard};
	public enum Sound {ON = 1, OFF};
	
	private static Difficulty difficulty = Difficulty.Easy;
	private static Sound sound = Sound.ON;
	
	public static Difficulty GetDifficulty (){
		return difficulty;
	}
	public static void SetDifficulty(int difNumber){
		switch (difNumber){
			case 1: difficulty = Difficulty.Easy; break;
			case 2: difficulty = Difficulty.Medium; break;
			case 3: difficulty = Difficulty.Hard; break;
			default: difficulty = Difficulty.Easy; break;
		}
	}
	public static Sound GetSoundState (){
		return sound;
	}
	public static void SetSoundState (int soundState) {
		switch (soundState){
			case 1: sound = Sound.ON; break;
			case 2: sound = Sound.OFF; break;
			default: sound = Sound.ON; break;
		}
	}
}
