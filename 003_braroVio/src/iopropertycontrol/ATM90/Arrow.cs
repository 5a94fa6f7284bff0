/*
 * The four end coordinates are dependency properties that redraw and remeasure the shape when
 * changed. DefiningGeometry builds a new frozen geometry from them on each call, and Shape strokes
 * it with its own Stroke. The geometry has two open, unfilled figures: the shaft, and the head as
 * one polyline from one wing through the tip to the other wing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// A phasor of the pointer diagram: a line from (X1,Y1) to (X2,Y2) with an arrowhead at the
    /// end point.
    /// </summary>
    public class Arrow : Shape
    {
        /// <summary>
        /// AffectsMeasure is set because the shape's bounds change with its end points.
        /// </summary>
        public static readonly DependencyProperty X1Property = DependencyProperty.Register("X1", typeof(double), typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty Y1Property = DependencyProperty.Register("Y1", typeof(double), typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty X2Property = DependencyProperty.Register("X2", typeof(double), typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty Y2Property = DependencyProperty.Register("Y2", typeof(double), typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double X1 { get { return (double)GetValue(X1Property); } set { SetValue(X1Property, value); } }
        public double Y1 { get { return (double)GetValue(Y1Property); } set { SetValue(Y1Property, value); } }
        public double X2 { get { return (double)GetValue(X2Property); } set { SetValue(X2Property, value); } }
        public double Y2 { get { return (double)GetValue(Y2Property); } set { SetValue(Y2Property, value); } }

        protected override Geometry DefiningGeometry
        {
            get
            {
                Point start = new Point(X1, Y1);
                Point end = new Point(X2, Y2);
                StreamGeometry g = new StreamGeometry();
                using (StreamGeometryContext c = g.Open())
                {
                    c.BeginFigure(start, false, false);
                    c.LineTo(end, true, false);
                    // Points from the tip back along the shaft, which is where the wings lie.
                    Vector v = start - end;
                    // A zero-length arrow gets no head, since normalizing a zero vector gives no
                    // direction.
                    if (v.Length > 0)
                    {
                        // Head of 10 px, 30 degrees to each side of the shaft.
                        v.Normalize();
                        v *= 10;
                        Matrix m = Matrix.Identity;
                        // For start (0,0) and end (100,0), v is (-10,0); turned by +30 and then
                        // -30 degrees it gives wings at about (91.34,-5) and (91.34,5).
                        m.Rotate(30);
                        c.BeginFigure(end + v * m, false, false);
                        c.LineTo(end, true, false);
                        // Minus 60 from the +30 already applied leaves -30, the mirror of the
                        // first wing.
                        m.Rotate(-60);
                        c.LineTo(end + v * m, true, false);
                    }
                }
                // Frozen because a new geometry is built and used unchanged on every call.
                g.Freeze();
                return g;
            }
        }
    }
}
