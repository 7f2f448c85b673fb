namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Taille d'affichage d'une <see cref="ValderelImage"/>.
    /// </summary>
    public enum ValderelImageSize
    {
        Normal,
        Large
    }
}
