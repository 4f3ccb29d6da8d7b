using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelleLin.Tests
{
    static class UI
    {
        // runs work on an STA thread with a WinForms message loop, as a program does
        public static void Run(Func<Task> work, int timeoutMs = 120000)
        {
            Exception err = null;
            var t = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                SynchronizationContext.Current.Post(async _ =>
                {
                    try { await work(); }
                    catch (Exception e) { err = e; }
                    finally { Application.ExitThread(); }
                }, null);
                Application.Run();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            if (!t.Join(timeoutMs)) throw new TimeoutException("UI work did not finish");
            if (err != null) throw new Exception("UI work failed", err);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static async Task Until(Func<bool> cond, int timeoutMs = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("condition not met");
                await Task.Delay(20);
            }
        }
    }

    // the sensor stand-in (or the loopback plug) on a pseudo-terminal, as stubs/ports.sh serves it
    sealed class Port : IDisposable
    {
        static int next = 40;
        public readonly string Name;
        readonly Process socat;

        public Port(string deviceArgs = "", bool loopback = false)
        {
            Name = "/dev/ttyUSB" + Interlocked.Increment(ref next);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SelleLin.sln"))) dir = Path.GetDirectoryName(dir);
            string exec = loopback ? "cat" : "mono " + Path.Combine(dir, "stubs/DmsDevice/bin/Debug/net48/DmsDevice.exe") + " " + deviceArgs;
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,link={Name},raw,echo=0 \"EXEC:{exec}\"") { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(Name); i++) Thread.Sleep(50);
            Thread.Sleep(loopback ? 100 : 1500);
        }

        public ComConnectV3 Connect => new ComConnectV3 { Name = "COM: " + Name, ShortName = Name, ConnectString = Name };

        public void Dispose()
        {
            try { socat.Kill(); socat.WaitForExit(2000); } catch (Exception) { }
        }
    }
}
