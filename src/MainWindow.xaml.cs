/*
 * Runs a WPF window that records and recognizes hand gestures from a Kinect sensor. Depth frames
 * pass through RangeFinder, contour tracking, curve detection and finger recognition, while
 * skeleton frames draw the upper body and supply hand positions and joint data. The fingertip
 * handler joins both streams into a Hand, applies smoothing and consistency checks, feeds frames
 * to the gesture recognizer and draws the fingertips. StartApp must build every component before
 * CreateEvents wires the handlers. Recording runs from a countdown timer to StartCapture, then for
 * 40 frames until StopRecording, after which GestureRecorded stores the gesture and restarts
 * recognition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Kinect;
using System.Threading;
using SLA.KinectLibrary;
using SLA.KinectLibrary.Contour;
using SLA.KinectLibrary.Curves;
using SLA.KinectLibrary.Fingers;
using SLA.KinectLibrary.DTWGestureRecognition;
using SLA.KinectLibrary.Debug;
using SLA.KinectLibrary.TTS;
using System.Windows.Threading;
using SLA.KinectLibrary.Enhancements;
using Microsoft.Win32;

namespace SLA
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{

		/// <summary>
		/// Skeletons whose Z position is at or below this value are treated as absent: the labels
		/// show N/A and no joints or hand positions are updated.
		/// </summary>
		const float minSkeletonDist = 0.875f;

		IKinect kinectDevice;
		RangeFinder rangeFinder;
		IContourTracking contourTracking;
		ICurveDetection curveDetection;
		IFingerRecognition fingerRecognition;
		DistanceScanner distanceScanner;
		IGestureRecognition gestureRecognition;
		IPrediction prediction;
		HandEnhancements handEnhancements;
		/// <summary>
		/// The Hand from the previous processed fingertip frame, used as the base for exponential
		/// smoothing; it stays null until the first frame is processed, so smoothing is skipped
		/// then.
		/// </summary>
		Hand prevHand;
		/// <summary>
		/// Upper-body joints of the latest accepted skeleton, converted to Articulations with
		/// canvas display coordinates; it is paired with each Hand when building recognizer frames.
		/// </summary>
		List<Articulation> skeleton;

		/// <summary>
		/// The twelve upper-body joints kept for gesture frames; leg joints are dropped.
		/// </summary>
		private readonly List<JointType> validJoints = new List<JointType>() { JointType.HipCenter, JointType.Spine, JointType.ShoulderCenter, JointType.Head, JointType.ShoulderLeft, JointType.ElbowLeft, JointType.WristLeft, JointType.HandLeft, JointType.ShoulderRight, JointType.ElbowRight, JointType.WristRight, JointType.HandRight };
		private Thread debugThread;

		private bool isCapturing;
		/// <summary>
		/// Set by each accepted skeleton frame and cleared after one fingertip frame is processed,
		/// so at most one fingertip frame is handled per skeleton frame.
		/// </summary>
		private bool isSkeletonReady;
		private Brush foregroundNotification;
		/// <summary>
		/// Canvas positions of the right and left hand joints, used to link each fingertip to the
		/// nearer hand; they are null until a skeleton has been accepted.
		/// </summary>
		private Point? rightHand;
		private Point? leftHand;
		private DateTime captureCountdown = DateTime.Now;
		private DispatcherTimer captureCountdownTimer;
		/// <summary>
		/// Counts the frames processed while recording; StartCapture resets it to 0.
		/// </summary>
		private int frameCount;

		private double smoothingFactor;
		private bool enableSmoothing;
		private bool preventHandInconsitencies;
		/// <summary>
		/// Current depth window passed to RangeFinder; it is replaced on every autoscan step while
		/// UpdateDepthDistaceThreshold is true.
		/// </summary>
		private DistanceThreshold distanceThreshold;
		private bool updateDistanceThreshold;
		private int height;
		private int width;

		public MainWindow()
		{
			InitializeComponent();
		}

		private Canvas getSkeletonCanvas()
		{
			// The three child canvases are indexed in the order StartApp adds them: skeleton,
			// fingers, notifications.
			return canvas.Children[0] as Canvas;
		}

		private Canvas getFingersCanvas()
		{
			return canvas.Children[1] as Canvas;
		}

		private Canvas getNotificationCanvas()
		{
			return canvas.Children[2] as Canvas;
		}

		public IContourTracking ContourTracking
		{
			get { return contourTracking; }
		}

		public ICurveDetection CurveDetection
		{
			get { return curveDetection; }
		}

		public IFingerRecognition FingerRecognition
		{
			get { return fingerRecognition; }
		}

		public IGestureRecognition GestureRecognition
		{
			get { return gestureRecognition; }
		}

		private void InitializeDistanceThreshold(int minDepthDistance)
		{
			// The window spans 150 depth units above the minimum, so StartApp's call with 800
			// gives 800 to 950.
			DistanceThreshold = new DistanceThreshold { MinDistance = minDepthDistance, MaxDistance = minDepthDistance + 150 };
		}

		private void InitializeDebugInfo()
		{
		}

		private void CreateEvents()
		{
			// Wired last in StartApp, so these handlers can rely on all components and the child
			// canvases already existing.
			kinectDevice.DepthDistanceUpdated += new DepthDistanceEventHandler(kinectDevice_DepthDistanceUpdated);
			kinectDevice.SkeletonReady += new SkeletonEventHandler(kinectDevice_SkeletonReady);
			contourTracking.ContourDataReady += new ContourReady(contourTracking_ContourDataReady);
			fingerRecognition.FingertipLocationsReady += new FingertipPoints(fingerRecognition_FingertipLocationsReady);
			gestureRecognition.GestureRecognized += new GestureReady(gestureRecognition_GestureRecognized);
			gestureRecognition.GestureNotFound += new GestureNotFound(gestureRecognition_GestureNotFound);
			gestureRecognition.GestureRecorded += new GestureRecorded(gestureRecognition_GestureRecorded);
		}

		/// <summary>
		/// Redraws the skeleton canvas on every call, and updates the distance labels and the hand
		/// positions used by the fingertip handler.
		/// </summary>
		private void kinectDevice_SkeletonReady(Skeleton skeleton)
		{
			var parent = getSkeletonCanvas();
			parent.Children.Clear();

			// The "Mts" unit label is set only when it is empty, so it is not reassigned on every
			// frame.
			if (skeleton != null && lblMetros.Text == string.Empty)
				lblMetros.Text = "Mts";
			else if (skeleton == null)
				lblMetros.Text = string.Empty;

			lblDistancia.Text = (skeleton != null) ? skeleton.Position.Z.ToString("F3") : "N/A";

			if (skeleton != null && skeleton.Position.Z > minSkeletonDist)
			{
				rightHand = GetDisplayPosition(skeleton.Joints.FirstOrDefault(j => j.JointType == JointType.HandRight));
				leftHand = GetDisplayPosition(skeleton.Joints.FirstOrDefault(j => j.JointType == JointType.HandLeft));

				// Each joint's Position is replaced by its canvas coordinates with Z left at 0
				// before conversion, so the Articulations hold 2D screen positions, not
				// sensor-space meters.
				this.skeleton = skeleton.Joints.Where(j => validJoints.Contains(j.JointType)).Select(j =>
				{
					Point pos = GetDisplayPosition(j);
					j.Position = new SkeletonPoint { X = (float)pos.X, Y = (float)pos.Y };
					return Articulation.ConvertFromJoint(j);
				}).ToList();

				isSkeletonReady = true;

				// Each segment lists joints in drawing order, and both arms start at
				// ShoulderCenter so they join the spine polygon.
				Point[] baseBody = GetBodySegment(skeleton.Joints, JointType.HipCenter, JointType.Spine, JointType.ShoulderCenter, JointType.Head);
				Point[] armLeft = GetBodySegment(skeleton.Joints, JointType.ShoulderCenter, JointType.ShoulderLeft, JointType.ElbowLeft, JointType.WristLeft, JointType.HandLeft);
				Point[] armRight = GetBodySegment(skeleton.Joints, JointType.ShoulderCenter, JointType.ShoulderRight, JointType.ElbowRight, JointType.WristRight, JointType.HandRight);

				DrawingHelper.DrawPolygon(parent, baseBody, DrawingType.BIG);
				DrawingHelper.DrawPolygon(parent, armLeft, DrawingType.BIG);
				DrawingHelper.DrawPolygon(parent, armRight, DrawingType.BIG);

				// Ellipse margins are offset by half the 15-pixel size so each dot is centered on
				// its joint.
				foreach (Point point in baseBody)
					parent.Children.Add(new Ellipse { Fill = Brushes.YellowGreen, Width = 15, Height = 15, Margin = new Thickness(point.X - 7.5, point.Y - 7.5, 0, 0) });

				foreach (Point point in armLeft)
					parent.Children.Add(new Ellipse { Fill = Brushes.YellowGreen, Width = 15, Height = 15, Margin = new Thickness(point.X - 7.5, point.Y - 7.5, 0, 0) });

				foreach (Point point in armRight)
					parent.Children.Add(new Ellipse { Fill = Brushes.YellowGreen, Width = 15, Height = 15, Margin = new Thickness(point.X - 7.5, point.Y - 7.5, 0, 0) });

				if (DebugInfo.DebugSkeletonDist)
					Logger.Log("skeletonDist#" + skeleton.Position.Z);
			}
			else
			{
				lblDistancia.Text = "N/A";
				lblMetros.Text = string.Empty;
			}
		}

		private Point GetDisplayPosition(Joint joint)
		{
			// Maps the joint to 640x480 color-frame pixels first, then scales those pixels to the
			// canvas.
			ColorImagePoint colorPoint = kinectDevice.Sensor.MapSkeletonPointToColor(joint.Position, ColorImageFormat.RgbResolution640x480Fps30);

			return DrawingHelper.TransformPoint(canvas, colorPoint.X, colorPoint.Y);
		}

		/// <summary>
		/// Returns one point per requested joint type, in argument order; a joint type missing from
		/// joints yields the default Joint.
		/// </summary>
		private Point[] GetBodySegment(IEnumerable<Joint> joints, params JointType[] ids)
		{
			Point[] points = new Point[ids.Count()];

			int i = 0;
			foreach (JointType id in ids)
			{
				Joint j = joints.FirstOrDefault(joint => joint.JointType == id);
				points[i] = GetDisplayPosition(j);
				i++;
			}

			return points;
		}

		private void kinectDevice_DepthDistanceUpdated(short[] depthDistanceData, int width, int height)
		{
			// Width and Height here are the private properties declared below, which hide the
			// window's own Width and Height, so this stores the depth frame size for the contour
			// handler rather than resizing the window.
			Width = width;
			Height = height;
			Pixel[] pixels = rangeFinder.PixelsInRange(depthDistanceData, DistanceThreshold.MinDistance, DistanceThreshold.MaxDistance);
			contourTracking.StartTracking(pixels, width, height);
		}

		/// <summary>
		/// The contour event does not carry the frame size, so it is read from the Width and Height
		/// stored by the depth handler.
		/// </summary>
		private void contourTracking_ContourDataReady(IEnumerable<KinectLibrary.Vector> contourPoints, Pixel[] pixels)
		{
			IEnumerable<CurvePoint> curvePoints = curveDetection.FindCurves(contourPoints);
			IEnumerable<Fingertip> fingertips = fingerRecognition.FindFingertipLocations(curvePoints, pixels, Width, Height);
			var count = fingertips.Count();
			// While autoscan is on, the number of fingertips found in each frame drives the depth
			// window search.
			if (UpdateDepthDistaceThreshold)
			{
				AutoscanForDistanceThreshold(count);
			}
		}

		private void AutoscanForDistanceThreshold(int fingerCount)
		{
			DistanceThreshold threshold;
			// The scanner's output replaces the current window even when it reports the result as
			// not yet valid; scanning continues until it returns true.
			bool threshValid = distanceScanner.TwoHandScan(fingerCount, this.DistanceThreshold, out threshold);
			DistanceThreshold = threshold;

			UpdateDepthDistaceThreshold = !threshValid;
		}

		private void fingerRecognition_FingertipLocationsReady(IEnumerable<Fingertip> points)
		{
			var parent = getFingersCanvas();
			parent.Children.Clear();

			// Fingertip frames that arrive without a new skeleton frame only clear the fingers
			// canvas.
			if (isSkeletonReady)
			{
				List<Fingertip> pointsList = new List<Fingertip>(points);
				// At most Hand.MaxFingers fingertips are kept, in the order finger recognition
				// returned them.
				Hand hand = new Hand(pointsList.Take(Hand.MaxFingers));

				// Aplicación de mejoras
				if (EnableSmoothing && prevHand != null)
				{
					Smoothing.ExponentialSmoothing(hand, prevHand, this.SmoothingFactor);
				}

				// Because of the else, frames reach AnalyzeFrame only while
				// PreventHandInconsitencies is false; StartApp sets it to true.
				if (PreventHandInconsitencies)
				{
					handEnhancements.PreventHandIncosistency(hand, skeleton);
				}
				else if (gestureRecognition.Recognizing || gestureRecognition.Recording)
				{
					// The frame is built from ObjectCopier.Clone results rather than from hand and
					// skeleton themselves, which stay in use here: hand becomes prevHand for the
					// next smoothing step.
					KinectLibrary.Frame frame = new KinectLibrary.Frame(new List<Hand>(Hand.MaxHands) { ObjectCopier.Clone<Hand>(hand) }, ObjectCopier.Clone<List<Articulation>>(skeleton));

					// Análisis
					gestureRecognition.AnalyzeFrame(frame);
				}

				// Grabación
				if (isCapturing)
				{
					// Frames 1 to 40 are counted and shown; the next qualifying frame stops
					// recording, which DrawGesture relies on when it reads frame index 38.
					if (frameCount < 40)
					{
						frameCount++; // Captura de cuadros
						lblEstado.Text = string.Format("Cuadro {0}", frameCount);
					}
					else
					{
						gestureRecognition.StopRecording();
						isCapturing = false;
					}
				}

				// Localizacion de puntos
				foreach (Fingertip point in hand.Fingers)
				{
					// Only X is compared against the not-found marker, so a fingertip with a real
					// X is drawn whatever its Y.
					if (point.Position.X != Hand.FingerNotFound.X)
					{
						Point p = DrawingHelper.TransformPoint(canvas, (int)point.Position.X, (int)point.Position.Y);

						double distanceRightHand = Double.PositiveInfinity;
						double distanceLeftHand = Double.PositiveInfinity;

						// A missing hand keeps its distance at infinity, so the line goes to the
						// other hand; if both are missing, the distances tie and no line is drawn.
						if (rightHand != null)
							distanceRightHand = MathHelper.GetDistance(p.X, rightHand.Value.X, p.Y, rightHand.Value.Y);
						if (leftHand != null)
							distanceLeftHand = MathHelper.GetDistance(p.X, leftHand.Value.X, p.Y, leftHand.Value.Y);

						if (distanceRightHand < distanceLeftHand)
						{
							if (rightHand != null)
								parent.Children.Add(new Line { Stroke = Brushes.Green, StrokeThickness = 2.5, X1 = p.X, Y1 = p.Y, X2 = rightHand.Value.X, Y2 = rightHand.Value.Y });
						}
						else if (distanceRightHand > distanceLeftHand)
						{
							if (leftHand != null)
								parent.Children.Add(new Line { Stroke = Brushes.Green, StrokeThickness = 2.5, X1 = p.X, Y1 = p.Y, X2 = leftHand.Value.X, Y2 = leftHand.Value.Y });
						}

						parent.Children.Add(new Ellipse { Fill = Brushes.GreenYellow, Width = 10, Height = 10, Margin = new Thickness(p.X - 5, p.Y - 5, 0, 0) });
					}
				}
				// Saved after smoothing, so the next frame is smoothed against the smoothed hand.
				prevHand = hand;
				isSkeletonReady = false;
			}
		}

		private void gestureRecognition_GestureRecognized(Gesture recognizedGesture)
		{
			// Invoke runs the notification, status text and speech on the window's UI thread.
			this.Dispatcher.Invoke(() =>
			{
				var parent = getNotificationCanvas();
				parent.Children.Clear();
				parent.Children.Add(new TextBlock { Margin = new Thickness(20, 10, 10, 10), FontSize = 60, Text = recognizedGesture.Speech, Foreground = foregroundNotification });
				lblEstado.Text = "Gesto reconocido";
				SpeechSpeaker.SayIt(recognizedGesture.Speech);
			});
		}

		private void gestureRecognition_GestureNotFound()
		{
			this.Dispatcher.Invoke(() =>
			{
				// Clears the recognized-gesture text and the status once the recognizer reports no
				// match.
				lock (this.canvas)
				{
					getNotificationCanvas().Children.Clear();
					lblEstado.Text = string.Empty;
				}
			});
		}

		/// <summary>
		/// Names the gesture after the combo box selection, taking the spoken text from the item's
		/// Tag, then stores it, previews it and resumes recognition, which btnCapturar_Click
		/// stopped.
		/// </summary>
		private void gestureRecognition_GestureRecorded(Gesture recordedGesture)
		{
			lblEstado.Text = "Gesto grabado";
			ComboBoxItem selectedItem = cmbGestos.SelectedItem as ComboBoxItem;
			recordedGesture.Name = selectedItem.Name;
			recordedGesture.Speech = selectedItem.Tag.ToString();
			gestureRecognition.StoreGesture(recordedGesture);
			DrawGesture(recordedGesture);
			gestureRecognition.StartRecognizer();
		}

		public double SmoothingFactor
		{
			get { return smoothingFactor; }
			set { smoothingFactor = value; }
		}

		public bool EnableSmoothing
		{
			get { return enableSmoothing; }
			set { enableSmoothing = value; }
		}

		public bool PreventHandInconsitencies
		{
			get { return preventHandInconsitencies; }
			set { preventHandInconsitencies = value; }
		}

		private DistanceThreshold DistanceThreshold
		{
			get { return distanceThreshold; }
			set { distanceThreshold = value; }
		}

		public bool UpdateDepthDistaceThreshold
		{
			get { return updateDistanceThreshold; }
			set { updateDistanceThreshold = value; }
		}

		private int Height
		{
			get { return height; }
			set { height = value; }
		}

		private int Width
		{
			get { return width; }
			set { width = value; }
		}

		private void btnCapturar_Click(object sender, RoutedEventArgs e)
		{

			// Nothing happens unless a gesture is chosen in the combo box.
			if (cmbGestos.SelectionBoxItem != null && !string.IsNullOrWhiteSpace(cmbGestos.SelectionBoxItem.ToString()))
			{
				// The slider value is rounded up to whole seconds; for example 2.3 gives a
				// 3-second countdown.
				captureCountdown = DateTime.Now.AddSeconds(Convert.ToInt32(Math.Ceiling(sdrSegundos.Value)));
				captureCountdownTimer = new DispatcherTimer();
				captureCountdownTimer.Tick += CaptureCountdown;
				captureCountdownTimer.Interval = new TimeSpan(0, 0, 1);
				captureCountdownTimer.Start();

				// Recognition is paused for the whole countdown and recording, and restarts in the
				// GestureRecorded handler.
				gestureRecognition.StopRecognizer();
			}
		}

		private void btnResetList_Click(object sender, RoutedEventArgs e)
		{
			if (gestureRecognition != null)
			{
				cmbGestos.Items.Clear();
				gestureRecognition.Gestures.Clear();
			}

			canvasFrame0.Children.Clear();
			canvasFrame19.Children.Clear();
			canvasFrame38.Children.Clear();
		}

		private void CaptureCountdown(object sender, EventArgs e)
		{
			// Ignores ticks from any timer other than the current countdown timer.
			if (sender == captureCountdownTimer)
			{
				if (DateTime.Now < captureCountdown)
				{
					// Adds one to the whole seconds left, so 2.4 seconds remaining displays as 3.
					lblEstado.Text = string.Format("Espera {0} segundos", ((captureCountdown - DateTime.Now).Seconds + 1));
				}
				else
				{
					captureCountdownTimer.Stop();
					lblEstado.Text = "Grabando gesto";
					StartCapture();
				}
			}
		}

		private void StartCapture()
		{
			// Recording starts before isCapturing is set, so the fingertip handler counts frames
			// only once the recognizer is recording.
			gestureRecognition.StartRecording();
			frameCount = 0;
			isCapturing = true;
			lblEstado.Text = "Grabando gesto " + (cmbGestos.SelectedItem as ComboBoxItem).Name;
		}

		private void btnGuardar_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog.Filter = "Text Files (*.txt)|*.txt";
			saveFileDialog.FilterIndex = 1;
			var result = saveFileDialog.ShowDialog();
			// ShowDialog returns a nullable bool; only an explicit true saves.
			if (result.HasValue && result.Value)
			{
				gestureRecognition.SaveGesturesToFile(saveFileDialog.FileName);
				lblEstado.Text = "Gestos guardados";
			}
		}

		private void btnCargar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "Text Files (*.txt)|*.txt";
				openFileDialog.FilterIndex = 1;
				var result = openFileDialog.ShowDialog();
				if (result.HasValue && result.Value)
				{
					gestureRecognition.LoadGesturesFromFile(openFileDialog.FileName);
					cmbGestos.Items.Clear();
					// Each loaded gesture becomes a combo item with Name and Content set to the
					// gesture name and Tag holding its speech text, matching what GestureRecorded
					// and StartCapture read back.
					foreach (Gesture gest in gestureRecognition.Gestures)
					{
						cmbGestos.Items.Add(new ComboBoxItem()
						{
							Name = gest.Name,
							Tag = gest.Speech,
							Content = gest.Name
						});
					}
					lblEstado.Text = "Gestos cargados";
					gestureRecognition.StartRecognizer();
				}
			}
			catch
			{
				MessageBox.Show("Error al intentar cargar el archivo!");
			}
		}

		private void sdrDelta_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
		{
			// ValueChanged can fire while the window is still being built, before
			// gestureRecognition exists; StartApp later sets the value to 20, which then reaches
			// the recognizer.
			if (gestureRecognition != null)
			{
				// The slider value is rounded up to an integer recognition factor.
				this.gestureRecognition.RecognitionFactor = Convert.ToInt32(Math.Ceiling(sdrDelta.Value));
			}
		}

		private void sdrAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
		{
			if (kinectDevice != null)
			{
				try
				{
					// Exceptions from setting the motor angle are swallowed, so the slider can
					// show an angle the sensor did not take.
					kinectDevice.Sensor.ElevationAngle = Convert.ToInt32(Math.Ceiling(sdrAngle.Value));
				}
				catch { }
			}
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs on Loaded rather than in the constructor because StartApp reads the canvas's
			// ActualWidth and ActualHeight.
			StartApp();
		}

		private void StartApp()
		{
			try
			{
				Canvas lineCanvas = new Canvas();
				// Draws a red cross at the canvas center whose arms span the middle seventh; for a
				// 700-pixel width the horizontal arm runs from 300 to 400.
				double wBand = canvas.ActualWidth / 7;
				double hBand = canvas.ActualHeight / 7;
				lineCanvas.Children.Add(new Line { X1 = wBand * 3, X2 = wBand * 4, Y1 = canvas.ActualHeight / 2, Y2 = canvas.ActualHeight / 2, StrokeThickness = 2, Stroke = Brushes.Red });
				lineCanvas.Children.Add(new Line { X1 = canvas.ActualWidth / 2, X2 = canvas.ActualWidth / 2, Y1 = hBand * 3, Y2 = hBand * 4, StrokeThickness = 2, Stroke = Brushes.Red });

				// The order of these Add calls fixes the indexes used by getSkeletonCanvas,
				// getFingersCanvas and getNotificationCanvas; the cross canvas is added last.
				canvas.Children.Add(new Canvas());
				canvas.Children.Add(new Canvas());
				canvas.Children.Add(new Canvas());
				canvas.Children.Add(lineCanvas);

				this.EnableSmoothing = true;
				this.PreventHandInconsitencies = true;
				this.SmoothingFactor = 0.47;
				this.UpdateDepthDistaceThreshold = true;

				lblDistancia.Text = "N/A";
				lblMetros.Text = string.Empty;

				BrushConverter bc = new BrushConverter();
				foregroundNotification = (Brush)bc.ConvertFromString("#FF007EFF");

				kinectDevice = new Kinect();
				// Starts the sensor at the midpoint of its elevation range, with integer division.
				int elevationAngle = (kinectDevice.Sensor.MaxElevationAngle + kinectDevice.Sensor.MinElevationAngle) / 2;
				kinectDevice.Sensor.ElevationAngle = elevationAngle;
				sdrAngle.Value = elevationAngle;
				sdrAngle.Minimum = kinectDevice.Sensor.MinElevationAngle;
				sdrAngle.Maximum = kinectDevice.Sensor.MaxElevationAngle;

				kinectRegion.KinectSensor = kinectDevice.Sensor;

				// This wider 800 to 4000 window goes only to the DistanceScanner; the window used
				// for filtering is set to 800 to 950 below.
				DistanceThreshold distanceThreshold = new DistanceThreshold { MinDistance = 800, MaxDistance = 4000 };

				rangeFinder = new RangeFinder();
				contourTracking = new ContourTracking();
				curveDetection = new CurveDetection();
				fingerRecognition = new FingerRecognition(rangeFinder);
				distanceScanner = new DistanceScanner(distanceThreshold);
				gestureRecognition = new GestureRecognition();

				SpeechSpeaker.InitializeSpeechSpeaker();

				sdrSegundos.Value = 10;
				sdrDelta.Value = 20;

				prediction = new Prediction();
				handEnhancements = new HandEnhancements(prediction, gestureRecognition);

				skeleton = null;
				rightHand = null;
				leftHand = null;
				isCapturing = false;

				this.InitializeDistanceThreshold(800);
				this.InitializeDebugInfo();
				this.CreateEvents();

			}
			catch (ArgumentOutOfRangeException)
			{
				MessageBox.Show("El dispositivo Kinect no se encuentra conectado");
				this.Close();
			}
			catch
			{
				MessageBox.Show("No se pudo comunicar con el dispositivo Kinect conectado");
				this.Close();
			}
		}

		private void MainWindow_Closed(object sender, EventArgs e)
		{
			// The debug thread is aborted only when a Kinect device was created.
			if (kinectDevice != null)
			{
				kinectDevice.Stop();

				if (debugThread != null)
				{
					debugThread.Abort();
				}
			}
		}

		private void btnDebug_Click(object sender, RoutedEventArgs e)
		{
			// The debug window gets its own STA thread. Dispatcher.Run keeps that thread's message
			// loop alive until its dispatcher shuts down, which closing the window does. As a
			// background thread it never keeps the program alive.
			debugThread = new Thread(() =>
			{
				DebugLog window = new DebugLog();
				window.Closed += (s, args) => window.Dispatcher.InvokeShutdown();
				window.Show();
				System.Windows.Threading.Dispatcher.Run();
			});
			debugThread.IsBackground = true;
			debugThread.SetApartmentState(ApartmentState.STA);
			debugThread.Start();
		}

		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			// The gesture window receives the combo box itself.
			GestureWindow window = new GestureWindow(cmbGestos);
			window.Show();
		}

		private void cmbGestos_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			object selectedItem = (sender as ComboBox).SelectedItem;
			if (selectedItem != null)
			{
				// Gestures are matched by the item's Content text against gesture names.
				string gestureName = (selectedItem as ComboBoxItem).Content.ToString();
				if (!string.IsNullOrWhiteSpace(gestureName))
				{
					Gesture gesture = gestureRecognition.Gestures.FirstOrDefault(g => g.Name == gestureName);
					if (gesture != null)
						DrawGesture(gesture);
					else
					{
						// A selected name with no stored gesture, such as one just added but not
						// yet recorded, clears the three preview canvases.
						canvasFrame0.Children.Clear();
						canvasFrame19.Children.Clear();
						canvasFrame38.Children.Clear();
					}
				}
			}
		}

		private void DrawGesture(Gesture gesture)
		{
			// Previews the first, a middle and a near-final frame, so the gesture needs at least
			// 39 frames; gestures recorded here have 40.
			DrawingHelper.DrawFrame(gesture.Frames[0], canvasFrame0, DrawingType.SMALL);
			DrawingHelper.DrawFrame(gesture.Frames[19], canvasFrame19, DrawingType.SMALL);
			DrawingHelper.DrawFrame(gesture.Frames[38], canvasFrame38, DrawingType.SMALL);
		}

		private void MainWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Close();
			}
		}

		private void chkRepetirTexto_Checked(object sender, RoutedEventArgs e)
		{
			// Both handlers change the repeat flag under the same lock on this window.
			lock (this)
			{
				SpeechSpeaker.RepeatSpeech = true;
			}
		}

		private void chkRepetirTexto_Unchecked(object sender, RoutedEventArgs e)
		{
			lock (this)
			{
				SpeechSpeaker.RepeatSpeech = false;
			}
		}

		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			if (gestureRecognition != null && cmbGestos.SelectedItem != null)
			{
				// Speech stays off while the play window is open and is switched back on by
				// play_Closed.
				SpeechSpeaker.EnableSpeech = false;
				PlayWindow window = new PlayWindow(kinectRegion.KinectSensor, gestureRecognition.Gestures, (cmbGestos.SelectedItem as ComboBoxItem).Name);
				window.Closed += play_Closed;
				window.Show();
			}
		}

		private void play_Closed(object sender, EventArgs e)
		{
			SpeechSpeaker.EnableSpeech = true;
		}

		/// <summary>
		/// Toggles between two modes: the recording image shown with the sensor attached to
		/// kinectRegion, and the recognition image shown with it detached. If neither image is
		/// visible, nothing changes.
		/// </summary>
		private void btnSwitch_Click(object sender, RoutedEventArgs e)
		{
			if (imgRecord.Visibility == System.Windows.Visibility.Visible)
			{
				imgRecord.Visibility = System.Windows.Visibility.Collapsed;
				imgRecognize.Visibility = System.Windows.Visibility.Visible;
				kinectRegion.KinectSensor = null;
			}
			else if (imgRecognize.Visibility == System.Windows.Visibility.Visible)
			{
				imgRecord.Visibility = System.Windows.Visibility.Visible;
				imgRecognize.Visibility = System.Windows.Visibility.Collapsed;

				if (kinectDevice != null)
				{
					kinectRegion.KinectSensor = kinectDevice.Sensor;
				}
			}
		}
	}
}
