/*
 * A two-thumb range control built from two inner sliders, LowerSlider and UpperSlider. Minimum,
 * Maximum, LowerValue and UpperValue are dependency properties defaulting to 0.0, so they can be
 * set or bound from XAML. Once the control has loaded, a change to either slider pushes the other
 * one away when the gap drops to 0.01 or less, clamped to Minimum or Maximum.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.UserControls
{
    /// <summary>
    /// Interaction logic for SliderDoubleControl.xaml
    /// </summary>
    public partial class SliderDoubleControl : UserControl
    {
        /// <summary>
        /// Minimum and Maximum are the clamp bounds in the two change handlers. With the 0.0
        /// defaults left in place, moving LowerSlider to 3 while UpperSlider is at 2 sets
        /// UpperSlider to Math.Min(3.01, 0.0) = 0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(SliderDoubleControl),
                                                  new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(SliderDoubleControl),
                                                  new UIPropertyMetadata(0.0));

        /// <summary>
        /// Retourne ou défini la valeur du premier curseur du sliderDouble
        /// </summary>
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(SliderDoubleControl),
                                                  new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(SliderDoubleControl),
                                                  new UIPropertyMetadata(0.0));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Retourne ou défini la valeur du premier slider du slider-double
        /// </summary>
        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }
        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        public SliderDoubleControl()
        {
            this.InitializeComponent();
            // The handlers are wired on Loaded rather than here; LowerSlider and UpperSlider are
            // created by InitializeComponent.
            this.Loaded += new RoutedEventHandler(Slider_Loaded);
        }
        protected void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            LowerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LowerSlider_ValueChanged);
            UpperSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(UpperSlider_ValueChanged);
        }

        private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Example: LowerSlider moves to 5.0 while UpperSlider is at 5.005; since 5.005 <=
            // 5.01, UpperSlider becomes Math.Min(5.01, Maximum). Setting it raises
            // UpperSlider_ValueChanged, so the two handlers can trigger each other.
            if (UpperSlider.Value <= LowerSlider.Value + 0.01)
            {
                UpperSlider.Value = Math.Min(LowerSlider.Value + 0.01, Maximum);
            }
        }

        private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (LowerSlider.Value >= UpperSlider.Value - 0.01)
            {
                // Mirror of the lower handler: LowerSlider is pushed down to 0.01 below
                // UpperSlider, but never below Minimum.
                LowerSlider.Value = Math.Max(UpperSlider.Value - 0.01, Minimum);
            }
        }
    }
}
