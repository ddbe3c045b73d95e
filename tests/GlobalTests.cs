/*
 * Runs the host program's own entry point with scripted console input, "dump" and then "quit", in
 * a fresh temp folder. It then checks the exit code, the dumped object names in the log and that
 * both global services were initialized.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("App")]
    public class GlobalTests
    {
        [Fact]
        public void HostProgramBootsGlobalDumpsItAndQuits()
        {
            App.Reset();
            // Standard input is swapped for the script and restored in finally, so later tests
            // never read from it.
            var input = Console.In;
            Console.SetIn(new StringReader("dump\nquit\n"));
            try { Assert.Equal(0, Program.Main(new[] { Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")) })); }
            finally { Console.SetIn(input); }

            string log = App.Log.ToString();
            Assert.Contains("host <- Awake()", log);
            foreach (var name in new[] { "Global", "DebugManager", "GlobalCamera", "Global_UILayer_0", "GlobalDebugPanel(Clone)", "P_EnterMain" })
                Assert.Contains("  " + name, log);
            // Start ran init on both services: the auth data exists (getAuthenData would throw) and the profile version is 0.
            Assert.Null(App.Global<IAuthenticateDataManager>().getAuthenData().UT);
            Assert.Equal(0, App.Global<IUserInfoDataManager>().getInnerVer());
        }
    }
}
