/*
 * Drives the game through the host as a player would, one scene or round per test, and checks what
 * the scripts show, store and ask for. Each test starts from Play.At or Play.Round, which reset
 * difficulty, sound and the highest level reached, load a scene and run frames. It then sends text
 * commands such as clicks, keys, taps, axes and frame counts. Results are read back from named
 * scene objects, the host's requested scene, Animator flags, PlayerPrefs and captured console
 * output. Time, Input, PlayerPrefs and Level.ad_State are static, so their values carry over
 * between tests, which run one after another.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	[Fact]
	public void Menu_PlayAndOptionsAskForTheirScenesAndEscapeQuits()
	{
		// Each part starts a fresh host in the main menu, so each click is judged from the menu
		// and not from the scene the previous part asked for.
		var host = Play.At("MainScene");
		var fader = Play.Get<ScreenFader>("ScreenFader");
		host.Command("click OnPlayClick");
		Assert.True(fader.gameEnded);
		Assert.Equal("LevelScene", host.scene);

		host = Play.At("MainScene");
		host.Command("click OnOptionsClick");
		Assert.Equal("Options", host.scene);

		host = Play.At("MainScene");
		// Setting the static ad state to 1 before Escape lets the test see that quitting resets it
		// to 0 as well as ending the host.
		Level.ad_State = 1;
		host.Command("key Escape");
		Assert.True(host.ended);
		Assert.Equal(0, Level.ad_State);
	}

	[Fact]
	public void Options_SoundDifficultyAndBack()
	{
		var host = Play.At("Options");
		var music = Play.Get<AudioSource>("Options");
		Assert.True(music.isPlaying);
		// Sound is already on from Play.At, so choosing 1 again must print no menu music line;
		// Output captures everything written to the console during the click.
		Assert.DoesNotContain("menu music", Play.Output(() => host.Command("click OnSoundClick 1")));

		host.Command("click OnSoundClick 2");
		Assert.False(music.isPlaying);
		Assert.DoesNotContain("sound:", Play.Output(() => host.Command("click OnDifficultyClick 3")));
		Assert.Equal(Settings.Difficulty.Hard, Settings.GetDifficulty());

		host.Command("click OnSoundClick 1");
		Assert.True(music.isPlaying);
		host.Command("click OnBackClick");
		Assert.Equal("MainScene", host.scene);
	}

	[Fact]
	public void LevelList_OpensTheLevelsReachedPageByPageAndStartsTheChosenOne()
	{
		// With 20 levels reached, the first page's 15 buttons are all usable; the next page labels
		// 16 to 30 but enables only 16 to 20, 5 buttons, and NextButton is gone there.
		var host = Play.At("LevelScene", 20);
		var buttons = Enumerable.Range(1, 15).Select(i => Play.Get<Button>("Level" + i)).ToArray();
		var labels = Enumerable.Range(1, 15).Select(i => Play.Get<Text>("Level" + i)).ToArray();
		Assert.All(buttons, button => Assert.True(button.interactable));
		Assert.NotNull(GameObject.Find("NextButton"));

		host.Command("click ClickNextButton");
		Assert.Equal(Enumerable.Range(16, 15).Select(i => "" + i), labels.Select(label => label.text));
		Assert.Equal(5, buttons.Count(button => button.interactable));
		Assert.Null(GameObject.Find("NextButton"));

		// The button index counts from the page start: button 2 on the second page selects level
		// 17 (15 + 2), which the GameManager holds once the Test scene has run a frame.
		host.Command("click ClickSelectLevel 2");
		Assert.Equal("Test", host.scene);
		host.Frame();
		Assert.Equal(17, Play.Get<GameManager>("GameManager").currLevel.level);
	}

	[Fact]
	public void LevelList_BackGoesAPageBackAndLeavesFromTheFirst()
	{
		// Back on the second page returns to the first page without changing scene; Back on the
		// first page asks for the main menu.
		var host = Play.At("LevelScene", 20);
		var firstLabel = Play.Get<Text>("Level1");
		host.Command("click ClickNextButton");
		host.Command("click ClickBackButton");
		Assert.Equal("1", firstLabel.text);
		Assert.Equal("LevelScene", host.scene);

		host.Command("click ClickBackButton");
		Assert.Equal("MainScene", host.scene);
		Assert.Equal("1", firstLabel.text);
	}

	/// <summary>
	/// Speed must be the level times a rate set by difficulty, compared to three decimals: level 10
	/// gives 25 at difficulty 1, 197.425 at 2 and 394.85 at 3. The daltazo count is 1 for levels 1
	/// and 10, 2 at 11, 3 at 30 and 4 from 39 up, 200 included.
	/// </summary>
	[Theory]
	[InlineData(1, 2.5f)]
	[InlineData(2, 7.897f * 2.5f)]
	[InlineData(3, 7.897f * 5)]
	public void Levels_DaltazosAndSpeedFollowTheLevelAndTheDifficulty(int difficulty, float speedPerLevel)
	{
		var host = Play.At("Options");
		host.Command("click OnDifficultyClick " + difficulty);
		// Play.At would reset the difficulty to 1, so the level list is loaded directly to keep
		// the difficulty just chosen.
		host.Load("LevelScene");
		host.Frame();
		var generator = Play.Get<LevelGenerator>("LevelGenerator");
		foreach (var (level, daltazos) in new[] { (1, 1), (10, 1), (11, 2), (30, 3), (39, 4), (40, 4), (200, 4) })
		{
			var created = generator.CreateLevel(level);
			Assert.Equal(daltazos, created.nMadcons);
			Assert.Equal(speedPerLevel * level, created.speed, 3);
		}
	}

	[Fact]
	public void Levels_TheMaxLevelReachedIsKept()
	{
		// CreateLevel keeps the highest level created, not the latest: 25 then 3 leaves 25, and a
		// reloaded scene's generator reads it back.
		var host = Play.At("LevelScene", 20);
		var generator = Play.Get<LevelGenerator>("LevelGenerator");
		generator.CreateLevel(25);
		generator.CreateLevel(3);
		Assert.Equal(25, PlayerPrefs.GetInt("DaltazoLevel"));
		host.Load("LevelScene");
		host.Frame();
		Assert.Equal(25, Play.Get<LevelGenerator>("LevelGenerator").GetMaxLevel().level);
	}

	[Fact]
	public void Round_LevelOneShowsItsTutorialThenRunsTheClockAndIsLostWithNoneHit()
	{
		// Level 1 shows its tutorial first: after 100 frames the hint is up, no daltazo exists and
		// the clock still shows 10.
		var host = Play.At("LevelScene");
		host.Command("click ClickSelectLevel 1");
		host.Command("frames 100");
		Assert.True(Play.Shows("Hint1", "tut"));
		Assert.NotNull(GameObject.Find("Tutorial"));
		Assert.Empty(Play.Daltazos);
		Assert.Equal("10", Play.Get<Text>("TimeLeft").text);

		// Once the tutorial is gone a single daltazo appears and the clock runs; with nothing hit,
		// the lose popup is absent after 150 more frames, shown after 160 further, and the win
		// popup never shows.
		host.Command("frames 340");
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.Single(Play.Daltazos);
		host.Command("frames 150");
		Assert.InRange(int.Parse(Play.Get<Text>("TimeLeft").text), 1, 9);
		Assert.False(Play.Shows("PopupLose", "Lose"));

		host.Command("frames 160");
		Assert.True(Play.Shows("PopupLose", "Lose"));
		Assert.False(Play.Shows("PopupWin", "Win"));
	}

	[Fact]
	public void Round_AfterLevelOneStartsAtOnceAndIsWonWithAllHit()
	{
		// Within 3 frames of selecting level 11, its 2 daltazos exist and no tutorial does.
		var host = Play.At("LevelScene", 11);
		host.Command("click ClickSelectLevel 11");
		host.Command("frames 3");
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.Equal(2, Play.Daltazos.Length);

		// HitAll taps each daltazo and runs 3 frames, so the win popup is up and the score text
		// matches the record just saved for level 11.
		Play.HitAll(host);
		Assert.True(Play.Shows("PopupWin", "Win"));
		Assert.False(Play.Shows("PopupLose", "Lose"));
		Assert.Equal("NEW RECORD " + PlayerPrefs.GetInt("DaltazoLevelScore11"), Play.Get<Text>("WinScore").text);
		Assert.Equal("LEVEL 11", Play.Get<Text>("WinLevel").text);
	}

	[Fact]
	public void Score_OnlyAHigherScoreIsANewRecord()
	{
		// The test relies on both level 2 rounds scoring the same, reusing the first score text:
		// against a stored 100000 it reads POINTS and the record stays; against a stored 1 it
		// reads NEW RECORD and is saved.
		var host = Play.Round(2);
		PlayerPrefs.SetInt("DaltazoLevelScore2", 100000);
		Play.HitAll(host);
		var score = Play.Get<Text>("WinScore").text;
		Assert.EndsWith(" POINTS", score);
		Assert.Equal(100000, PlayerPrefs.GetInt("DaltazoLevelScore2"));

		host = Play.Round(2);
		PlayerPrefs.SetInt("DaltazoLevelScore2", 1);
		Play.HitAll(host);
		Assert.Equal("NEW RECORD " + score.Split(' ')[0], Play.Get<Text>("WinScore").text);
		Assert.Equal(int.Parse(score.Split(' ')[0]), PlayerPrefs.GetInt("DaltazoLevelScore2"));
	}

	[Fact]
	public void Pause_StopsTheRoundUntilPressedAgainAndNotAfterItsEnd()
	{
		var host = Play.Round(2);
		var daltazo = Play.Daltazos[0].transform;
		var timer = Play.Get<Text>("TimeLeft");
		// PauseGame sets timeScale to 0, so 60 frames move neither the daltazo nor the timer text;
		// a second click restores 1.
		host.Command("click PauseGame");
		Assert.Equal(0, Time.timeScale);
		var (x, time) = (daltazo.position.x, timer.text);
		host.Command("frames 60");
		Assert.Equal(x, daltazo.position.x);
		Assert.Equal(time, timer.text);

		host.Command("click PauseGame");
		host.Command("frames 60");
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(x, daltazo.position.x);
		Assert.NotEqual(time, timer.text);

		// 300 more frames end the round with its daltazo untouched; pausing then leaves the state
		// STOP and timeScale at 1.
		host.Command("frames 300");
		var manager = Play.Get<GameManager>("GameManager");
		Assert.Equal(GameState.STOP, manager.gameState);
		host.Command("click PauseGame");
		Assert.Equal(GameState.STOP, manager.gameState);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AfterTheRound_NextLevelMakesTheNextLevelCurrent()
	{
		// NextLevel after a win on level 2 asks for the Test scene, and its first frame shows
		// level 3 as current and saved as the highest reached.
		var host = Play.Round(2);
		Play.HitAll(host);
		host.Command("click NextLevel");
		Assert.Equal("Test", host.scene);
		host.Frame();
		Assert.Equal(3, Play.Get<GameManager>("GameManager").currLevel.level);
		Assert.Equal(3, PlayerPrefs.GetInt("DaltazoLevel"));
	}

	[Theory]
	[InlineData("Retry", "Test")]
	[InlineData("Levels", "LevelScene")]
	[InlineData("Settings", "Options")]
	[InlineData("Back", "MainScene")]
	public void AfterTheRound_EachButtonAsksForItsScene(string button, string scene)
	{
		var host = Play.Round(2);
		Play.HitAll(host);
		host.Command("click " + button);
		Assert.Equal(scene, host.scene);
	}

	[Fact]
	public void PhoneAiming_TheGyroMovesTheCrossHairInsideTheScreenAndTapsShoot()
	{
		// A gyro rate of 0 2 moves the cross hair to x 0.5 at once; keeping that rate and then 2 0
		// for 60 frames each brings it to viewport (0.95, 0.05), where it stops.
		var host = Play.Round(11);
		host.Command("gyro 0 2");
		Assert.Equal(0.5f, Play.CrossHair.transform.position.x, 3);
		host.Command("frames 60");
		host.Command("gyro 2 0");
		host.Command("frames 60");
		host.Command("gyro 0 0");
		var corner = Camera.main.WorldToViewportPoint(Play.CrossHair.transform.position);
		Assert.Equal(0.95f, corner.x, 3);
		Assert.Equal(0.05f, corner.y, 3);
		// With phone taps, 3 misses after a hit keep the round going and a fourth loses it.
		Play.ShootThenMiss(host, "tap", Play.CrossHair.transform.position, 3);
	}

	[Fact]
	public void PcAiming_TheAxesMoveTheCrossHairAndClicksShoot()
	{
		var host = Play.Round(11);
		// On the pc platform axis 1 0 moves x to 0.25 at once, and holding 0 -1 for 60 frames
		// stops y at viewport 0.05; mouse clicks allow 4 misses.
		host.Command("platform pc");
		host.Command("axis 1 0");
		Assert.Equal(0.25f, Play.CrossHair.transform.position.x, 3);
		host.Command("axis 0 -1");
		host.Command("frames 60");
		host.Command("axis 0 0");
		Assert.Equal(0.05f, Camera.main.WorldToViewportPoint(Play.CrossHair.transform.position).y, 3);
		Play.ShootThenMiss(host, "mouse", Play.CrossHair.transform.position, 4);
	}

	[Fact]
	public void Daltazo_MovesTurnsAtTheBordersAndStaysInsideTheScreen()
	{
		var host = Play.Round(2);
		var daltazo = Play.Daltazos[0].transform;
		var ai = daltazo.GetComponent<DaltazoAIController>();

		// Position and direction are set by hand before each frame: at x 0 it keeps going left, at
		// 7 it turns left, at -7 it turns right, and at (50, -50) it is pulled back to viewport
		// (0.95, 0.05).
		daltazo.position = new Vector3(0, 2, 0);
		ai.moveState = MoveState.LEFT;
		host.Frame();
		Assert.Equal(MoveState.LEFT, ai.moveState);
		Assert.True(daltazo.position.x < 0);

		daltazo.position = new Vector3(7, 2, 0);
		ai.moveState = MoveState.RIGHT;
		host.Frame();
		Assert.Equal(MoveState.LEFT, ai.moveState);

		daltazo.position = new Vector3(-7, 2, 0);
		host.Frame();
		Assert.Equal(MoveState.RIGHT, ai.moveState);

		daltazo.position = new Vector3(50, -50, 0);
		host.Frame();
		var seen = Camera.main.WorldToViewportPoint(daltazo.position);
		Assert.Equal(0.95f, seen.x, 3);
		Assert.Equal(0.05f, seen.y, 3);
	}

	[Fact]
	public void Background_ShowsOneOfItsSprites()
	{
		Play.At("Test");
		Assert.Contains(Play.Get<Image>("Background").sprite, Play.Get<BackgroundTexture>("Background").textures);
	}

	[Fact]
	public void ScreenFader_FadesInThenOnceTheGameEndsFadesToBlackAndAsksForSceneZero()
	{
		// A bare host with no scene loaded shows the fade in: part way after one frame, disabled
		// and clear after 60 more.
		var host = new Host();
		var texture = Play.Get<GUITexture>("ScreenFader");
		host.Frame();
		Assert.InRange(texture.color.a, 0.5f, 0.99f);
		host.Command("frames 60");
		Assert.False(texture.enabled);
		Assert.Equal(Color.clear, texture.color);

		host.Load("Test");
		host.Command("frames 60");
		texture = Play.Get<GUITexture>("ScreenFader");
		// After FadeScreen the texture darkens while the scene is still Test at 30 frames; by 70
		// frames the main menu has been asked for.
		host.Command("click FadeScreen");
		host.Command("frames 30");
		Assert.True(texture.enabled);
		Assert.InRange(texture.color.a, 0.1f, 0.9f);
		Assert.Equal("Test", host.scene);
		host.Command("frames 40");
		Assert.Equal("MainScene", host.scene);
	}

	[Fact]
	public void MadAds_ShowsItsAdOnce()
	{
		// Advertisement.Show writes the line once per call, so one such line from two ShowAds
		// calls means a single ad was shown.
		Advertisement.isSupported = true;
		var ads = new MadAds();
		var output = Play.Output(() => { ads.ShowAds(); ads.ShowAds(); });
		Assert.Single(output.Split('\n'), line => line == "ad shown");
	}
}
