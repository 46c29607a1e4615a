/*
 * Tests for the book viewer, run in a simulated engine. Build assembles a closed viewer with its
 * UI widgets, a three-page book of data nodes, and prefabs registered under one resource path per
 * creature and mode. Open sets a page, steps the engine and can send the viewer a message; the
 * tests then check labels, the objects cloned under the pivot, audio, and other static state. Each
 * test calls Build first, because the fields v, ui, book and vert are only set there.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ViewerTests : HostTest
	{
		/// <summary>
		/// Viewer under test; Toggle reads it, so it must be assigned before any toggle is wired.
		/// </summary>
		Viewer v;
		Camera ui;
		/// <summary>
		/// The three nodes in page order; Open uses the array index as the page number.
		/// </summary>
		DataNode[] book;
		/// <summary>
		/// Vertical panel whose title, description and button colours are expected to mirror the
		/// viewer's.
		/// </summary>
		ViewerVerticalInfoPanel vert;

		/// <summary>
		/// Makes a named child of parent and adds T to it in one call.
		/// </summary>
		static T Add<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();
		/// <summary>
		/// A button sprite with a child widget named Text.
		/// </summary>
		static UISprite Btn(string n, GameObject p) { UISprite s = Add<UISprite>(n, p); Add<UIWidget>("Text", s.gameObject); return s; }
		/// <summary>
		/// The description label sits under an object with a UIPanel and a UIScrollView, and
		/// carries its own BoxCollider.
		/// </summary>
		static UILabel Desc(GameObject p)
		{
			GameObject s = Make("Scroll", p);
			s.AddComponent<UIPanel>();
			s.AddComponent<UIScrollView>();
			UILabel l = Add<UILabel>("Desc", s);
			l.gameObject.AddComponent<BoxCollider>();
			return l;
		}
		/// <summary>
		/// A null call leaves the toggle unwired; otherwise each value change invokes that viewer
		/// method by name.
		/// </summary>
		UIToggle Toggle(string n, GameObject p, string call)
		{
			UIToggle t = Add<UIToggle>(n, p);
			if (call != null) t.onChange.Add(new EventDelegate(v, call));
			return t;
		}

		/// <summary>
		/// Registers go under path so that resource loads by that path return it, and returns go so
		/// calls can be chained.
		/// </summary>
		static GameObject Prefab(string path, GameObject go)
		{
			Resources.Register(path, go);
			return go;
		}

		// The book's viewer as the scene holds it (closed), its three pages, and the prefabs they load.
		void Build()
		{
			// Joystick.inUse and the label toggle are static and carry over between tests, so they
			// are reset before each build.
			Joystick.inUse = false;
			LabelToggle.ToggleLabels(true);
			foreach (string n in new[] { "Orca", "Great White Shark", "Loggerhead Sea Turtle" })
			{
				// Each creature gets prefabs under five paths: platter (the scene), toy (the
				// model), be it, skeleton and joystick. Clones appear under the pivot as "<prefab
				// name>(Clone)", which is how Pivot finds them. The scene's AudioSource is the one
				// whose volume the voiceover test checks.
				Prefab("_Viewer_Platter/" + n, Engine.Prefab(n + " scene")).AddComponent<AudioSource>();
				// The model carries a tappable Fin label with a toggle, a collider and text, used
				// by the label tests.
				GameObject label = Make("Fin", Prefab("_Viewer_Toy/" + n, Engine.Prefab(n + " model")));
				label.AddComponent<LabelNode>().nInfo = new NodeInfo { category = "Orca", subCategory = "Q0" };
				label.AddComponent<UIToggle>();
				label.AddComponent<LabelToggle>();
				label.AddComponent<BoxCollider>();
				Add<UILabel>("Text", label).text = "Fin";
				Prefab("_Viewer_BeIt/" + n, Engine.Prefab(n + " be it"));
				Prefab("_Viewer_Skeleton/" + n, Engine.Prefab(n + " skeleton"));
				// The swimmer shown in zoom has Idle and Move_01 clips; the zoom test expects
				// Move_01 to play while the joystick is held.
				GameObject joy = Prefab("_Viewer_Joystick/" + n, Engine.Prefab(n + " swimmer"));
				joy.AddComponent<ViewerJoystickCreature>();
				Animation anim = Add<Animation>("Body", joy);
				anim.AddClip(new AnimationClip { name = "Idle", wrapMode = WrapMode.Loop }, "Idle");
				anim.AddClip(new AnimationClip { name = "Move_01", wrapMode = WrapMode.Loop }, "Move_01");
			}
			using (Engine.Scene())
			{
				// Orthographic UI camera of size 1; ScreenOf maps world positions through it to
				// the screen points used for taps.
				ui = UICam();
				ui.orthographic = true;
				ui.orthographicSize = 1;
				GameObject root = Make("Viewer");
				root.transform.position = new Vector3(1000, 0, 0);
				root.transform.localScale = Vector3.one / 360;
				v = root.AddComponent<Viewer>();
				root.AddComponent<AudioSource>();
				v.showSkeletons = true;
				v.uiCam = ui;
				v.uir = root.AddComponent<UIRoot>();
				v.nameAudioSource = Add<AudioSource>("Name", root);
				v.nameLabel = Add<UILabel>("Title", root);
				v.descriptionHeaderLabel = Add<UILabel>("Header", root);
				v.descriptionLabel = Desc(root);
				v.modelBtnSprite = Btn("Model", root);
				v.sceneBtnSprite = Btn("Scene", root);
				GameObject pivot = Make("Pivot", root);
				v.objectPivot = pivot.transform;
				pivot.AddComponent<PositionByScreen>();
				pivot.AddComponent<BoxCollider>();
				// The voiceover test expects the scene sound at 0.8 after playback and at 0.08
				// during it, which is this placeholder's volume and a tenth of it.
				Add<AudioSource>("Placeholder", pivot).volume = 0.8f;
				v.infoPanels = Make("Info", root);
				v.camPanel = Make("Cam", root);
				v.bgPanel = Make("Bg", root);
				v.recordButton = Make("Record", root);
				v.recordButtonEye = Make("Eye", root);
				v.audioPlaybackButton = new[] { Btn("Play", root).gameObject };
				v.audioButtons = new[] { Make("Audio", root) };
				v.videoBtnSprite = new[] { Btn("Video", root).gameObject };
				v.labelToggleButtons = new[] { Make("Labels", root) };
				// One empty array is shared by all three fields.
				v.zoomToggleObjects = v.zoomToggleOnObjects = v.arrows = new GameObject[0];
				UIToggle beIt = Toggle("Toggle_BeIt", root, null);
				// Be it is reached through UIButton.onClick rather than onChange, so Click, which
				// sends OnClick, triggers ToggleBeIt.
				beIt.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(v, "ToggleBeIt"));
				v.toggle_BeIt = beIt;
				v.toggle_Model = Toggle("Toggle_Model", root, null);
				// All three skeleton toggles call the same viewer method.
				v.toggle_Skeleton = Toggle("Skeleton", root, "ToggleSkeleton");
				v.toggle_Skeleton_ModelMode = Toggle("SkeletonM", root, "ToggleSkeleton");
				v.toggle_Skeleton_ModelModeVertical = Toggle("SkeletonV", root, "ToggleSkeleton");
				v.frontCamToggle = Toggle("Front", root, "FrontCamera");
				// The joystick creature's bounds run from -50 to 50 on each axis; the zoom test
				// expects the pivot to stop at y 50 when dragged up.
				v.joystickCreatureBottomLeft = Make("BL", root).transform;
				v.joystickCreatureBottomLeft.localPosition = new Vector3(-50, -50, 0);
				v.joystickCreatureTopRight = Make("TR", root).transform;
				v.joystickCreatureTopRight.localPosition = new Vector3(50, 50, 0);
				Joystick stick = Add<Joystick>("Joystick", root);
				v.zoomJoystick = stick.gameObject;
				// The test presses at this joystick's screen position, and the 100 by 100 collider
				// is what catches that press.
				stick.transform.localPosition = new Vector3(300, -300, 0);
				stick.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				stick.dPadCenter = Add<UISprite>("Center", stick.gameObject);
				// Background and centre are the same sprite.
				stick.dPadBackground = stick.dPadCenter;
				stick.fingerAnimation = Make("Finger", stick.gameObject);
				vert = Add<ViewerVerticalInfoPanel>("Vertical", root);
				vert.viewer = v;
				vert.nameLabel = Add<UILabel>("Title", vert.gameObject);
				vert.descriptionHeaderLabel = Add<UILabel>("Header", vert.gameObject);
				vert.descriptionLabel = Desc(vert.gameObject);
				vert.modelBtnSprite = Btn("Model", vert.gameObject);
				vert.sceneBtnSprite = Btn("Scene", vert.gameObject);
				// The viewer starts closed; the first test checks that Open activates it.
				root.SetActive(false);

				GameObject page = Make("Book");
				v.bookMode = page.AddComponent<TapMeBookMode>();
				// Each name doubles as model prefab, scene prefab and title, so the viewer's loads
				// resolve to the prefabs registered above, such as "_Viewer_Platter/Orca".
				book = new[] { "Orca", "Great White Shark", "Loggerhead Sea Turtle" }.Select(n =>
				{
					DataNode d = Add<DataNode>(n, page);
					d.modelPrefab = d.scenePrefab = d.title = n;
					d.funFactKey = n + "_Q0H";
					d.videoName = n;
					d.hasSkeleton = true;
					d.nameAudio = new AudioClip(n, 1);
					d.audioFunFact = new AudioClip(n + " fact", 5);
					return d;
				}).ToArray();
				v.bookMode.nodes = book;
				// Picture sharing and music are reached later through
				// SocialPictureSharing.instance and AppMusic.i. The share prompt starts hidden so
				// that the picture test can see it appear.
				Add<ARCameraController>("AR Camera", page);
				SocialPictureSharing share = Add<SocialPictureSharing>("Share", page);
				share.sharePrompt = Make("Prompt", share.gameObject);
				share.sharePrompt.SetActive(false);
				Add<AppMusic>("Music", page).music = Add<AudioSource>("Source", page);
			}
			Engine.Step();
		}

		/// <summary>
		/// Returns null when no clone of that prefab exists, which lets tests assert that a mode's
		/// object was never loaded.
		/// </summary>
		GameObject Pivot(string name) => v.objectPivot.Find(name + "(Clone)")?.gameObject;

		/// <summary>
		/// One step after SetNode lets the viewer open and load the page before any message is
		/// sent, and a second step lets that message take effect.
		/// </summary>
		void Open(int page, string call = null)
		{
			Viewer.SetNode(book[page]);
			Engine.Step();
			if (call != null) v.SendMessage(call);
			Engine.Step();
		}

		/// <summary>
		/// Simulates an NGUI click and runs one frame.
		/// </summary>
		void Click(Component c)
		{
			c.SendMessage("OnClick");
			Engine.Step();
		}

		[Fact]
		public void OpeningANodeShowsItsTitleFunFactAndScene()
		{
			Build();
			Open(0);

			Assert.True(v.gameObject.activeSelf);
			Assert.Equal("Orca", v.nameLabel.text);
			Assert.StartsWith("The orca", v.descriptionLabel.text);
			Assert.Equal("Fun Fact", v.descriptionHeaderLabel.text);
			// Scene is the default mode, and the model is not instantiated at all.
			Assert.True(Pivot("Orca scene").activeSelf);
			Assert.Null(Pivot("Orca model"));
			Assert.Contains(book[0].nameAudio, AudioSource.history);
			Assert.True(v.audioButtons[0].activeSelf);
			Assert.Equal(v.descriptionLabel.text, vert.descriptionLabel.text);
			Assert.Equal("Orca", vert.nameLabel.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheModelButtonShowsTheModelWithItsLabelsAndTheSceneButtonTheScene()
		{
			Build();
			Open(0, "OnSelectModel");
			Assert.True(Pivot("Orca model").activeSelf);
			Assert.Null(Pivot("Orca scene"));
			Assert.True(v.labelToggleButtons[0].activeSelf);
			// The vertical panel colours the selected mode's button white.
			Assert.Equal(Color.white, vert.modelBtnSprite.color);

			v.SendMessage("OnSelectScene");
			Engine.Step();
			Assert.True(Pivot("Orca scene").activeSelf);
			Assert.Null(Pivot("Orca model"));
			Assert.False(v.labelToggleButtons[0].activeSelf);
			Assert.Equal(Color.white, vert.sceneBtnSprite.color);

			// The chosen mode stays on the next page.
			v.SendMessage("OnSelectModel");
			// The model mode is chosen and the page turned without a step in between, so the mode
			// is kept across NextViewer.
			v.NextViewer();
			Engine.Step();
			Assert.True(Pivot("Great White Shark model").activeSelf);
			Assert.Null(Pivot("Great White Shark scene"));
		}

		[Fact]
		public void NextAndLastTurnThePagesOfTheBook()
		{
			Build();
			Open(1);
			// The title updates without a step, but the scene shows only after one: from page 1,
			// Next goes to 2 and two Lasts go back to 0.
			v.NextViewer();
			Assert.Equal("Loggerhead Sea Turtle", v.nameLabel.text);
			v.LastViewer();
			v.LastViewer();
			Engine.Step();
			Assert.Equal("Orca", v.nameLabel.text);
			Assert.True(Pivot("Orca scene").activeSelf);
		}

		[Theory]
		[InlineData(0, "LastViewer")]
		[InlineData(2, "NextViewer")]
		public void PastEitherEndOfTheBookTheViewerStaysOnItsPage(int page, string call)
		{
			Build();
			// Last on page 0 and Next on page 2 leave the page unchanged, with no wrap-around and
			// no errors.
			Open(page, call);
			Assert.Equal(book[page].title, v.nameLabel.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TappingALabelOnAPageOpensItsNodeOnTheLabel()
		{
			Build();
			// The label is placed under page 1's node, so opening it shows that page with the
			// label's text as header.
			LabelNode gill = Add<LabelNode>("Gill", book[1].gameObject);
			gill.nInfo = new NodeInfo();
			Add<UILabel>("Text", gill.gameObject).text = "Gill";
			Engine.Step();

			Viewer.SetNodeLabel(gill);
			Engine.Step();
			Assert.Equal("Great White Shark", v.nameLabel.text);
			Assert.Equal("Gill", v.descriptionHeaderLabel.text);
			Assert.False(v.audioPlaybackButton[0].activeSelf);
		}

		[Fact]
		public void ALabelOnTheModelShowsItsDescriptionAndAgainTheFunFact()
		{
			Build();
			Open(0, "OnSelectModel");
			GameObject fin = Pivot("Orca model").transform.Find("Fin").gameObject;
			// Taps aim at the fin's screen position under the UI camera; a second tap deselects it
			// and restores the fun fact.
			Vector2 at = ScreenOf(ui, fin.transform.position);

			Engine.Tap(at);
			Assert.Equal("Fin", v.descriptionHeaderLabel.text);
			Assert.StartsWith("The Orca is the largest", v.descriptionLabel.text);
			Assert.False(v.audioPlaybackButton[0].activeSelf);
			Assert.True(fin.GetComponent<UIToggle>().value);

			Engine.Tap(at);
			Assert.Equal("Fun Fact", v.descriptionHeaderLabel.text);
			Assert.StartsWith("The orca", v.descriptionLabel.text);
			Assert.True(v.audioPlaybackButton[0].activeSelf);
			Assert.False(fin.GetComponent<UIToggle>().value);

			// Labels hidden while one is chosen: it lets go and the fun fact returns.
			Engine.Tap(at);
			LabelToggle.ToggleLabels(false);
			Engine.Step();
			Assert.Equal("Fun Fact", v.descriptionHeaderLabel.text);
			Assert.False(fin.GetComponent<UIToggle>().value);
			Assert.False(fin.activeSelf);
			LabelToggle.ToggleLabels(true);
		}

		[Fact]
		public void ZoomShowsTheSwimmerThatTheJoystickMovesWithinItsBoundsUntilZoomEnds()
		{
			Build();
			Open(0, "EnlargeZoom");
			GameObject swimmer = Pivot("Orca swimmer");
			Assert.True(swimmer.activeSelf);
			Assert.False(v.infoPanels.activeSelf);
			Assert.True(v.camPanel.activeSelf);
			Assert.False(LabelToggle.isShowing);

			Input.PressMouse(ScreenOf(ui, v.zoomJoystick.transform.position));
			Engine.Step();
			// Pushes up and right by 100 pixels for one second; the pivot ends clamped at the
			// top-right bound, y 50.
			Input.MoveMouse((Vector2)Input.mousePosition + new Vector2(100, 100));
			Engine.Run(1);
			Assert.Equal(50, v.objectPivot.localPosition.y, 3);
			// Tilted back while going up, then turned about its own up axis, which stays put.
			Assert.True(Vector3.Distance(Quaternion.Euler(-30, 0, 0) * Vector3.up, v.objectPivot.up) < 0.001f);
			Assert.True(Vector3.Angle(Quaternion.Euler(-30, 0, 0) * Vector3.forward, v.objectPivot.forward) > 44);
			Assert.True(swimmer.GetComponentInChildren<Animation>().IsPlaying("Move_01"));
			Input.ReleaseMouse();
			Engine.Step();

			v.SendMessage("ResetZoom");
			Engine.Step();
			Assert.False(swimmer.activeSelf);
			Assert.True(Pivot("Orca scene").activeSelf);
			Assert.True(v.infoPanels.activeSelf);
			Assert.True(LabelToggle.isShowing);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void InZoomBeItAndSkeletonTakeTheSwimmersPlace()
		{
			Build();
			Open(0, "EnlargeZoom");
			Click(v.toggle_BeIt);
			Assert.True(Pivot("Orca be it").activeSelf);
			Assert.False(Pivot("Orca swimmer").activeSelf);
			Assert.False(v.zoomJoystick.activeSelf);

			Click(v.toggle_Skeleton);
			Assert.True(Pivot("Orca skeleton").activeSelf);
			Assert.False(Pivot("Orca scene").activeSelf);
			Assert.Empty(Engine.Errors);
			// Zoom hides the labels, so they are shown again for the tests that follow.
			LabelToggle.ToggleLabels(true);
		}

		[Fact]
		public void DragTurnsTheModelAndPinchScalesIt()
		{
			Build();
			Open(0);
			// A 320 pixel drag to the right leaves the yaw at 270, that is 90 degrees to the left.
			Engine.Drag(new Vector2(100, 360), new Vector2(420, 360));
			Assert.Equal(270, v.objectPivot.eulerAngles.y, 1);
			FingerGestures.Pinch(new Vector2(100, 300), new Vector2(300, 400), 250, 250);
			Assert.Equal(1.5f, v.objectPivot.localScale.x, 3);
		}

		[Theory]
		[InlineData(1280, 720, 100, 5000, 4f)]
		[InlineData(1280, 720, 100, -5000, 0.1f)]
		[InlineData(720, 1280, 1000, 5000, 2f)]
		[InlineData(1280, 720, 1000, 500, 1f)]
		public void PinchScalesWithinTheOrientationsBoundsAndNotOverTheInfoPanel(int w, int h, float at, float delta, float scale)
		{
			// The screen size is set before Build so that the viewer sees this orientation.
			Screen.width = w;
			Screen.height = h;
			Build();
			Open(0);
			FingerGestures.Pinch(new Vector2(at, at), new Vector2(at, at), delta);
			Assert.Equal(scale, v.objectPivot.localScale.x, 3);
		}

		[Theory]
		[InlineData(100, 335)]
		[InlineData(1000, 315)]
		[InlineData(-1000, 45)]
		public void BeItTurnsNoMoreThan45DegreesEitherWay(float dx, float yaw)
		{
			Build();
			Open(0, "EnlargeZoom");
			Click(v.toggle_BeIt);
			Engine.Drag(new Vector2(100, 360), new Vector2(100 + dx, 360));
			Assert.Equal(yaw, v.objectPivot.localEulerAngles.y, 1);
			LabelToggle.ToggleLabels(true);
		}

		[Fact]
		public void VoiceoverPlaysTheFunFactAndLowersTheOtherSounds()
		{
			Build();
			Open(0, "OnPlayVoiceover");
			AudioSource scene = Pivot("Orca scene").GetComponent<AudioSource>();
			Assert.True(v.GetComponent<AudioSource>().isPlaying);
			Assert.Equal(book[0].audioFunFact, v.GetComponent<AudioSource>().clip);
			Assert.Equal(0.08f, scene.volume, 3);
			// Music drops to 0.25 while the voiceover plays and returns to 0.75 once it stops.
			Assert.Equal(0.25f, AppMusic.i.music.volume);

			v.SendMessage("OnPlayVoiceover");
			Engine.Step();
			Assert.False(v.GetComponent<AudioSource>().isPlaying);
			Assert.Equal(0.8f, scene.volume, 3);
			Assert.Equal(0.75f, AppMusic.i.music.volume);

			v.SendMessage("OnSelectTitle");
			// The title's name clip starts playing with no engine step.
			Assert.True(v.nameAudioSource.isPlaying);
			Assert.Equal(book[0].nameAudio, v.nameAudioSource.clip);
		}

		[Fact]
		public void TheVideoButtonPlaysTheNodesMovieEachTime()
		{
			Build();
			Open(0, "OnSelectVideo");
			Engine.Run(0.2f);
			v.SendMessage("OnSelectVideo");
			Engine.Run(0.2f);
			// Each press plays "Videos/<videoName>.m4v" again, and the screen is back to
			// AutoRotation afterwards.
			Assert.Equal(new[] { "Videos/Orca.m4v", "Videos/Orca.m4v" }, Handheld.moviesPlayed);
			Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		}

		[Fact]
		public void InZoomThePlayerRecordsTakesAPictureAndTurnsToTheFrontCamera()
		{
			Build();
			Open(0, "EnlargeZoom");
			Assert.True(v.recordButton.activeSelf);
			v.RecordGameplay();
			Engine.Step();
			Assert.True(Everyplay.IsRecording());
			Assert.True(v.recordButtonEye.activeSelf);
			// The second press stops the recording, hides the eye and shows one sharing modal.
			v.RecordGameplay();
			Engine.Run(0.1f);
			Assert.False(v.recordButtonEye.activeSelf);
			Assert.Equal(1, Everyplay.sharingModalsShown);

			v.SendMessage("OnTakePicture");
			Engine.Step();
			// The picture is written to picture.png in the persistent data path, and the share
			// prompt appears.
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "picture.png")));
			Assert.True(SocialPictureSharing.instance.sharePrompt.activeSelf);

			Click(v.frontCamToggle);
			Assert.Equal(Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT, Vuforia.CameraDevice.Instance.GetCameraDirection());

			// Leaving zoom stops a recording (and offers it) and goes back to the rear camera.
			v.RecordGameplay();
			Engine.Step();
			v.SendMessage("ResetZoom");
			Engine.Run(0.1f);
			Assert.False(Everyplay.IsRecording());
			Assert.Equal(2, Everyplay.sharingModalsShown);
			Assert.Equal(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK, Vuforia.CameraDevice.Instance.GetCameraDirection());
		}

		[Fact]
		public void ClosingHidesTheViewerRestoresTheMusicAndTheNextOpeningShowsTheScene()
		{
			Build();
			Open(0, "OnSelectModel");
			v.SendMessage("OnPlayVoiceover");
			v.SendMessage("OnCloseViewer");
			Engine.Step();
			Assert.False(Viewer.isActive);
			// Closing the viewer clears the description; reopening after it was left in model mode
			// shows the scene again.
			Assert.Empty(v.descriptionLabel.text);
			Assert.Equal(0.75f, AppMusic.i.music.volume);

			Open(1);
			Assert.True(Pivot("Great White Shark scene").activeSelf);
		}
	}
}
