using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through example/'s host, as a user would, and reads the scripts' objects.
public static class Play
{
	// a new start of the game in the scene, faded in, with sound on, easy, and levels up to maxLevel reached
	public static Host At(string scene, int maxLevel = 1)
	{
		Settings.SetDifficulty(1);
		Settings.SetSoundState(1);
		var host = new Host();
		// Set before Load, so the scene starts with maxLevel reached.
		PlayerPrefs.SetInt("DaltazoLevel", maxLevel);
		host.Load(scene);
		host.Command("frames 60");
		return host;
	}

	// a level chosen in the level list, played until its daltazos are out
	public static Host Round(int level)
	{
		var host = At("LevelScene", level);
		host.Command("click ClickSelectLevel " + level);
		// Waits at most 500 frames; if no daltazo appears by then, it goes on without failing.
		for (int i = 0; i < 500 && Daltazos.Length == 0; i++)
			host.Frame();
		host.Frame();
		return host;
	}

	public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static GameObject[] Daltazos { get { return GameObject.FindGameObjectsWithTag("daltazo"); } }

	public static GameObject CrossHair { get { return GameObject.Find("CrossHair"); } }

	public static bool Shows(string popup, string value)
	{
		bool shown;
		// A value never set counts as not shown.
		return Get<Animator>(popup).values.TryGetValue(value, out shown) && shown;
	}

	// shoots every daltazo out with taps, and lets the round end
	public static void HitAll(Host host)
	{
		foreach (var daltazo in Daltazos)
		{
			CrossHair.transform.position = daltazo.transform.position;
			host.Command("tap");
		}
		host.Command("frames 3");
	}

	// one shot over a daltazo kills it; from `away`, the misses allowed (a hit having reset the count)
	// keep the round going, and one more loses it
	public static void ShootThenMiss(Host host, string shot, Vector3 away, int missesAllowed)
	{
		CrossHair.transform.position = Daltazos[0].transform.position;
		host.Command(shot);
		// A hit leaves exactly one daltazo, so the round must start with two.
		Assert.Single(Daltazos);

		CrossHair.transform.position = away;
		// With missesAllowed zero, no miss is taken here and the next shot loses.
		for (int miss = 1; miss <= missesAllowed; miss++)
			host.Command(shot);
		Assert.Equal(GameState.PLAYING, Get<GameManager>("GameManager").gameState);
		host.Command(shot);
		host.Command("frames 3");
		Assert.True(Shows("PopupLose", "Lose"));
	}

	// what the game prints meanwhile
	public static string Output(Action action)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		// The console is restored even when the action throws.
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
