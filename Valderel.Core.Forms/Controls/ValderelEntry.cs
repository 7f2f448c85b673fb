/*
 * Entry subclass that stores extra settings for keyboard action handling and Bluetooth input
 * devices, as bindable properties plus one plain delegate; the class itself reads none of them.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using Valderel.Core.Forms.Interfaces;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelEntry : Entry
        , ITextEditor
        , IBluetoothInputDeviceTarget
    {
        /// <summary>
        /// Defaults to KeyboardActionType.Done when never set.
        /// </summary>
        public static readonly BindableProperty KeyboardActionTypeProperty =
            BindableProperty.Create(nameof(KeyboardActionType), typeof(KeyboardActionType), typeof(ValderelEntry), KeyboardActionType.Done);
        public KeyboardActionType KeyboardActionType
        {
            get { return (KeyboardActionType)GetValue(KeyboardActionTypeProperty); }
            set { SetValue(KeyboardActionTypeProperty, value); }
        }

        /// <summary>
        /// No default value is given, so the command is null until bound or set.
        /// </summary>
        public static readonly BindableProperty KeyboardActionCommandProperty =
            BindableProperty.Create(nameof(KeyboardActionCommand), typeof(ICommand), typeof(ValderelEntry));
        public ICommand KeyboardActionCommand
        {
            get { return (ICommand)GetValue(KeyboardActionCommandProperty); }
            set { SetValue(KeyboardActionCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to null, not an empty array.
        /// </summary>
        public static readonly BindableProperty BluetoothInputDevicesProperty =
            BindableProperty.Create(nameof(BluetoothInputDevices), typeof(string[]), typeof(ValderelEntry));
        public string[] BluetoothInputDevices
        {
            get { return (string[])GetValue(BluetoothInputDevicesProperty); }
            set { SetValue(BluetoothInputDevicesProperty, value); }
        }

        /// <summary>
        /// A plain auto-property, not bindable: assigning it raises no property change and it
        /// cannot be bound from markup.
        /// </summary>
        public Action<string> SetTextFromBluetoothInputDeviceMethod
        {
            get; set;
        }
    }
}
