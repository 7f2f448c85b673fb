/*
 * An item shown in a list: up to three texts and two colors held as integers.
 */
namespace Valderel.Core.Collections
{
    public interface IDisplayableItem
    {
        string Text1 { get; }
        string Text2 { get; }
        string Text3 { get; }
        int BackColor { get; }
        int ForeColor { get; }
    }
}
