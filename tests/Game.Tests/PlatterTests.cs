/*
 * Tests platter scripts and small animation helpers by building Animations with named clips,
 * adding AnimationEvents to those clips and running the engine clock. Anim, Ev and On build clips
 * and events, while Playing, Idles and Watch read which clip is on. Build makes a platter of a
 * given kind by reflection and fills its creature and sound fields. Each test then checks clip
 * names, times, speeds, sounds in AudioSource.history and object states at set times.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Engine;
using static Xunit.Assert;

namespace Game.Tests;

public class PlatterTests : HostTest
{
	// Clips on the object's (or a new one's) Animation; the first plays unless auto is false.
	static Animation Anim(object o, float length, string clips, bool auto = true)
	{
		// o is either an existing GameObject or the name for a new one. An Animation already on it
		// is reused, so clips add up across calls.
		GameObject go = o as GameObject ?? Make((string)o);
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		a.playAutomatically = auto;
		// Every clip in one call gets the same length.
		foreach (string n in clips.Split(' ')) a.AddClip(new AnimationClip { name = n, length = length }, n);
		if (auto) a.Play();
		return a;
	}

	/// <summary>
	/// The single parameter p fills whichever event field matches its type and leaves the others at
	/// null or 0: Ev("PlaySound", .1f, 1) sets only intParameter, to 1.
	/// </summary>
	static AnimationEvent Ev(string f, float t, object p = null) => new AnimationEvent { functionName = f, time = t,
		stringParameter = p as string, objectReferenceParameter = p as AudioClip, intParameter = p as int? ?? 0, floatParameter = p as float? ?? 0 };

	static void On(Component c, params AnimationEvent[] evs)
	{
		// The events go on the clip held in the clip property of that object's Animation.
		foreach (AnimationEvent e in evs) c.GetComponent<Animation>().clip.AddEvent(e);
	}

	/// <summary>
	/// Name of the first enabled state, or null when none is on.
	/// </summary>
	static string Playing(Animation a) => a.Cast<AnimationState>().FirstOrDefault(s => s.enabled)?.name;
	static bool Idles(Animation a) => Playing(a)?.StartsWith("idle_") == true;

	static HashSet<string> Watch(Animation a, int frames)
	{
		var seen = new HashSet<string>();
		// Records what plays after each step; a step with nothing playing adds null.
		for (int f = 0; f < frames; f++) { Step(); seen.Add(Playing(a)); }
		return seen;
	}

	// A platter (its intro with the events, a second clip), its creatures and sounds, named by field.
	static MonoBehaviour Build(string kind, params AnimationEvent[] evs)
	{
		using var scene = Scene();
		// A kind of "Lion" finds LionPlatter in the assembly that holds BasePlatter. Its Animation
		// gets an intro clip named after the type and a "second" clip, and the intro plays at
		// once.
		var type = typeof(BasePlatter).Assembly.GetType(kind + "Platter");
		var p = (MonoBehaviour)Anim("Platter", 1, type.Name + " second").gameObject.AddComponent(type);
		On(p, evs);
		foreach (var f in type.GetFields())
		{
			// Each creature is a new object named after its field. It carries every clip a platter
			// calls, with none playing, and an Animation[] field gets two such creatures sharing
			// the name.
			Animation C() => Anim(f.Name, 1, "walk surprised no death attack_1 roar idle_eat idle_1 idle_2 idle_3", false);
			if (f.FieldType == typeof(Animation)) f.SetValue(p, C());
			if (f.FieldType == typeof(Animation[])) f.SetValue(p, new[] { C(), C() });
			// Fields of other types, such as particles or object arrays, stay unset for the tests
			// to fill.
			if (f.FieldType == typeof(AudioClip)) f.SetValue(p, new AudioClip(f.Name, 1));
		}
		return p;
	}

	/// <summary>
	/// Finds creatures by field name; for an array field this returns every member.
	/// </summary>
	static Animation[] Named(string n) => Component.FindObjectsOfType<Animation>().Where(a => a.name == n).ToArray();

	[Fact]
	public void IntroEventsThenRandomIdles()
	{
		var p = (BasePlatter)Build("Base", Ev("PlayAnimation", .1f, "walk"), Ev("PlayAnimation", .6f, "walk"));
		Animation c = p.mCreature, a = p.GetComponent<Animation>();
		// Looping idles keep playing, so watching 400 frames should see all three.
		for (int i = 1; i < 4; i++) c["idle_" + i].wrapMode = WrapMode.Loop;
		Run(.5f);
		// At 0.5 s the intro still plays and the creature walks from the event at 0.1.
		Equal(("BasePlatter", "walk"), (Playing(a), Playing(c)));
		Run(1f); // the walk restarted at .6
		Equal(("second", "walk"), (Playing(a), Playing(c)));
		Superset(new HashSet<string> { "idle_1", "idle_2", "idle_3" }, Watch(c, 400));
	}

	[Theory]
	[InlineData("Croc", "crocs")]
	[InlineData("Lion", "mLion mLion2 mLion3")]
	[InlineData("Gazelle", "mCreature gazelle2 gazelle3")]
	[InlineData("Giraffe", "mCreature giraffe2")]
	[InlineData("Tiger", "mCreature tiger2 tiger3")]
	[InlineData("Zebra", "mCreature mZebra2")]
	public void IntroPairThenStoppedCreaturesIdle(string kind, string idlers)
	{
		var p = Build(kind);
		// Each name is a field, so a row like "crocs" finds both members of the array.
		var herd = idlers.Split(' ').SelectMany(Named).ToArray();
		Run(.3f);
		Equal(kind + "Platter", Playing(p.GetComponent<Animation>()));
		// These walking creatures must be on an idle once the 1-second intro has given way to
		// second.
		foreach (var a in herd) a.Play("walk");
		Run(1.2f);
		Equal("second", Playing(p.GetComponent<Animation>()));
		True(herd.All(Idles));
	}

	[Theory]
	[InlineData("Croc", "PlayAnim2", "mCreature2")]
	[InlineData("Gazelle", "PlayAnimation4", "gazelle4")]
	[InlineData("Giraffe", "PlayAnimation2", "giraffe2")]
	[InlineData("Lion", "PlayAnimation3", "mLion3")]
	[InlineData("Tiger", "PlayAnimation3", "tiger3")]
	[InlineData("Elephant", "ElephantEat", "mCreature", "idle_eat")]
	[InlineData("Zebra", "PlayZebraAnimation", "mZebra2")]
	[InlineData("Rhino", "FireLogs", "logs")]
	[InlineData("Croc", "PlayIdle", "mCreature", "idle_")]
	[InlineData("Gazelle", "PlayIdle5", "gazelle5", "idle_")]
	public void EventPlaysClipOnItsOwnCreature(string kind, string evt, string field, string clip = "walk")
	{
		// The event carries the clip name and should reach only the creature named in the row,
		// which walks by default. PlayIdle and PlayIdle5 pass "idle_", so the played clip need
		// only start with it.
		var p = Build(kind, Ev(evt, .1f, clip));
		Run(.3f);
		var mine = Named(field);
		// Every other Animation must not be playing that clip.
		All(mine, a => StartsWith(clip, Playing(a)));
		All(Component.FindObjectsOfType<Animation>().Except(mine), a => False(a.IsPlaying(clip)));
	}

	[Fact]
	public void ElephantRoarsLateAndSprays()
	{
		var p = (ElephantPlatter)Build("Elephant", Ev("ElephantRoar", .1f), Ev("HideWaterfalls", .2f), Ev("ElephantSpray", .6f), Ev("ShowWaterfalls", .7f));
		(p.elephantSpray = Make("Spray").AddComponent<ParticleSystem>()).Stop();
		// The spray starts stopped so that isPlaying later shows the ElephantSpray event; the
		// single waterfall checks the hide and show events.
		GameObject fall = (p.waterfalls = new[] { Make("Fall") })[0];
		Run(.3f);
		// At 0.3 s the attack is on and the waterfall is hidden, but no sound has played yet
		// although ElephantRoar fired at 0.1.
		Equal(("attack_1", 0, false), (Playing(p.mCreature), AudioSource.history.Count, fall.activeSelf));
		Run(.1f);
		Equal(new[] { p.elephantRoar }, AudioSource.history);
		// At 0.8 s the creature roars and the spray sound is second in the history. The spray
		// plays, and ShowWaterfalls at 0.7 has shown the waterfall again.
		Run(.4f);
		Equal(("roar", p.elephantSprayAudio, true, true), (Playing(p.mCreature), AudioSource.history[1], p.elephantSpray.isPlaying, fall.activeSelf));
	}

	[Fact]
	public void ReversedCubDeathRunsBack()
	{
		var p = (TigerPlatter)Build("Tiger", Ev("PlayAnimation2", .1f, "death"), Ev("ReverseDeath2", .6f));
		Run(.8f);
		// death started at 0.1 and was reversed at 0.6 from about 0.5, so 0.2 s later its time is
		// near 0.3.
		InRange(p.tiger2["death"].time, .25f, .35f);
		Run(.4f);
		True(Idles(p.tiger2));
	}

	/// <summary>
	/// Base plays at pitch 1, the lion's higher roar at 1.5 and the tiger cub's roar at 3; the clip
	/// goes in as objectReferenceParameter.
	/// </summary>
	[Theory]
	[InlineData("Base", "PlayAudio")]
	[InlineData("Lion", "PlayRoarHigher", 1.5f)]
	[InlineData("Tiger", "PlayCubRoar", 3f)]
	public void SoundEventIsHeardAtItsPitch(string kind, string evt, float pitch = 1)
	{
		Build(kind, Ev(evt, .1f, new AudioClip("roar", 1)));
		Run(.2f);
		StartsWith("roar", Single(AudioSource.history).name);
		Equal(pitch, Component.FindObjectsOfType<AudioSource>().Single(a => a.isPlaying).pitch);
	}

	[Fact]
	public void SpookedGazellesRunThenIdle()
	{
		Animation[] g = ((GazellePlatter)Build("Gazelle", Ev("SpookGazelles", .1f))).gazelles;
		Run(.2f);
		// Each gazelle's surprised clip gets a speed between 0.75 and 2. The first gazelle then
		// moves on to "no" and then to an idle, within 2 s each.
		All(g, a => InRange(a["surprised"].speed, .75f, 2f));
		Equal("surprised", Playing(g[0]));
		True(RunUntil(() => g[0].IsPlaying("no"), 2));
		True(RunUntil(() => Idles(g[0]), 2));
	}

	[Fact]
	public void ControllerClipsIdlesAndEvents()
	{
		var s = new[] { new AudioClip("a", 1), new AudioClip("b", 1) };
		Animation a = Anim("Scene", 1, "intro second"), dino = Anim("D0", .5f, "Idle_01 Idle_02 Idle_03 roar", false);
		// P0 and P1 are particle objects, O is an animation object, and D0 and D1 are scene
		// creatures.
		GameObject[] g = { Make("P0"), Make("P1"), Anim("O", 1, "swing", false).gameObject, dino.gameObject, Anim("D1", 1, "roar", false).gameObject };
		var scene = Scene();
		var c = a.gameObject.AddComponent<AnimationController>();
		(c.particleObjects, c.animationObjects, c.sceneCreature, c.soundPool) = (g[..2], g[2..3], g[3..], s);
		(c.particleSpawnPos, c.spawnParticles, c.secondAnimationName) = (new[] { Make("S").transform }, new[] { Prefab("F0"), Prefab("F1") }, "second");
		scene.Dispose();
		// Events on the intro clip play sound 1, turn on particle 1, play object 0 and select
		// creature 1, then roar on it and spawn particles.
		On(c, Ev("PlaySound", .1f, 1), Ev("ActivateParticles", .1f, 1), Ev("PlayAnimationOnObject", .1f, 0), Ev("SetDino", .1f, 1),
			Ev("PlayAnimation", .2f, "roar"), Ev("SpawnParticlesIndex", .1f, 1), Ev("SpawnParticles", .2f, 0));
		// The second clip's events start idle activities at 0.1 and restart the sequence at 0.5:
		// second plays from 1 s, and the intro is back by 1.7 s.
		a["second"].clip.AddEvent(Ev("StartIdleActivities", .1f));
		a["second"].clip.AddEvent(Ev("StartAnimationOver", .5f));
		Run(.3f);
		// After 0.3 s, P1, O and D1 are on and playing, P0 is off, and D0 is not both on and
		// playing. Objects without an Animation count as on when they are active.
		Equal(new[] { false, true, true, false, true }, g.Select(o => o.activeSelf && o.GetComponent<Animation>()?.isPlaying != false));
		Transform fx = c.particleSpawnPos[0].GetChild(0);
		// SpawnParticlesIndex 1 at 0.1 makes the SpawnParticles at 0.2 spawn F1 despite its 0.
		// Sound 1 is heard first and sound 0 after it.
		Equal(("F1(Clone)", s[1], s[0]), (fx.name, AudioSource.history[0], AudioSource.history[1]));
		Run(.9f);
		Equal("second", Playing(a));
		Run(.5f);
		Equal("intro", Playing(a));
		Superset(new HashSet<string> { "Idle_01", "Idle_02", "Idle_03" }, Watch(dino, 120));
		// Unity's object test is false for a destroyed object, so the spawned effect is gone by
		// now.
		False(fx);
	}

	[Fact]
	public void ClipEventsPickObjectAndParticles()
	{
		Animation[] o = { Anim("O0", 1, "wave", false), Anim("O1", 1, "wave", false) };
		var ps = "P0 P1 P2".Split(' ').Select(n => Make(n).AddComponent<ParticleSystem>()).ToArray();
		ps[0].enableEmission = false;
		ps[2].Stop();
		GameObject go = Anim("Fx", 1, "show").gameObject;
		go.AddComponent<AnimationEventParticleToggle>().particles = ps;
		go.AddComponent<AnimPlayParticle>().particleSystem = ps[2];
		using (Scene()) go.AddComponent<AnimationEventPlayAnimOnObject>().animationObjects = o.Select(a => a.gameObject).ToArray();
		// O0 is the current object until SetCurrentAnimationObject 1 at 0.2, so the two wave calls
		// reach different objects. ToggleOn 0 and ToggleOff 1 switch emission for P0 and P1, and
		// PlayParticles starts the stopped P2.
		On(go.transform, Ev("PlayAnimation", .1f, "wave"), Ev("SetCurrentAnimationObject", .2f, 1), Ev("PlayAnimation", .3f, "wave"),
			Ev("ToggleOn", .1f, 0), Ev("ToggleOff", .1f, 1), Ev("PlayParticles", .1f));
		Run(.4f); // O0 waves from .1, O1 from .3
		Equal(new[] { true, false, true }, ps.Select(p => p.enableEmission && p.isPlaying));
		// The two waves started 0.2 s apart.
		InRange(o[0]["wave"].time - o[1]["wave"].time, .15f, .25f);
	}

	[Fact]
	public void ClipSpeedsStartsAndPicks()
	{
		Animation[] h = { Anim("A", 2, "swim fly"), Anim("B", 2, "swim"), Anim("C", 100, "a b c d") };
		using (Scene())
		{
			var s = h[0].gameObject.AddComponent<AnimationSpeedAdjuster>();
			(s.animationSpeeds, s.animationNames) = (new[] { 2f, .5f }, new[] { "fly", "swim" });
			foreach (var a in h[..2]) a.gameObject.AddComponent<StartRandomPosition>();
			h[2].gameObject.AddComponent<RandomizeAnimations>().animationList = new[] { "a", "b", "c" };
		}
		// Speeds apply before the first step, so fly is already at 2.
		Equal(2, h[0]["fly"].speed);
		Step();
		// StartRandomPosition gives each swim a speed from 0.7 to 1.4 and a different start time.
		All(h[..2], a => InRange(a["swim"].speed, .7f, 1.4f));
		NotEqual(h[0]["swim"].time, h[1]["swim"].time);
		// A clip of length 100 never ends within 1200 frames, so any change of clip comes from
		// RandomizeAnimations picking among a, b and c.
		True(Watch(h[2], 1200).Count > 1);
	}

	[Fact]
	public void MatchAnimationFollowsTheOther()
	{
		Animation a = Anim("Fish", 2, "swim"), b = Anim("Shadow", 2, "rest swim");
		a["swim"].time = .5f;
		b.Play("swim");
		b.gameObject.AddComponent<MatchAnimation>().objectToMatch = a.gameObject;
		Run(1f);
		// After a second the shadow has taken the fish's clip and time.
		Equal((a.clip, a["swim"].time), (b.clip, b["swim"].time));
	}

	[Fact]
	public void AudioRepeatCallsAtRandomGaps()
	{
		Animation a = Anim("Bird", 1, "idle_1 idle_2 idle_3 call");
		a.gameObject.AddComponent<AudioSource>();
		var r = a.gameObject.AddComponent<AudioRepeat>();
		(r.delay, r.animToPlay, r.clips) = (1, "call", new[] { new AudioClip("a", .5f) });
		// With a delay of 1, the first call is heard at 4 s and plays call. The bird returns to an
		// idle within a second, and the second call falls between 6.5 and 9.6 s.
		True(RunUntil(() => AudioSource.history.Any(), 5));
		Equal(4, Time.time, .05f);
		Equal("call", Playing(a));
		Run(1f);
		True(Idles(a));
		True(RunUntil(() => AudioSource.history.Count == 2, 5));
		InRange(Time.time, 6.5f, 9.6f);
	}

	[Fact]
	public void PlatterObjectMovesAndTurnsPerAxis()
	{
		Transform t = Make("Log").transform;
		t.localPosition = new Vector3(0, 7, 0);
		using (Scene())
		{
			var p = t.gameObject.AddComponent<PlatterObjectAnimation>();
			// x and z each take 1.01 s, with z delayed by 1 s, and y has a time of 0. Rotation
			// turns y over 1.01 s, and both use a linear curve.
			p.animatePosition = p.animateRotation = true;
			(p.startPos, p.endPos, p.endRot) = (Vector3.up, new Vector3(2, 1, 4), new Vector3(0, 90, 0));
			(p.animationDelay_Pos, p.animationTime_Pos, p.animationTime_Rot) = (Vector3.forward, new Vector3(1.01f, 0, 1.01f), Vector3.up * 1.01f);
			p.animationCurve_Pos = p.animationCurve_Rot = AnimationCurve.Linear(0, 0, 1, 1);
		}
		Run(.5f);
		// At 0.5 s x is halfway to 2, z still waits for its delay, and y keeps its 7.
		InRange(Vector3.Distance(new Vector3(1, 7, 0), t.localPosition), 0, .1f);
		Run(2f);
		// At 2.5 s every axis has finished: y is turned 90, x is at 2 and z at 4.
		Equal(90, t.localEulerAngles.y, 3);
		InRange(Vector3.Distance(new Vector3(2, 7, 4), t.localPosition), 0, .001f);
	}

	[Fact]
	public void ScaleAssetsGrowOverScaleUpTime()
	{
		Transform t = Make("Tree").transform;
		t.localScale = Vector3.one * 2;
		using (Scene())
		{
			var s = Make("Platter").AddComponent<ScaleAssets>();
			(s.scaleObjects, s.delay, s.scaleUpTime) = (new[] { t.gameObject }, 1, 2);
		}
		Run(.9f);
		Equal(Vector3.zero, t.localScale);
		Run(1.1f);
		Equal(.5f, t.localScale.x, .1f);
		Run(1.1f);
		Equal(Vector3.one * 2, t.localScale);
	}

	[Fact]
	public void SpawnPutsParticlesAtSpot()
	{
		var sp = Anim("Log", 1, "chomp").gameObject.AddComponent<SpawnParticles>();
		(sp.spawnPos, sp.particles) = (Make("Mouth").transform, new[] { Prefab("Splash"), Prefab("Dust") });
		// The Spawn event passes 1 to pick Dust, which appears as a child of the platter at the
		// Mouth's position. One of the two sounds plays, at about 0.2 volume.
		sp.spawnPos.position = Vector3.one;
		sp.sounds = new[] { new AudioClip("a", 1), new AudioClip("b", 1) };
		On(sp, Ev("Spawn", .1f, 1));
		Run(.2f);
		Transform fx = sp.transform.GetChild(0);
		Equal(("Dust(Clone)", Vector3.one), (fx.name, fx.position));
		Contains(AudioSource.history.Single(), sp.sounds);
		InRange(sp.GetComponent<AudioSource>().volume, .15f, .25f);
	}

	[Fact]
	public void AfterPufferAttackOtherFishShrinks()
	{
		Animation fish1 = Anim("Puffer", 1, "Attack"), fish2 = Anim("Puffed", 1, "swim");
		Material skin = Make("puffish_Baked", fish1.gameObject).AddComponent<MeshRenderer>().material;
		var pp = Make("Patcher").AddComponent<PufferPatcher>();
		(pp.fish1, pp.fish2) = (fish1, fish2);
		// Once the puffer's attack ends, two frames later the other fish is at a quarter scale and
		// the named child's material is tinted 150/255 grey.
		True(RunUntil(() => !fish1.isPlaying, 1.1f));
		Run(2 / 60f);
		Equal((Vector3.one * .25f, new Color(150f / 255, 150f / 255, 150f / 255)), (fish2.transform.localScale, skin.color));
	}

	[Fact]
	public void AttackShowsClawsAndEffects()
	{
		GameObject e = Make("Effects");
		var atk = Anim("Cam", 1, "shake").gameObject.AddComponent<AttackScreen>();
		atk.doubleVisionScripts = new[] { e.AddComponent<CC_DoubleVision>() };
		(atk.rgbVisionScripts, atk.photoFilterScripts) = (new[] { e.AddComponent<CC_RGBSplit>() }, new[] { e.AddComponent<CC_PhotoFilter>() });
		(atk.clawsAnimation, atk.attackSound) = (Anim("Claws", .5f, "CameraClaws CameraClaws_Back", false), new AudioClip("slash", 1));
		var fx = e.GetComponents<MonoBehaviour>();
		foreach (var m in fx) m.enabled = false;
		// Attack gets 1.5: at 0.2 s the claws play with all three effects on and the slash heard
		// once. The effects stay on at 1.5 s, and by 1.7 s, past 0.1 + 1.5, the claws go back and
		// every effect is off.
		On(atk, Ev("Attack", .1f, 1.5f));
		(string, int) Now() => (Playing(atk.clawsAnimation), fx.Count(m => m.enabled));
		Run(.2f);
		Equal(("CameraClaws", 3), Now());
		Single(AudioSource.history, atk.attackSound);
		Run(1.3f);
		Equal(3, Now().Item2);
		Run(.2f);
		Equal(("CameraClaws_Back", 0), Now());
	}

	[Fact]
	public void ParticlesScaleWithTarget()
	{
		Transform log = Make("Log").transform;
		GameObject fx = Make("Fx");
		var ps = Make("Sparks", fx).AddComponent<ParticleSystem>();
		using (Scene()) fx.AddComponent<ParticleScaleWithTarget>().target = log;
		// Doubling the target's scale gives the sparks size 2 and lifetime 10 after 0.1 s.
		log.localScale = Vector3.one * 2;
		Run(.1f);
		Equal((2f, 10f), (ps.startSize, ps.startLifetime));
	}
}
