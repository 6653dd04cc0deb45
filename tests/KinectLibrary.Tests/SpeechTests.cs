/*
 * Checks SayIt's queue through the wordsLeft entries it logs while DebugWordsLeft is on. The
 * constructor and Dispose set and restore the static flags, so each test starts with speech
 * enabled and repeat off.
 */
using System;
using System.Collections.Generic;
using SLA.KinectLibrary.Debug;
using SLA.KinectLibrary.TTS;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	/// <summary>
	/// System.Speech speaks only on Windows, so SayIt is reached without
	/// InitializeSpeechSpeaker: the queue is seen through the "wordsLeft" debug value.
	/// </summary>
	public class SpeechTests : IDisposable
	{
		private readonly List<string> logged = new List<string>();

		public SpeechTests()
		{
			Logger.ValueReady += logged.Add;
			DebugInfo.DebugWordsLeft = true;
		}

		public void Dispose()
		{
			Logger.ValueReady -= logged.Add;
			DebugInfo.DebugWordsLeft = false;
			SpeechSpeaker.RepeatSpeech = false;
			SpeechSpeaker.EnableSpeech = true;
		}

		private int WordsLeft(int entry)
		{
			// Each entry is "wordsLeft#" followed by the queue count.
			return int.Parse(logged[entry].Substring("wordsLeft#".Length));
		}

		[Fact]
		public void SameTextIsQueuedOnceUnlessRepeatIsOn()
		{
			SpeechSpeaker.SayIt("adios");
			SpeechSpeaker.SayIt("adios");
			// The repeated text adds no entry while RepeatSpeech is off.
			Assert.Single(logged);

			SpeechSpeaker.RepeatSpeech = true;
			SpeechSpeaker.SayIt("hola");
			SpeechSpeaker.SayIt("hola");
			Assert.Equal(3, logged.Count);
			// Nothing is spoken here, so each "hola" grows the queue by one.
			Assert.Equal(WordsLeft(0) + 2, WordsLeft(2));
		}

		[Fact]
		public void NothingIsQueuedWhileSpeechIsOffNorLoggedWhileTheFlagIsOff()
		{
			SpeechSpeaker.EnableSpeech = false;
			SpeechSpeaker.SayIt("gracias");
			// With speech off, SayIt logs nothing.
			Assert.Empty(logged);

			SpeechSpeaker.EnableSpeech = true;
			DebugInfo.DebugWordsLeft = false;
			SpeechSpeaker.SayIt("gracias");
			DebugInfo.DebugWordsLeft = true;
			SpeechSpeaker.SayIt("buenas");
			// Only the call made with the flag on is logged.
			Assert.Single(logged);
		}
	}
}
