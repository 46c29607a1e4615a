/*
 * Checks that node labels look up their text by category and subcategory, that a NodeInfo whose
 * names disagree with its stored indexes takes its names back from those indexes, and that the
 * label button hides or shows every LabelToggle while switching the creature between Pose and
 * Idle. Build sets up the button, two labels, the creature and its override object, which both
 * toggle facts then read.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LabelTests : HostTest
	{
		[Theory]
		[InlineData("Heart", "Valve", "Text")]
		[InlineData("Heart", "Wall", "More")]
		[InlineData("none", "none", "")]
		public void ALabelReadsItsDefinitionFromTheDataFile(string cat, string sub, string text)
		{
			// The label gets its NodeInfo after creation, and its info text is expected to follow
			// the category pair; the unknown pair none/none yields the empty string.
			LabelNode label = new GameObject("Label").AddComponent<LabelNode>();
			label.nInfo = new NodeInfo { category = cat, subCategory = sub };
			Assert.Equal(text, label.info);
		}

		/// <summary>
		/// Each row gives names that disagree with their indexes. For example, Lungs/1 with Wall/0
		/// is expected to become Heart/Wall with text More, so the indexes decide and not the
		/// names. Index 0 of the categories is Heart, as the second row shows. Indexes 9/9 still
		/// resolve to Heart/Wall, and Lungs/0 with Wall/2 resolves to none/none with empty text.
		/// </summary>
		[Theory]
		[InlineData("Lungs", 1, "Wall", 0, "Heart", "Wall", "More")]
		[InlineData("Heart", 0, "Aorta", 1, "Heart", "Valve", "Text")]
		[InlineData("Lungs", 9, "Aorta", 9, "Heart", "Wall", "More")]
		[InlineData("Lungs", 0, "Wall", 2, "none", "none", "")]
		public void AStaleCategoryIsRepairedFromItsIndex(string cat, int intCat, string sub, int intSub, string newCat, string newSub, string text)
		{
			var info = new NodeInfo { category = cat, intCat = intCat, subCategory = sub, intSub = intSub };
			// definition is read first, and the name checks that follow expect the repaired values
			// after that read.
			Assert.Equal(text, info.definition);
			Assert.Equal(newCat, info.category);
			Assert.Equal(newSub, info.subCategory);
		}

		/// <summary>
		/// Shared by the two toggle facts and filled by Build.
		/// </summary>
		GameObject button, labelsOverride;
		LabelToggle[] labels;
		Animation creature;

		void Build()
		{
			// Labels are switched on before the scene is built, because isShowing is static and
			// would otherwise carry over whatever an earlier test left.
			LabelToggle.ToggleLabels(true);
			using (Engine.Scene())
			{
				UICam();
				button = Tappable("Labels", new Vector3(1000, 0, 0));
				button.AddComponent<LabelToggleButton>();
				labels = new[] { Make("Fin").AddComponent<LabelToggle>(), Make("Tail").AddComponent<LabelToggle>() };
				creature = Make("Creature").AddComponent<Animation>();
				// Both clips loop, so IsPlaying stays true for whichever one the toggle chose.
				foreach (string n in new[] { "Pose", "Idle" })
					creature.AddClip(new AnimationClip { name = n, wrapMode = WrapMode.Loop }, n);
				labelsOverride = Make("Override");
				// The force-animation component is told which object gates it; the last fact
				// deactivates that object.
				creature.gameObject.AddComponent<LabelToggleForceAnimation>().labelsOverride = labelsOverride;
			}
			Engine.Step();
		}

		[Fact]
		public void TheLabelButtonHidesAndShowsTheLabelsAndPosesTheCreature()
		{
			Build();
			// The first tap starts from the showing state set in Build: each label object goes
			// inactive and the creature plays Idle.
			Engine.Tap(new Vector2(640, 360));
			Assert.False(LabelToggle.isShowing);
			Assert.All(labels, l => Assert.False(l.gameObject.activeSelf));
			Assert.True(creature.IsPlaying("Idle"));

			// A second tap restores the labels and plays Pose, and the button's UIToggle value
			// reads true.
			Engine.Tap(new Vector2(640, 360));
			Assert.True(LabelToggle.isShowing);
			Assert.All(labels, l => Assert.True(l.gameObject.activeSelf));
			Assert.True(creature.IsPlaying("Pose"));
			Assert.True(button.GetComponent<UIToggle>().value);
		}

		[Fact]
		public void WithoutItsOverrideTheCreatureIdlesThoughLabelsShow()
		{
			Build();
			// Only the override is turned off. Labels stay showing, yet the creature is expected
			// to idle, so Pose depends on the override being active.
			labelsOverride.SetActive(false);
			Engine.Step();
			Assert.True(LabelToggle.isShowing);
			Assert.True(creature.IsPlaying("Idle"));
		}
	}
}
