/*
 * Keeps one background read loop per Bluetooth device name and passes each line read to the
 * callbacks registered for that name. AddListener creates a BluetoothCommunication and starts it
 * on the thread pool the first time a name is requested. RemoveListener stops and disposes it once
 * its last callback is gone. Each communication finds the bonded device by name or alias, opens an
 * RFCOMM socket, and reads text lines until cancelled, cleaning each line and calling the
 * listeners under a lock. After a failure it retries every 200 ms. The file also defines the event
 * arguments for download progress.
 */
#region Imports
using Android.Bluetooth;
using Android.Media;
using Java.IO;
using Java.Util;
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks; 
#endregion

namespace Valderel.Core.Forms.Droid.Networking
{
    /// <summary>
    /// Classe de gestion de la connexion bluetooth d'un point de vue métier
    /// </summary>
    public class BluetoothInputServiceAndroid
    {
        /// <summary>
        /// Effectively keyed by DeviceName: AddListener only adds an entry when none with that name
        /// exists, so SingleOrDefault finds at most one.
        /// </summary>
        private List<BluetoothCommunication> Communications { get; } = new List<BluetoothCommunication>();

        /// <summary>
        /// Classe représentant la connexion bluetooth entre l'application et le lecteur de codebarres
        /// </summary>
        private class BluetoothCommunication : IDisposable
        {
            public string DeviceName { get; private set; }
            /// <summary>
            /// RemoveListener in the outer class reads this to decide when to tear the connection
            /// down.
            /// </summary>
            public bool HasListener
            {
                get { return Listeners.Count > 0; }
            }

            private List<Action<string>> Listeners { get; } = new List<Action<string>>();

            /// <summary>
            /// Shared by Start, ReadLine and Stop. Dispose sets it to null, which is why the outer
            /// loop in Start tests for null.
            /// </summary>
            private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();


            public BluetoothCommunication(string deviceName)
            {
                DeviceName = deviceName;
            }

            /// <summary>
            /// The list is locked on this instance because Start calls the callbacks from its
            /// background thread while these methods change the list from the caller's thread.
            /// </summary>
            public void AddListener(Action<string> callback)
            {
                lock (this)
                {
                    Listeners.Add(callback);
                }
            }

            public void RemoveListener(Action<string> callback)
            {
                lock (this)
                {
                    Listeners.Remove(callback);
                }
            }

            /// <summary>
            /// Runs until Stop is called. Each pass looks up the adapter and device again, connects
            /// and reads lines. On an exception or disconnect, the finally block closes the socket
            /// and the loop waits 200 ms before retrying. The loop ends for good when there is no
            /// adapter, Bluetooth is off, or no bonded device matches, because those cases break
            /// out rather than retry.
            /// </summary>
            public void Start()
            {

#pragma warning disable CA1422 // Ce code ne peut pas être appelé à partir de la version "Android 31"
                BluetoothAdapter bluetoothAdapter = null;

                // Recherche du dispositif (même si le processus décrit dans la documentation technique ne prévoit qu'un seul dispositif)
                BluetoothDevice bluetoothDevice = null;

                // Connexion avec le dispositif
                BluetoothSocket socket = null;

                while (CancellationTokenSource != null && !CancellationTokenSource.IsCancellationRequested)
                {
                    try
                    {
                        bluetoothAdapter = BluetoothAdapter.DefaultAdapter;

                        // Pas de bluetooth sur le téléphone
                        if (bluetoothAdapter == null)
                        {
                            break;
                        }

                        // Le bluetooth du téléphone est désactivé
                        if (!bluetoothAdapter.IsEnabled)
                        {
                            break;
                        }

                        // A device matches if its Name equals DeviceName, or if the value from a
                        // getAliasName method does. The method is looked up by reflection, and
                        // when it is absent the comparison uses an empty string instead.
                        foreach (BluetoothDevice item in bluetoothAdapter.BondedDevices)
                        {
                            if (StringUtils.Equals(item.Name, this.DeviceName))
                            {
                                bluetoothDevice = item;
                                break;
                            }

                            var getAliasNameMethod = ((Java.Lang.Object)item).Class.GetMethod("getAliasName");
                            if (StringUtils.Equals(getAliasNameMethod != null ? (String)getAliasNameMethod.Invoke(((Java.Lang.Object)item)) : "", this.DeviceName))
                            {
                                bluetoothDevice = item;
                                break;
                            }

                        }

                        if (bluetoothDevice == null)
                        {
                            break;
                        }

                        // Standard SerialPortService ID
                        string serialPortUuid = "00001101-0000-1000-8000-00805f9b34fb";
                        var uuidFromString = UUID.FromString(serialPortUuid);

                        // Connect blocks until connected or throws; a throw goes through the
                        // finally block and then the retry delay.
                        socket = bluetoothDevice.CreateInsecureRfcommSocketToServiceRecord(uuidFromString);

                        if (socket != null)
                        {
                            socket.Connect();
                            if (socket.IsConnected)
                            {
                                // PropAck sounds once per successful connection, PropBeep once per
                                // non-empty line read, and PropNack when a connected socket is
                                // closed.
                                PlaySound(Tone.PropAck);

                                while (!CancellationTokenSource.IsCancellationRequested)
                                {
                                    // ReadLine returns null only after cancellation, so the inner
                                    // loop then ends.
                                    var input = this.ReadLine(socket);
                                    if (input != null)
                                    {
                                        PlaySound(Tone.PropBeep);

                                        // Character code 29 is itself a control character, so it
                                        // is turned into '=' before the filter removes the others.
                                        // For example, "A", char 29, "B", tab becomes "A=B".
                                        input = input.Replace(Convert.ToChar(29), '=');
                                        input = new String(input.ToCharArray()
                                                        .Where(c => 
                                                            !Char.IsControl(c)
                                                            )
                                                        .ToArray());
                                        // Callbacks run on this background thread while the
                                        // instance lock is held, so a slow callback delays reading
                                        // and any concurrent AddListener or RemoveListener.
                                        lock (this)
                                        {
                                            foreach (var item in Listeners)
                                            {
                                                item(input);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    catch (System.Exception) { }
                    finally
                    {
                        // IsConnected is read before Close, so the Nack tone plays only for a
                        // socket that was still connected when the pass ended.
                        var hasBeenConnected = socket?.IsConnected ?? false;
                        socket?.Close();
                        ((Java.Lang.Object)socket)?.Dispose();

                        if (hasBeenConnected)
                            PlaySound(Tone.PropNack);
                    }
                    Thread.Sleep(200);
                }

#pragma warning restore
            }

            /// <summary>
            /// Each tone uses a fresh generator on the notification stream at volume 100 and
            /// releases it right after StartTone.
            /// </summary>
            private static void PlaySound(Tone tone)
            {
                using (ToneGenerator tg = new ToneGenerator(Stream.Notification, 100))
                {
                    tg.StartTone(tone);
                    tg.Release();
                }
            }

            /// <summary>
            /// Polls Ready every 200 ms instead of blocking, so cancellation is seen within one
            /// interval, and empty lines are skipped. A dropped socket throws, which makes Start
            /// reconnect. A cancellation during a pending read makes Wait throw, and Start's catch
            /// takes it.
            /// </summary>
            private string ReadLine(BluetoothSocket socket)
            {
                using (var input = new InputStreamReader(socket.InputStream))
                {
                    using (var reader = new BufferedReader(input))
                    {
                        while (!CancellationTokenSource.IsCancellationRequested)
                        {
                            if (reader.Ready())
                            {
                                var readingTask = reader.ReadLineAsync(); // This will read in a separate thread because we are in a "Task.Run".
                                readingTask.Wait(CancellationTokenSource.Token); // Wait the read operation to finish or cancelation is requested.
                                if (readingTask.IsCompleted)
                                {
                                    var res = readingTask.Result;
                                    if (res.Length > 0)
                                        return res;
                                }
                            }
                            Thread.Sleep(200);
                            if (!socket.IsConnected)
                                throw new Exception();
                        }
                    }
                }
                return null;
            }


            /// <summary>
            /// Only signals: Start and ReadLine exit at their next check of the token.
            /// </summary>
            public void Stop()
            {
                CancellationTokenSource.Cancel();
            }

            #region IDisposable Support
            /// <summary>
            /// Start's outer loop tolerates the null, but ReadLine and Stop do not, so Stop comes
            /// before Dispose, as in RemoveListener.
            /// </summary>
            public void Dispose()
            {
                CancellationTokenSource.Dispose();
                CancellationTokenSource = null;
            }
            #endregion
        }

        /// <summary>
        /// Add a listener to listen to the bluetooh port.
        /// </summary>
        /// <param name="bluetoothDevice"></param>
        /// <param name="callback"></param>
        public void AddListener(string bluetoothDevice, Action<string> callback)
        {
            // Names are compared here with ==.
            var communication = Communications.Where(c => c.DeviceName == bluetoothDevice).SingleOrDefault();
            if (communication == null)
            {
                communication = new BluetoothCommunication(bluetoothDevice);
                // Start is a blocking loop, so it runs on the thread pool. The communication is
                // listed immediately, whether or not a connection later succeeds.
                Task.Run(communication.Start);
                Communications.Add(communication);
            }
            communication.AddListener(callback);
        }

        public void RemoveListener(string bluetoothDevice, Action<string> callback)
        {
            var communication = Communications.Where(c => c.DeviceName == bluetoothDevice).SingleOrDefault();
            if (communication == null)
            {
                return;
            }
            communication.RemoveListener(callback);
            // Teardown happens only when the last callback for that device is removed. A later
            // AddListener for the same name starts a new communication.
            if (!communication.HasListener)
            {
                Communications.Remove(communication);
                communication.Stop();
                communication.Dispose();
            }
        }


    }

    #region Messages et classes de publications des tailles

    /// <summary>
    /// Message pour indiquer que le téléchargement de la mise à jour a progressé
    /// </summary>
    public class DownloadTaskProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Nombre de Kb téléchargé
        /// </summary>
        public long TotalBytes { get; }
        /// <summary>
        /// Nombre de Kb à télécharger
        /// </summary>
        public long TotalBytesExpected { get; }

        /// <summary>
        /// Both values are stored as given; no relation between them is checked.
        /// </summary>
        public DownloadTaskProgressChangedEventArgs(long totalBytes, long totalBytesExpected)
        {
            this.TotalBytes = totalBytes;
            this.TotalBytesExpected = totalBytesExpected;
        }

    }
    #endregion
}
