// The start: plays the engine's part for the app's first scene, the loading screen. It builds the
// loading scene's objects as the scene file would (a LoadingScreen and the objects its fields name),
// steps frames until the app asks for its next scene, and prints the language chosen and that scene.
using System;
using System.IO;
using UnityEngine;

class Program
{
	static int Main(string[] args)
	{
		Debug.quiet = true;
		Engine.Reset(Path.Combine(Path.GetTempPath(), "picture-book-data"));
		string next = null;
		Engine.LevelLoaded += level => next = level;

		using (Engine.Scene())
		{
			var camera = new GameObject("UI Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();

			var root = new GameObject("Loading");
			var screen = root.AddComponent<LoadingScreen>();
			screen.loadingBar = Child("LoadingBar", root);
			screen.progressLabel = Child("ProgressLabel", screen.loadingBar).AddComponent<UILabel>();
			screen.progressBar = Child("ProgressBar", screen.loadingBar).AddComponent<UISlider>();
			screen.languageSelection = Child("LanguageSelection", root);
			screen.languageSelection.SetActive(false);
			GameObject options = Child("Options", screen.languageSelection);
			screen.languageOption = Child("LanguageOption", options);
			screen.languageOption.AddComponent<BoxCollider>();
			Child("Label", screen.languageOption).AddComponent<UILabel>();
			Child("Check", screen.languageOption);
			Child("Flag", screen.languageOption).AddComponent<MeshRenderer>();
			Child("OK", screen.languageSelection).AddComponent<BoxCollider>();
		}

		Engine.RunUntil(() => next != null, 30f);
		Console.WriteLine("Language: " + LanguageDictionary.currentLanguage);
		Console.WriteLine("Next scene: " + (next ?? "(none asked for)"));
		foreach (Exception e in Engine.Errors) Console.Error.WriteLine(e);
		return next != null && Engine.Errors.Count == 0 ? 0 : 1;
	}

	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
