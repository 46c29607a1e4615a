/*
 * Exercises the quiz screen built by Quiz() and its saved file of answered questions. Each test
 * sets a question by creature and index, taps answers through the UI camera, and uses NextRun to
 * reset the engine and static state so only the saved file carries over. Saved writes records
 * straight into that file, including bad and partial ones, to check that loading keeps what it
 * can.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuizTests : HostTest
	{
		Camera ui;

		/// <summary>
		/// xUnit builds a new instance for each test, so this clears the static answered list and
		/// the language before every test.
		/// </summary>
		public QuizTests()
		{
			DTQuestions.answeredQuestions = null;
			LanguageDictionary.currentLanguage = "English";
		}

		/// <summary>
		/// Child order matters: Content is made first so Content() finds it as child 0, and the win
		/// panel comes after it. The four answers sit two units apart on x, from 997 to 1003, so a
		/// tap reaches only one collider.
		/// </summary>
		DTQuestions Quiz()
		{
			DTQuestions quiz;
			using (Engine.Scene())
			{
				ui = UICam();
				quiz = Make("Quiz").AddComponent<DTQuestions>();
				GameObject content = Make("Content", quiz.gameObject);
				quiz.winPanel = Make("Win", quiz.gameObject).AddComponent<UIPanel>();
				quiz.questionLabel = Make("Question", content).AddComponent<UILabel>();
				quiz.hintPanel = Make("Hint", content);
				quiz.hintPanel.SetActive(false);
				quiz.hintLabel = Make("HintLabel", quiz.hintPanel).AddComponent<UILabel>();
				quiz.answers = new DTAnswer[4];
				for (int i = 0; i < 4; i++)
				{
					quiz.answers[i] = Tappable("Answer" + i, new Vector3(997 + 2 * i, 0, 0), content).AddComponent<DTAnswer>();
					Make("Label", quiz.answers[i].gameObject).AddComponent<UILabel>();
					quiz.answers[i].done = Make("Done", quiz.answers[i].gameObject);
					quiz.answers[i].goodSound = new AudioClip("good", 1f);
					quiz.answers[i].badSound = new AudioClip("bad", 1f);
				}
			}
			return quiz;
		}

		// The app's next run: the static list starts afresh and the quiz reads what this one saved.
		DTQuestions NextRun()
		{
			// Resetting with the persistent data path keeps the saved questions file across the
			// reset.
			Engine.Reset(Application.persistentDataPath);
			DTQuestions.answeredQuestions = null;
			return Quiz();
		}

		static GameObject Content(DTQuestions quiz) => quiz.transform.GetChild(0).gameObject;

		/// <summary>
		/// Taps whichever answer is marked good, since the answers are shuffled.
		/// </summary>
		void Answer(DTQuestions quiz) => Engine.Tap(ScreenOf(ui, quiz.answers.Single(a => a.isGood).transform.position));

		// Records as an earlier run saved them (a char count, the chars, the index), then the bytes given.
		static void Saved(byte[] tail, params (string cat, int idx)[] records)
		{
			using (var w = new BinaryWriter(File.Open(DTQuestions.SAVED_QUESTIONS_PATH, FileMode.Append)))
			{
				foreach (var r in records) { w.Write(r.cat.Length); w.Write(r.cat.ToCharArray()); w.Write(r.idx); }
				w.Write(tail);
			}
		}

		[Fact]
		public void QuestionShowsShuffledAnswersAndOnlyTheGoodOneClosesIt()
		{
			DTQuestions quiz = Quiz();
			DTQuestions.SetQuestion("Orca", 2);
			Assert.True(Content(quiz).activeSelf);
			Assert.Equal("Orcas hunt in large groups that can consist of up to 40 whales! What are these groups called?", quiz.questionLabel.text);
			// Labels get the letters a to d in order whatever the shuffle; the option text starts
			// after their three-character prefix.
			Assert.Equal("abcd", string.Concat(quiz.answers.Select(a => a.label.text[0])));
			Assert.Equal(new[] { "Flock.", "Pack.", "Pods.", "Troop." }, quiz.answers.Select(a => a.label.text.Substring(3)).OrderBy(t => t));
			DTAnswer good = quiz.answers.Single(a => a.isGood);
			Assert.EndsWith("Pods.", good.label.text);

			// A wrong answer shows the hint and leaves the question open and locked.
			Engine.Tap(ScreenOf(ui, quiz.answers.First(a => !a.isGood).transform.position));
			Assert.True(quiz.hintPanel.activeSelf);
			Assert.StartsWith("A group of Orcas", quiz.hintLabel.text);
			Assert.True(Content(quiz).activeSelf);
			Assert.False(DTQuestions.IsUnlocked("Orca", 2));

			Engine.Tap(ScreenOf(ui, good.transform.position));
			Assert.False(Content(quiz).activeSelf);
			Assert.True(DTQuestions.IsUnlocked("Orca", 2));
			Assert.Equal(1f, quiz.winPanel.alpha);
			// The sound history shows the bad clip from the first tap, then the good one.
			Assert.Equal(new[] { "bad", "good" }, AudioSource.history.Select(c => c.name));
			// The win panel fades back to zero within about three seconds.
			Engine.Run(3.1f);
			Assert.Equal(0f, quiz.winPanel.alpha);
		}

		[Fact]
		public void OnlyAnAnsweredQuestionCountsOnTheNextRun()
		{
			Quiz();
			// This question is shown but never answered, so it must not be saved.
			DTQuestions.SetQuestion("Seahorse", 0);
			DTQuestions quiz = NextRun();
			Assert.False(DTQuestions.IsUnlocked("Seahorse", 0));
			DTQuestions.SetQuestion("Seahorse", 0);
			Assert.True(Content(quiz).activeSelf);
			Answer(quiz);
			quiz = NextRun();
			Assert.True(DTQuestions.IsUnlocked("Seahorse", 0));
			DTQuestions.SetQuestion("Seahorse", 0);
			// An answered question counts as unlocked next run, and setting it again leaves the
			// content hidden.
			Assert.False(Content(quiz).activeSelf);
		}

		[Fact]
		public void SetOrderKeepsTheTableOrderAndBlankAnswersAreDoneSlots()
		{
			DTQuestions quiz = Quiz();
			DTQuestions.SetQuestion("Orca", 1);
			// A question with two options keeps the table's order; empty slots get blank labels
			// and show their done marker.
			Assert.Equal(new[] { "a) True.", "b) False.", "", "" }, quiz.answers.Select(a => a.label.text));
			Assert.Equal(new[] { true, false, false, false }, quiz.answers.Select(a => a.isGood));
			Assert.Equal(new[] { false, false, true, true }, quiz.answers.Select(a => a.done.activeSelf));
		}

		[Fact]
		public void StaleSavedRecordsAreSkippedAndTheRestStillLoad()
		{
			Quiz();
			// Only the Stingray record has to load; loading must raise no errors, and Orca index 9
			// is not reported unlocked.
			Saved(new byte[0], ("Narwhal", 0), ("Orca", 9), ("Stingray", 1));
			NextRun();
			Assert.Empty(Engine.Errors);
			Assert.True(DTQuestions.IsUnlocked("Stingray", 1));
			Assert.False(DTQuestions.IsUnlocked("Orca", 9));
		}

		[Fact]
		public void ARecordCutShortByAKilledAppIsDroppedAndTheNextAnswerIsKept()
		{
			Quiz();
			// The tail is written after the whole Stingray record, so the file ends in bytes that
			// don't make a complete record.
			Saved(new byte[] { 4, 0, 0, 0, (byte)'O', (byte)'r' }, ("Stingray", 1));
			DTQuestions quiz = NextRun();
			Assert.Empty(Engine.Errors);
			Assert.True(DTQuestions.IsUnlocked("Stingray", 1));
			DTQuestions.SetQuestion("Orca", 2);
			Answer(quiz);
			// The answer saved after that tail must still load on the following run, together with
			// the earlier record.
			NextRun();
			Assert.True(DTQuestions.IsUnlocked("Stingray", 1));
			Assert.True(DTQuestions.IsUnlocked("Orca", 2));
		}
	}
}
