/*
 * Declares device orientation values and a service that reports orientation and plays a click
 * sound.
 */
namespace Valderel.Core.Forms.Interfaces
{
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait
    }

    public interface IDeviceInfo
    {
        DeviceOrientations GetOrientation();

        void PlayClickSound();

    }
}
