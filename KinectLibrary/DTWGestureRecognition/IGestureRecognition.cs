/*
 * Records gestures from frames and recognizes them against the stored ones, reporting the outcomes
 * through the three events.
 */
using System.Collections.Generic;

namespace SLA.KinectLibrary.DTWGestureRecognition
{
	public interface IGestureRecognition
	{
		event GestureReady GestureRecognized;
		event GestureNotFound GestureNotFound;
		event GestureRecorded GestureRecorded;

		bool Recording { get; }
		bool Recognizing { get; }
		List<Gesture> Gestures { get; }
		int RecognitionFactor { get; set; }

		/// <summary>
		/// Frames passed to AnalyzeFrame are what StartRecording and StopRecording capture.
		/// </summary>
		void StartRecording();
		void StopRecording();
		void AnalyzeFrame(Frame frame);
		void StoreGesture(Gesture gesture);
		void StartRecognizer();
		void StopRecognizer();
		void SaveGesturesToFile(string path);
		void LoadGesturesFromFile(string path);
	}
}
