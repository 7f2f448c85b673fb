// Stand-in de ProgressRing.Forms.Plugin (paquet non servi ici) : anneau de progression ; la progression animée est reportée sur Progress.
using Xamarin.Forms;

namespace ProgressRingControl.Forms.Plugin
{
    /// <summary>Barre de progression dessinée en anneau.</summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly BindableProperty AnimatedProgressProperty =
            BindableProperty.Create(nameof(AnimatedProgress), typeof(double), typeof(ProgressRing), 0d,
                propertyChanged: (b, o, n) => ((ProgressRing)b).Progress = (double)n);

        public double RingThickness { get; set; }
        public Color RingBaseColor { get; set; }
        public Color RingProgressColor { get; set; }

        /// <summary>Progression (0 à 1) à atteindre en animant l'anneau.</summary>
        public double AnimatedProgress
        {
            get => (double)GetValue(AnimatedProgressProperty);
            set => SetValue(AnimatedProgressProperty, value);
        }
    }
}
