/*
 * Exposes Bluetooth input device names and a callback that receives text as a string.
 */
using System;

namespace Valderel.Core.Forms.Interfaces
{
    public interface IBluetoothInputDeviceTarget
    {
        string[] BluetoothInputDevices { get; set; }

        Action<string> SetTextFromBluetoothInputDeviceMethod { get; set; }
    }
}
