// Stand-in for the MaterialDesignThemes package: draws the icon named by Kind in the
// Foreground brush, taking its path data from the Material.Icons package.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Material.Icons;

namespace MaterialDesignThemes.Wpf
{
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.Pin, FrameworkPropertyMetadataOptions.AffectsRender));

        static PackIcon()
        {
            ForegroundProperty.OverrideMetadata(typeof(PackIcon),
                new FrameworkPropertyMetadata(SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        protected override Size MeasureOverride(Size constraint) => new Size(16, 16);

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Material Design icons are drawn on a 24 x 24 grid.
            var data = MaterialIconDataProvider.GetData(Enum.Parse<MaterialIconKind>(Kind.ToString()));
            drawingContext.PushTransform(new ScaleTransform(ActualWidth / 24, ActualHeight / 24));
            drawingContext.DrawGeometry(Foreground, null, Geometry.Parse(data));
            drawingContext.Pop();
        }
    }
}
