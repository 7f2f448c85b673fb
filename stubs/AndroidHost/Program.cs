// Lanceur : démarre l'application, écrit la page à l'écran à chaque changement, tourne jusqu'à l'arrêt (Ctrl+C).
using System;
using System.Threading;
using AndroidHost;

var activity = Launcher.Start();
Console.WriteLine($"Données : {System.IO.Path.GetDirectoryName(Android.App.Application.Context.FilesDir.AbsolutePath)}");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) =>
{
    e.Cancel = true;
    stop.Set();
};
string shown = null;
do
{
    var page = Launcher.Describe(activity);
    if (page != shown)
        Console.WriteLine($"Page à l'écran : {shown = page}");
}
while (!stop.Wait(500));
