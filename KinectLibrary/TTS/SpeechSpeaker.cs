using System.Collections.Concurrent;
using System.Speech.Synthesis;
using System.Threading;
using SLA.KinectLibrary.Debug;

namespace SLA.KinectLibrary.TTS
{
	/// <summary>
	/// Speaks queued texts in order on a worker thread, so the caller never waits for speech.
	/// </summary>
	public static class SpeechSpeaker
	{
		private static readonly BlockingCollection<string> texts = new BlockingCollection<string>();
		private static readonly object sync = new object();
		private static SpeechSynthesizer synthesizer;
		private static string lastText;

		static SpeechSpeaker()
		{
			EnableSpeech = true;
		}

		/// <summary>
		/// Off while the play window is open.
		/// </summary>
		public static bool EnableSpeech { get; set; }

		/// <summary>
		/// When off, a text equal to the last one queued is not queued again.
		/// </summary>
		public static bool RepeatSpeech { get; set; }

		public static void InitializeSpeechSpeaker()
		{
			synthesizer = new SpeechSynthesizer();
			synthesizer.SetOutputToDefaultAudioDevice();

			Thread worker = new Thread(() =>
			{
				foreach (string text in texts.GetConsumingEnumerable())
					synthesizer.Speak(text);
			});
			worker.IsBackground = true;
			worker.Start();
		}

		public static void SayIt(string text)
		{
			lock (sync)
			{
				if (!EnableSpeech || (!RepeatSpeech && text == lastText))
					return;

				lastText = text;
				texts.Add(text);
				if (DebugInfo.DebugWordsLeft)
					Logger.Log("wordsLeft#" + texts.Count);
			}
		}
	}
}
