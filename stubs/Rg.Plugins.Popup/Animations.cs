// Stand-in de Rg.Plugins.Popup (paquet non servi ici) : description des animations de popup (sans rendu, rien n'est dessiné ici).
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>Animation d'une popup.</summary>
    public interface IPopupAnimation
    {
    }

    /// <summary>Côté d'où la popup entre et sort.</summary>
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    /// <summary>Animation par mise à l'échelle.</summary>
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}
