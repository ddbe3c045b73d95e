// Stand-in: a small working replacement for the app's web backend.
// Usage: dotnet run --project stubs/Server [-- <port>]   (default port 8090)
// Runs until standard input closes or Ctrl+C.
namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            using var server = new BackendServer(BackendServer.FindDataDir(), port);
            server.Start();
            Console.WriteLine($"backend listening on http://127.0.0.1:{port}/");

            using var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null) { }
                done.Set();
            }) { IsBackground = true }.Start();

            done.Wait();
            server.Stop();
            Console.WriteLine("backend stopped");
            return 0;
        }
    }
}
