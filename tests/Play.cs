// Starts the game through the example's host, with a fresh data folder as a new player would,
// and reads what the player would see. The engine is static, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	/// <summary>
	/// One temp folder per Play, unique by GUID and kept across Start calls so a restart plays as
	/// the same player; Dispose deletes it.
	/// </summary>
	public readonly string data = Path.Combine(Path.GetTempPath(), "dots-test-" + Guid.NewGuid().ToString("N"));
	public Host host;

	public Play(params string[] args)
	{
		Start(args);
	}

	/// <summary>
	/// Disposes any running host, then appends the data folder and the fixed seed 7 after the
	/// caller's arguments, so boards repeat on every run.
	/// </summary>
	public void Start(params string[] args)
	{
		if (host != null)
			host.Dispose();
		host = Host.Start(args.Concat(new[] { "--data", data, "--seed", "7" }).ToArray(), null);
	}

	public void OpenLevel(int level)
	{
		// Waits out the splash, loads the level menu and fails the test if the level's button does
		// not take the click.
		host.Wait(0.6f);
		host.Scene("LevelMenu");
		Assert.True(host.Click("Level" + level));
		host.Wait(1);
	}

	public GameController Game
	{
		get { return (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController)); }
	}

	public static GameObject Find(string name)
	{
		return Engine.objects.Find(go => go.name == name);
	}

	public static bool Shown(string name)
	{
		GameObject go = Find(name);
		return go != null && go.activeInHierarchy;
	}

	public static string Label(string name)
	{
		return Find(name).GetComponent<UILabel>().text;
	}

	public static int Pref(string key)
	{
		// The -99 default tells a missing key from any real value.
		return PlayerPrefs.GetInt(key, -99);
	}

	public static List<CircleScript> Dots()
	{
		return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<CircleScript>()).Where(dot => dot != null).ToList();
	}

	public static CircleScript Dot(int row, int column)
	{
		// Single throws unless exactly one active dot sits at that row and column.
		return Dots().Single(dot => dot.row == row && dot.column == column);
	}

	public static CircleScript Colour(int row, int column, CircleColor colour)
	{
		CircleScript dot = Dot(row, column);
		// Recolours the dot in place so tests can force a match.
		dot.circleColor = colour;
		return dot;
	}

	public static Vector2 At(CircleScript dot)
	{
		return Host.ScreenPoint(dot.transform.position, Camera.main);
	}

	public void Link(params CircleScript[] dots)
	{
		host.Drag(dots.Select(dot => At(dot)).ToArray());
	}

	public static IEnumerable<string> Exceptions
	{
		// Logged lines starting with Exception; tests expect none.
		get { return Engine.log.Where(line => line.StartsWith("Exception")); }
	}

	public void Dispose()
	{
		host.Dispose();
		if (Directory.Exists(data))
			Directory.Delete(data, true);
	}
}
