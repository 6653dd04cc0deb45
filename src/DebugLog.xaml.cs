/*
 * A WPF window that shows debug values posted through Logger.ValueReady as "key#value" strings,
 * newest first in a text box. Its checkboxes switch static DebugInfo flags on and off one by one.
 * Loaded attaches the handler and Pause and Play detach and re-attach it, swapping which button is
 * visible. Closed detaches the handler and clears all six flags.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using SLA.KinectLibrary;
using SLA.KinectLibrary.Debug;

namespace SLA
{
    /// <summary>
    /// Interaction logic for DebugLog.xaml
    /// </summary>
    public partial class DebugLog : Window
    {
        public DebugLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update on the window's own thread and blocks the caller until
        /// it finishes. For example, "cost#0.42" becomes "0.42 es el costo reconocido" on a new
        /// line at the top. Keys are compared case-sensitively.
        /// </summary>
        private void Logger_ValueReady(string value)
        {
            Dispatcher.Invoke(
                delegate
                {
                    // Split cuts at every '#', and only the first two parts are used, so
                    // "cost#1#2" shows "1".
                    var parts = value.Split('#');
                    // Unknown keys match no case and are dropped. A known key must carry a '#', or
                    // parts[1] does not exist.
                    switch (parts[0])
                    {
                        case "wordsLeft":
                            // Each message is put in front of the existing text, so the latest
                            // line is always on top and older lines move down.
                            txtLog.Text = "Quedan " + parts[1] + " palabras para hablar\n" + txtLog.Text;
                            break;
                        case "cost":
                            txtLog.Text = parts[1] + " es el costo reconocido\n" + txtLog.Text;
                            break;
                        case "skeletonDist":
                            txtLog.Text = "Estas a " + parts[1] + " metros\n" + txtLog.Text;
                            break;
                        case "movement":
                            txtLog.Text = parts[1] + " es el desfase\n" + txtLog.Text;
                            break;
                        case "horizontal":
                            txtLog.Text = parts[1] + " desfase horizontal\n" + txtLog.Text;
                            break;
                        case "vertical":
                            txtLog.Text = parts[1] + " desfase vertical\n" + txtLog.Text;
                            break;
                    }
                });
        }

        /// <summary>
        /// All six flags are cleared whatever the checkbox states were, and the handler is detached
        /// so later events no longer update this closed window.
        /// </summary>
        private void DebugWindow_Closed(object sender, EventArgs e)
        {
            DebugInfo.DebugWordsLeft = false;
            DebugInfo.DebugCost = false;
            DebugInfo.DebugSkeletonDist = false;
            DebugInfo.DebugMovement = false;
            DebugInfo.DebugHorizontal = false;
            DebugInfo.DebugVertical = false;
            Logger.ValueReady -= Logger_ValueReady;
        }

        /// <summary>
        /// Subscribing on load means values appear as soon as the window opens, without pressing
        /// Play.
        /// </summary>
        private void DebugWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.ValueReady += Logger_ValueReady;
        }

        /// <summary>
        /// The two buttons swap visibility, so only one of Play and Pause shows at a time.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Logger.ValueReady += Logger_ValueReady;
            this.btnPlay.Visibility = Visibility.Collapsed;
            this.btnPause.Visibility = Visibility.Visible;
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            // Values raised while paused are neither shown nor kept for later.
            Logger.ValueReady -= Logger_ValueReady;
            this.btnPlay.Visibility = Visibility.Visible;
            this.btnPause.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each Checked handler turns on one DebugInfo flag; chkCost, for example, sets DebugCost,
        /// which pairs with the "cost" key above.
        /// </summary>
        private void chkWordsLeft_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugWordsLeft = true;
        }

        private void chkCost_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugCost = true;
        }

        private void chkSkeletonDist_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugSkeletonDist = true;
        }

        private void chkMovement_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugMovement = true;
        }

        private void chkHorizontal_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugHorizontal = true;
        }

        private void chkVertical_Checked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugVertical = true;
        }
    
        /// <summary>
        /// Unchecking clears only the matching flag; lines already in the log stay.
        /// </summary>
        private void chkWordsLeft_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugWordsLeft = false;
        }

        private void chkCost_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugCost = false;
        }

        private void chkSkeletonDist_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugSkeletonDist = false;
        }

        private void chkMovement_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugMovement = false;
        }

        private void chkHorizontal_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugHorizontal = false;
        }

        private void chkVertical_Unchecked(object sender, RoutedEventArgs e)
        {
            DebugInfo.DebugVertical = false;
        }
    
    }
}
