/*
 * Tests the first loading screen. When languages are locked it falls back to English and asks for
 * Landing. When waitForSelection is set it lists one option per language, named lang_ plus the
 * language and labelled in that language, and saves the tapped one under the lang preference.
 * BuildLoading lays out the bar, the hidden selection panel and one template option with label,
 * check and flag children.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoadingTests : HostTest
	{
		LoadingScreen BuildLoading(out Camera ui)
		{
			LoadingScreen screen;
			using (Engine.Scene())
			{
				ui = UICam();
				GameObject root = Make("Loading");
				screen = root.AddComponent<LoadingScreen>();
				screen.loadingBar = Make("LoadingBar", root);
				screen.progressLabel = Make("ProgressLabel", screen.loadingBar).AddComponent<UILabel>();
				screen.progressBar = Make("ProgressBar", screen.loadingBar).AddComponent<UISlider>();
				screen.languageSelection = Make("LanguageSelection", root);
				screen.languageSelection.SetActive(false);
				GameObject options = Make("Options", screen.languageSelection);
				options.transform.position = new Vector3(1000, 0, 0);
				// This option is a template; the test expects clones named lang_German and
				// lang_English.
				screen.languageOption = Make("LanguageOption", options);
				screen.languageOption.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
				Make("Label", screen.languageOption).AddComponent<UILabel>();
				Make("Check", screen.languageOption);
				Make("Flag", screen.languageOption).AddComponent<MeshRenderer>();
			}
			return screen;
		}

		[Fact]
		public void SavedGermanEndsInEnglishAndAsksForLandingWhileLanguagesAreLocked()
		{
			// A saved German choice is expected to be overridden, so the run ends in English.
			PlayerPrefs.SetString("lang", "German");
			string next = null;
			Engine.LevelLoaded += l => next = l;
			BuildLoading(out _);

			Assert.True(Engine.RunUntil(() => next != null));
			Assert.Equal("Landing", next);
			Assert.Equal("English", LanguageDictionary.currentLanguage);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void WaitingForAChoiceOffersEachLanguageAndSavesTheOneTapped()
		{
			// waitForSelection is static and is set before the screen exists.
			LoadingScreen.waitForSelection = true;
			LoadingScreen screen = BuildLoading(out Camera ui);
			Engine.Run(0.2f);

			GameObject german = GameObject.Find("lang_German");
			Assert.NotNull(german);
			Assert.Equal("Deutsch", german.GetComponentInChildren<UILabel>().text);
			Assert.Equal("English", GameObject.Find("lang_English").GetComponentInChildren<UILabel>().text);

			Engine.Tap(ScreenOf(ui, german.transform.position));
			Assert.Equal("German", PlayerPrefs.GetString("lang"));
			Assert.Equal("German", LanguageDictionary.currentLanguage);
			// Only the tapped option's Check child is active.
			Assert.True(german.transform.Find("Check").gameObject.activeSelf);
			Assert.False(GameObject.Find("lang_English").transform.Find("Check").gameObject.activeSelf);
			LanguageDictionary.currentLanguage = "English";
		}
	}
}
