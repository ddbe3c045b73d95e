/*
 * Runs the player on a fixed-rate frame loop while a background thread feeds lines from standard
 * input into a queue. A command is taken only after the wait asked for by the previous one has
 * elapsed. Frames keep running in between, with Fingers supplying each frame's touches before
 * Engine.Step. The loop ends when Execute returns false or when input is exhausted and drained.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host: starts the backend replacement and the player, runs frames at a fixed
    /// rate and reads one command a line from standard input (see README). Ends on quit or end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            string persistent = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "app-host-persistent");
            // Read before StartBackend, so a backend that already existed is left running at exit.
            bool ownBackend = HostShell.Backend == null;
            HostShell.StartBackend();
            HostShell.Boot(persistent);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.In.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double resumeAt = 0, nextFrame = 0;
            while (true)
            {
                if (clock.Elapsed.TotalSeconds >= resumeAt)
                {
                    if (lines.TryTake(out var line))
                    {
                        Engine.Out.WriteLine("> " + line);
                        if (!HostShell.Execute(line, out float wait)) break;
                        // A command returning a wait of 2 blocks further commands for 2 seconds of
                        // clock time, while frames continue.
                        resumeAt = clock.Elapsed.TotalSeconds + wait;
                    }
                    else if (lines.IsCompleted) break;
                }
                Fingers.BeforeFrame();
                Engine.Step();
                // nextFrame is an absolute schedule from the clock's start, so a frame that
                // overruns makes the sleep negative and later frames run without sleeping until
                // the schedule is caught up, rather than drifting.
                nextFrame += Engine.FrameTime;
                double sleep = nextFrame - clock.Elapsed.TotalSeconds;
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            if (ownBackend) HostShell.StopBackend();
            return 0;
        }
    }
}
