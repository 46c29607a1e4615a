/*
 * Checks the localisation layer. LanguageText labels, LanguageTexture images and materials, the
 * flag image and the page previews take their content from the current language. They fall back
 * when a key or resource has no version for it. Res registers textures under resource paths; a
 * language's version is the base name plus _ and the language, as in title and title_German.
 * LanguageDictionary.currentLanguage is static, so the tests set it back to English before they
 * end.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LanguageTests : HostTest
	{
		/// <summary>
		/// Registers a 1x1 texture under path so that lookups find it by name; the returned
		/// instance lets asserts compare identity with Assert.Same.
		/// </summary>
		static Texture2D Res(string path)
		{
			var t = new Texture2D(1, 1);
			Resources.Register(path, t);
			return t;
		}

		static UILabel Text(string key, string shown)
		{
			GameObject go = Make(key);
			UILabel label = go.AddComponent<UILabel>();
			label.text = shown;
			// The label's starting text is what stays when the key has no text for the language,
			// as the theory below shows.
			go.AddComponent<LanguageText>().key = key;
			return label;
		}

		[Fact]
		public void LabelsImagesAndFlagFollowTheLanguage()
		{
			LanguageDictionary.currentLanguage = "German";
			Texture2D title = Res("title"), titleDe = Res("title_German"), flag = Res("flag_German");
			UILabel hint;
			UITexture banner, flagShown;
			Renderer sign;
			using (Engine.Scene())
			{
				hint = Text("Hint", "?");
				// The prefix goes before the translated text, which gives > Tipp in German.
				hint.GetComponent<LanguageText>().prefix = "> ";
				banner = Make("Banner").AddComponent<UITexture>();
				banner.mainTexture = title;
				banner.gameObject.AddComponent<LanguageTexture>();
				sign = Make("Sign").AddComponent<MeshRenderer>();
				sign.material.mainTexture = title;
				sign.gameObject.AddComponent<LanguageTexture>();
				flagShown = Make("Flag").AddComponent<UITexture>();
				flagShown.gameObject.AddComponent<LoadCurrentFlagTexture>();
			}
			// The text and the flag are expected to be set as soon as the scene exists, while both
			// title textures switch only after a step.
			Assert.Equal("> Tipp", hint.text);
			Assert.Same(flag, flagShown.mainTexture);
			Engine.Step();
			Assert.Same(titleDe, banner.mainTexture);
			Assert.Same(titleDe, sign.material.mainTexture);

			LanguageDictionary.currentLanguage = "English";
			// The two static refresh calls push the new language to every live text and texture
			// component, and no logged errors are expected afterwards.
			LanguageText.RefreshAllText();
			LanguageTexture.UpdateAllTextures();
			Assert.Equal("> Hint", hint.text);
			Assert.Same(title, banner.mainTexture);
			Assert.Same(title, sign.material.mainTexture);
			Assert.Empty(Engine.Errors);
		}

		PagePreview Preview(Texture2D[] en, Texture2D[] de)
		{
			PagePreview p = Make("Preview").AddComponent<PagePreview>();
			// The preview's own MeshRenderer shows the current page's texture.
			p.pagePreview = p.gameObject.AddComponent<MeshRenderer>();
			p.pages = en;
			p.pages_German = de;
			return p;
		}

		[Fact]
		public void TappingAPageShowsItFromTheLanguagesPagesOnBothPreviews()
		{
			LanguageDictionary.currentLanguage = "German";
			Texture2D[] en = { Res("p1"), Res("p2") }, de = { Res("p1_German"), Res("p2_German") };
			Camera ui;
			PagePreview manual, sister;
			using (Engine.Scene())
			{
				ui = UICam();
				manual = Preview(en, de);
				sister = Preview(en, de);
				manual.sisterPage = sister;
				// The toggle's change event calls ChangePage on the manual preview only; the
				// sister preview is expected to follow through sisterPage.
				Tappable("Page2", new Vector3(1000, 0, 0)).AddComponent<UIToggle>().onChange.Add(new EventDelegate(manual, "ChangePage"));
			}
			Engine.Run(0.3f);
			// Before any tap, the first German page is shown.
			Assert.Same(de[0], manual.pagePreview.material.mainTexture);

			Engine.Tap(ScreenOf(ui, new Vector3(1000, 0, 0)));
			Assert.Same(de[1], manual.pagePreview.material.mainTexture);
			Assert.Same(de[1], sister.pagePreview.material.mainTexture);
			LanguageDictionary.currentLanguage = "English";
		}

		[Theory]
		[InlineData("German", "Hint", "Tipp")]
		[InlineData("German", "FunFact", "kept")]
		[InlineData("English", "NoSuchKey", "kept")]
		[InlineData("Klingon", "Hint", "kept")]
		public void AKeyWithNoTextForTheLanguageKeepsTheLabel(string language, string key, string shown)
		{
			LanguageDictionary.currentLanguage = language;
			UILabel label;
			using (Engine.Scene()) label = Text(key, "kept");
			Assert.Equal(shown, label.text);
			LanguageDictionary.currentLanguage = "English";
		}

		[Theory]
		[InlineData("English", "title", true, "title")]
		[InlineData("German", "title", true, "title_German")]
		[InlineData("German", "title", false, "title")]
		[InlineData("English", "title_German", true, "title")]
		[InlineData("German", "title_German", true, "title_German")]
		public void GetTextureLoadsTheLanguagesVersionOfTheBaseName(string language, string asked, bool localised, string got)
		{
			// The base title always exists, and the German one only when localised is true.
			Res("title");
			if (localised) Res("title_German");
			LanguageDictionary.currentLanguage = language;
			Assert.Equal(got, LanguageDictionary.GetTexture(asked).name);
			LanguageDictionary.currentLanguage = "English";
		}
	}
}
