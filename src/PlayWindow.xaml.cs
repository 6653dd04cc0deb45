/*
 * Plays back stored gestures as animated stick figures for a typed sentence. The constructor
 * attaches the sensor, sets both repeat sliders, fills the text box and starts playback at once.
 * btnPlay_Click looks up each word among the gestures and awaits DrawGesture for each match.
 * DrawGesture shows the gesture's speech text and steps through its frames on the canvas. All of
 * this runs on the UI thread, with awaits between frames letting the window repaint.
 */
using SLA.KinectLibrary;
using SLA.KinectLibrary.DTWGestureRecognition;
using Microsoft.Kinect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SLA
{
    /// <summary>
    /// Interaction logic for PlayWindow.xaml
    /// </summary>
    public partial class PlayWindow : Window
    {
        /// <summary>
        /// Gestures supplied by the caller; when null, Play does nothing.
        /// </summary>
        private List<Gesture> gestures;
        public PlayWindow(KinectSensor sensor, List<Gesture> gestures, string gesto)
        {
            InitializeComponent();
            kinectRegion.KinectSensor = sensor;
            this.gestures = gestures;
            sdrGesto.Value = 3;
            sdrGestos.Value = 2;
            txtGestures.Text = gesto;
            // The handler ignores its arguments, so passing nulls just starts playback as the
            // window opens.
            btnPlay_Click(null, null);
        }

        private async Task DrawGesture(Gesture gesture)
        {
            var bc = new BrushConverter();
            Brush text = (Brush)bc.ConvertFromString("#FF007EFF");

            canvas.Children.Clear();
            canvas.Children.Add(new TextBlock() { Margin = new Thickness(20, 10, 10, 10), FontSize = 60, Text = gesture.Speech, Foreground = text });
            // Slider values round up, so 2.1 plays the gesture three times. The count is read
            // once, before the loop.
            int r = Convert.ToInt32(Math.Ceiling(sdrGesto.Value));

            for (int rep = 0; rep < r; rep++)
            {
                foreach(KinectLibrary.Frame frame in gesture.Frames)
                {
                    DrawingHelper.DrawFrame(frame, canvas, DrawingType.SMALL);
                    // Each await hands control back to the dispatcher so the frame renders: about
                    // 20 ms per frame, 250 ms after each repetition and 500 ms after the whole
                    // gesture.
                    await Task.Delay(20);
                }
                await Task.Delay(250);
            }
            await Task.Delay(500);
        }

        private void PlayWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Plays the typed words in order as many times as sdrGestos says. Words matching no
        /// gesture name are skipped silently, and matching uses the first gesture with an exactly
        /// equal, case-sensitive name. Play stays disabled until the playback ends.
        /// </summary>
        private async void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (gestures != null)
            {
                btnPlay.IsEnabled = false;
                // Splitting on single spaces leaves empty entries where spaces repeat, and these
                // are looked up like any other word.
                string[] words = txtGestures.Text.Split(' ');
                // A sentence repeat count of 0 plays nothing and re-enables Play straight away.
                int r = Convert.ToInt32(Math.Ceiling(sdrGestos.Value));
                for(int rep=0; rep<r; rep++)
                {
                    foreach (string name in words)
                    {
                        Gesture gesture = gestures.FirstOrDefault(g => g.Name == name);
                        if (gesture != null)
                        {
                            await DrawGesture(gesture);
                        }
                    }
                }
                btnPlay.IsEnabled = true;
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
