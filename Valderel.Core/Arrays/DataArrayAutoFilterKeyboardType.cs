/*
 * Keyboard kinds for auto-filter input; Default holds unless InitializeAutoFilter parses another.
 */
namespace Valderel.Core.Arrays
{
    public enum DataArrayAutoFilterKeyboardType
    {
        Default,
        Integer,
        Numeric
    }
}
