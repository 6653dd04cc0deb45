/*
 * Records gestures through HandEnhancements from Scene's 40-frame movements. A stored wave is
 * recognised again with the whole person shifted 30 px, and an unlike path raises GestureNotFound.
 * RecognitionFactor decides whether a changed wave counts, and a 39-frame recording stores
 * nothing. Frames given while the recogniser is stopped are not used. Saved gestures reload equal,
 * and a bad file leaves the list intact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SLA.KinectLibrary.Debug;
using SLA.KinectLibrary.DTWGestureRecognition;
using SLA.KinectLibrary.Enhancements;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	/// <summary>
	/// Recording and recognition with frames handed on by HandEnhancements, and the
	/// GestureRecorded handler doing what MainWindow's does.
	/// </summary>
	public class GestureRecognitionTests
	{
		private readonly GestureRecognition recognition = new GestureRecognition();
		private readonly HandEnhancements enhancements;
		private readonly List<string> recognized = new List<string>();
		private int notFound;

		public GestureRecognitionTests()
		{
			enhancements = new HandEnhancements(new Prediction(), recognition);
			recognition.GestureRecognized += g => recognized.Add(g.Name);
			recognition.GestureNotFound += () => notFound++;
		}

		/// <summary>
		/// Wave moves the right hand 5 px right per frame with five fingers, and Down moves it 5 px
		/// down with two.
		/// </summary>
		private static readonly List<Frame> Wave = Scene.Movement(i => 250 + 5 * i, i => 200, 0, 5);
		private static readonly List<Frame> Down = Scene.Movement(i => 400, i => 100 + 5 * i, 0, 2);

		private void Perform(List<Frame> frames)
		{
			foreach (Frame frame in frames)
				enhancements.PreventHandIncosistency(frame.Hands[0], frame.Joints);
		}

		private Gesture Record(string name, List<Frame> frames)
		{
			Gesture recorded = null;
			GestureRecorded handler = g =>
			{
				g.Name = name;
				g.Speech = name.ToUpper();
				recognition.StoreGesture(g);
				recognition.StartRecognizer();
				recorded = g;
			};
			// The handler is removed after each recording, so a second Record call does not rename
			// or store the earlier gesture again.
			recognition.GestureRecorded += handler;
			recognition.StartRecording();
			Perform(frames);
			recognition.StopRecording();
			recognition.GestureRecorded -= handler;
			return recorded;
		}

		[Fact]
		public void RecordedGestureIsRecognisedWhereverThePersonStands()
		{
			Assert.Equal(40, Record("hola", Wave).Frames.Count);
			Record("adios", Down);
			Assert.Equal(2, recognition.Gestures.Count);
			Assert.True(recognition.Recognizing);

			List<string> logged = new List<string>();
			Action<string> log = logged.Add;
			Logger.ValueReady += log;
			// Both debug flags make the recogniser log through Logger. Expected are a cost of 0
			// and a horizontal value of 30, the offset given to Movement.
			DebugInfo.DebugCost = DebugInfo.DebugHorizontal = true;
			Perform(Scene.Movement(i => 250 + 5 * i, i => 200, 30, 5));
			DebugInfo.DebugCost = DebugInfo.DebugHorizontal = false;
			Logger.ValueReady -= log;

			Assert.Equal(new[] { "hola" }, recognized);
			Assert.Equal(new[] { "cost#0", "horizontal#30" }, logged);

			// A hand rising 3 px per frame with one finger matches neither gesture. Nothing is
			// added to recognized, and GestureNotFound fires once.
			Perform(Scene.Movement(i => 200, i => 350 - 3 * i, 0, 1));
			Assert.Equal(new[] { "hola" }, recognized);
			Assert.Equal(1, notFound);
		}

		[Fact]
		public void RecognitionFactorBoundsTheCost()
		{
			Record("hola", Wave);
			// The same wave 12 px lower is rejected with factor 1 and accepted with factor 20.
			List<Frame> changed = Scene.Movement(i => 250 + 5 * i, i => 212, 0, 5);

			recognition.RecognitionFactor = 1;
			Perform(changed);
			Assert.Empty(recognized);

			recognition.RecognitionFactor = 20;
			Perform(changed);
			Assert.Equal(new[] { "hola" }, recognized);
		}

		[Fact]
		public void ShortRecordingGivesNoGesture()
		{
			// 39 frames, one short of the 40 that Wave records in the first test.
			Assert.Null(Record("hola", Wave.GetRange(0, 39)));
			Assert.Empty(recognition.Gestures);
		}

		[Fact]
		public void FramesAreHandedOnOnlyWhileRecordingOrRecognizing()
		{
			Record("hola", Wave);
			recognition.StopRecognizer();
			// Thirty-nine frames are given while stopped. One more after restarting must not
			// complete a match, so the stopped frames are not kept.
			Perform(Wave.GetRange(0, 39));
			recognition.StartRecognizer();
			Perform(Wave.GetRange(39, 1));
			Assert.Empty(recognized);
			Assert.Equal(0, notFound);
		}

		[Fact]
		public void SavedGesturesLoadBackEqualAndABadFileChangesNothing()
		{
			Record("hola", Wave);
			Record("adios", Down);
			string path = Path.GetTempFileName();
			recognition.SaveGesturesToFile(path);

			GestureRecognition loaded = new GestureRecognition();
			// The list is captured before loading, to show that LoadGesturesFromFile fills it in
			// place instead of replacing it.
			List<Gesture> list = loaded.Gestures;
			loaded.LoadGesturesFromFile(path);
			Assert.Same(list, loaded.Gestures);
			Assert.Equal(2, list.Count);
			for (int g = 0; g < 2; g++)
			{
				Assert.Equal(recognition.Gestures[g].Name, list[g].Name);
				Assert.Equal(recognition.Gestures[g].Speech, list[g].Speech);
				Assert.Equal(40, list[g].Frames.Count);
				for (int f = 0; f < 40; f++)
				{
					Frame expected = recognition.Gestures[g].Frames[f], actual = list[g].Frames[f];
					Assert.Equal(expected.Hands[0].Fingers.ConvertAll(t => t.Position), actual.Hands[0].Fingers.ConvertAll(t => t.Position));
					Assert.Equal(expected.Joints.ConvertAll(j => j.JointType), actual.Joints.ConvertAll(j => j.JointType));
					Assert.Equal(expected.Joints.ConvertAll(j => j.Position), actual.Joints.ConvertAll(j => j.Position));
				}
			}

			// Loading text that is not a gesture file must throw and leave the two loaded gestures
			// in place.
			File.WriteAllText(path, "no es un archivo de gestos");
			Assert.ThrowsAny<Exception>(() => loaded.LoadGesturesFromFile(path));
			Assert.Equal(2, loaded.Gestures.Count);
			File.Delete(path);
		}
	}
}
