/*
 * Renders one recorded Kinect frame onto a WPF canvas as a stick figure. DrawFrame wipes the
 * canvas and builds the torso and both arms through GetBodySegment. GetBodySegment maps each joint
 * from the 640 by 480 joint space into canvas pixels with TransformPoint, and DrawPolygon joins
 * each resulting point list with lines. Joints and detected fingertips are then drawn as dots, and
 * each fingertip gets a line to its nearer hand joint. Line colour and width depend on the
 * DrawingType passed in.
 */
using SLA.KinectLibrary;
using Microsoft.Kinect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SLA
{
    public static class DrawingHelper
    {
        /// <summary>
        /// Scales linearly and truncates to whole pixels: on a 320 by 240 canvas, joint (100, 60)
        /// becomes (320*100/640, 240*60/480) = (50, 30). Until layout gives the canvas a size,
        /// ActualWidth and ActualHeight are 0 and every point lands at the origin.
        /// </summary>
        public static Point TransformPoint(Canvas cnv, int x, int y)
        {
            return new Point((int)(cnv.ActualWidth * x / 640), (int)(cnv.ActualHeight * y / 480));
        }

        public static void DrawFrame(KinectLibrary.Frame frame, Canvas canvasFrame, DrawingType type)
        {
            // The segments are built before the canvas is cleared because they only read its size.
            // Both arms start at ShoulderCenter so they meet the torso line.
            var torso = GetBodySegment(canvasFrame, frame.Joints, JointType.HipCenter, JointType.Spine, JointType.ShoulderCenter, JointType.Head);
            var leftArm = GetBodySegment(canvasFrame, frame.Joints, JointType.ShoulderCenter, JointType.ShoulderLeft, JointType.ElbowLeft, JointType.WristLeft, JointType.HandLeft);
            var rightArm = GetBodySegment(canvasFrame, frame.Joints, JointType.ShoulderCenter, JointType.ShoulderRight, JointType.ElbowRight, JointType.WristRight, JointType.HandRight);

            // Clearing here means repeated calls show one frame at a time instead of stacking
            // drawings.
            canvasFrame.Children.Clear();

            DrawingHelper.DrawPolygon(canvasFrame, torso, type);
            DrawingHelper.DrawPolygon(canvasFrame, leftArm, type);
            DrawingHelper.DrawPolygon(canvasFrame, rightArm, type);

            foreach (var j in frame.Joints)
            {
                Point pt = DrawingHelper.TransformPoint(canvasFrame, (int)j.Position.X, (int)j.Position.Y);
                // A dot is placed by its top-left margin, so subtracting half its 5-pixel size
                // (2.5) centres it on the joint.
                canvasFrame.Children.Add(new Ellipse()
                {
                    Fill = Brushes.Blue,
                    Width = 5,
                    Height = 5,
                    Margin = new Thickness(pt.X - 2.5, pt.Y - 2.5, 0, 0),
                });
            }

            // Each fingertip is measured against whichever hand joint the frame holds.
            var rightHand = frame.Joints.FirstOrDefault(j => j.JointType == JointType.HandRight);
            // With no hand joint the point stays (0,0), but its distance below stays infinite, so
            // that point is never used as a line end.
            Point ptRightHand = (rightHand != null) ? TransformPoint(canvasFrame, (int)rightHand.Position.X, (int)rightHand.Position.Y) : new Point();

            var leftHand = frame.Joints.FirstOrDefault(j => j.JointType == JointType.HandLeft);
            Point ptLeftHand = (leftHand != null) ? TransformPoint(canvasFrame, (int)leftHand.Position.X, (int)leftHand.Position.Y) : new Point();

            foreach (Hand h in frame.Hands)
            {
                foreach (Fingertip f in h.Fingers)
                {
                    // Only the X coordinate is compared with the not-found marker, and a fingertip
                    // whose X matches gets neither a dot nor a line.
                    if (f.Position.X != Hand.FingerNotFound.X)
                    {
                        Point ptFinger = DrawingHelper.TransformPoint(canvasFrame, (int)f.Position.X, (int)f.Position.Y);

                        double distRightHand = Double.PositiveInfinity;
                        double distLeftHand = Double.PositiveInfinity;

                        // Distances are measured after scaling, in canvas pixels, so on a canvas
                        // that is not 4:3 they can rank the hands differently from raw joint
                        // space.
                        if (rightHand != null)
                            distRightHand = MathHelper.GetDistance(ptFinger.X, ptRightHand.X, ptFinger.Y, ptRightHand.Y);
                        if (leftHand != null)
                            distLeftHand = MathHelper.GetDistance(ptFinger.X, ptLeftHand.X, ptFinger.Y, ptLeftHand.Y);

                        // An absent hand keeps an infinite distance and never wins. When both
                        // distances are equal, no connecting line is drawn and only the fingertip
                        // dot appears.
                        if (distRightHand < distLeftHand)
                        {
                            canvasFrame.Children.Add(new Line()
                            {
                                Stroke = Brushes.BlueViolet,
                                StrokeThickness = 1,
                                X1 = ptFinger.X,
                                Y1 = ptFinger.Y,
                                X2 = ptRightHand.X,
                                Y2 = ptRightHand.Y
                            });
                        }else if (distRightHand > distLeftHand)
                        {
                            canvasFrame.Children.Add(new Line()
                            {
                                Stroke = Brushes.BlueViolet,
                                StrokeThickness = 1,
                                X1 = ptFinger.X,
                                Y1 = ptFinger.Y,
                                X2 = ptLeftHand.X,
                                Y2 = ptLeftHand.Y
                            });
                        }

                        // The dot is added after the line, so it draws on top of it, and the 1.5
                        // offset centres the 3-pixel dot on the fingertip.
                        canvasFrame.Children.Add(new Ellipse()
                        {
                            Fill = Brushes.DarkBlue,
                            Width = 3,
                            Height = 3,
                            Margin = new Thickness(ptFinger.X - 1.5, ptFinger.Y - 1.5, 0, 0),
                        });
                    }
                }
            }
        }

        public static void DrawPolygon(Canvas canvas, Point[] points, DrawingType type)
        {
            // Any DrawingType other than SMALL or BIG keeps black at width 1.
            SolidColorBrush brush = Brushes.Black;
            int thickness = 1;

            //Sie off = 1, sized = 2, big = 5
            if (type == DrawingType.SMALL)
            {
                brush = Brushes.DarkBlue;
                thickness = 2;
            }
            else if (type == DrawingType.BIG)
            {
                brush = Brushes.Green;
                thickness = 5;
            }

            // Lines join consecutive points only, so n points give n-1 lines and the shape stays
            // open. With fewer than two points nothing is drawn.
            if (points.Length > 1)
            {
                for (int i = 0; i < points.Length - 1; i++)
                {
                    canvas.Children.Add(new Line()
                    {
                        Stroke = brush,
                        StrokeThickness = thickness,
                        X1 = points[i].X,
                        Y1 = points[i].Y,
                        X2 = points[i + 1].X,
                        Y2 = points[i + 1].Y
                    });
                }
            }
        }

        /// <summary>
        /// Returns one canvas point per requested joint type, in the order given, using the first
        /// matching joint. Absent joint types are skipped and later points shift forward. The array
        /// still has ids.Count() slots, so trailing slots keep the default (0,0): a torso with
        /// Spine missing yields HipCenter, ShoulderCenter, Head, (0,0).
        /// </summary>
        public static Point[] GetBodySegment(Canvas canvasFrame, IEnumerable<Articulation> joints, params JointType[] ids)
        {
            var points = new Point[ids.Count()];
            int i = 0;

            foreach (var id in ids)
            {
                var j = joints.FirstOrDefault(jnt => jnt.JointType == id);
                if (j != null)
                {
                    points[i] = DrawingHelper.TransformPoint(canvasFrame, (int)j.Position.X, (int)j.Position.Y);
                    i++;
                }
            }
            return points;
        }
    }
}
