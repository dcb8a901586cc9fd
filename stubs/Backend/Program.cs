// Stand-in for the school platform's web API and sign-in server, as a console program:
//   dotnet run --project stubs/Backend -- DATA.json [PORT]
// It serves on 127.0.0.1 until Enter or Ctrl+C, and writes every request it gets to the console.
using TellaRa.Backend;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: Backend DATA.json [PORT]");
    return 2;
}

using var server = new BackendServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
server.Log = Console.Out;
server.Start();
Console.WriteLine($"Stand-in backend on {server.Host}; start the app with TELLARA_HOST={server.Host} TELLARA_SCHEME=http");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
_ = Task.Run(() => { if (Console.ReadLine() != null) stop.Set(); });
stop.Wait();
return 0;
