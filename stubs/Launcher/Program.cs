// The host's part of the Android stand-in, as a console program: it starts the app as Android
// would, prints the top screen, and then takes one command a line until "quit" (see Phone.Commands).
//   Launcher [--device DIR] [--fresh] [--app ASSEMBLY]
// The device folder holds what the app stores on the phone (settings, database, secure storage); it
// is kept between starts, as on a phone, unless --fresh empties it first. The app finds the web API
// through its own settings (TELLARA_HOST, TELLARA_SCHEME), set in the environment.
using System.Reflection;
using Launcher;

var device = Path.Combine(Path.GetTempPath(), "tellara-device");
var appName = "TellaRa.Droid";
var fresh = false;
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--device": device = Path.GetFullPath(args[++i]); break;
        case "--app": appName = args[++i]; break;
        case "--fresh": fresh = true; break;
        default: Console.Error.WriteLine("usage: Launcher [--device DIR] [--fresh] [--app ASSEMBLY]"); return 2;
    }
}

if (fresh && Directory.Exists(device)) Directory.Delete(device, true);
Directory.CreateDirectory(device);
// The phone's storage: the app's home, data and documents folders all lie in the device folder.
Environment.SetEnvironmentVariable("HOME", device);
Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(device, ".local", "share"));

var phone = new Phone();
phone.Launch(Assembly.Load(appName));
Console.WriteLine(phone.Screen());
Console.WriteLine("commands: " + Phone.Commands);
while (true)
{
    Console.Write("> ");
    var line = Console.ReadLine();
    if (line == null || line.Trim() == "quit") break;
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith('#')) continue;
    try { Console.WriteLine(phone.Run(line)); }
    catch (Exception e) { Console.WriteLine("!! " + (e is AggregateException a ? a.InnerException : e).Message); }
}
phone.Close();
return 0;
