// Stand-in for the Arc shape of the Expression drawing library (Microsoft.Expression.Drawing.dll),
// which no package registry serves. Written from its callers: 014 MainWindow.xaml (animates EndAngle)
// and 007 Arc_Control. Draws the ring segment between StartAngle and EndAngle.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Expression.Media;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Media")]

namespace Microsoft.Expression.Media
{
    public enum UnitType
    {
        Pixel,
        Percent
    }
}

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// Ring segment in the arranged box: angles in degrees, 0 at the top, growing clockwise.
    /// ArcThickness is in pixels, or with Percent a fraction (0..1) of the radius.
    /// </summary>
    public sealed class Arc : Shape
    {
        private const FrameworkPropertyMetadataOptions Affects =
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender;

        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
            "StartAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, Affects));
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(
            "EndAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(90d, Affects));
        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register(
            "ArcThickness", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, Affects));
        public static readonly DependencyProperty ArcThicknessUnitProperty = DependencyProperty.Register(
            "ArcThicknessUnit", typeof(UnitType), typeof(Arc), new FrameworkPropertyMetadata(UnitType.Pixel, Affects));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        public UnitType ArcThicknessUnit
        {
            get { return (UnitType)GetValue(ArcThicknessUnitProperty); }
            set { SetValue(ArcThicknessUnitProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var size = RenderSize;
                var outer = Math.Min(size.Width, size.Height) / 2;
                var start = Math.Min(StartAngle, EndAngle);
                var sweep = Math.Abs(EndAngle - StartAngle);
                if (outer <= 0 || sweep <= 0)
                {
                    return Geometry.Empty;
                }
                var thickness = ArcThicknessUnit == UnitType.Percent ? ArcThickness * outer : ArcThickness;
                var inner = Math.Max(0, outer - Math.Max(0, thickness));
                var center = new Point(size.Width / 2, size.Height / 2);
                if (sweep >= 360)
                {
                    var ring = new GeometryGroup { FillRule = FillRule.EvenOdd };
                    ring.Children.Add(new EllipseGeometry(center, outer, outer));
                    ring.Children.Add(new EllipseGeometry(center, inner, inner));
                    ring.Freeze();
                    return ring;
                }
                var large = sweep > 180;
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    ctx.BeginFigure(PointAt(center, outer, start), true, true);
                    ctx.ArcTo(PointAt(center, outer, start + sweep), new Size(outer, outer), 0, large, SweepDirection.Clockwise, true, false);
                    ctx.LineTo(PointAt(center, inner, start + sweep), true, false);
                    ctx.ArcTo(PointAt(center, inner, start), new Size(inner, inner), 0, large, SweepDirection.Counterclockwise, true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            var radians = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }
    }
}
