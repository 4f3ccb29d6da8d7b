/*
 * Supplies the test harness. UI runs test bodies on one long-lived STA thread with a WinForms
 * message loop and closes modal dialogs by timer. Port links a pseudo-terminal to the device
 * program through socat. Tests run one at a time because that thread, its open forms and static
 * state are shared across tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelleLin.Tests
{
    static class UI
    {
        /// <summary>
        /// Set once by the first Run; later runs post to the same thread and loop.
        /// </summary>
        static SynchronizationContext context;
        /// <summary>
        /// Rises each time the keeper form is asked to close, which tests use to see a program's
        /// exit.
        /// </summary>
        public static int ExitCalls;

        // runs work on one STA thread with a WinForms message loop, as a program does
        public static void Run(Func<Task> work, int timeoutMs = 120000)
        {
            if (context == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                    // a program's Application.Exit closes its forms but leaves this loop running
                    var keeper = new Form { ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(-2000, -2000) };
                    keeper.FormClosing += (s, e) => { ExitCalls++; e.Cancel = true; };
                    keeper.Show();
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Waits for the context to exist before the first Post uses it.
                ready.Wait();
            }
            Exception err = null;
            var done = new ManualResetEventSlim();
            // Posting starts the work on the UI thread. Its exception is carried back and rethrown
            // on the calling thread, and after timeoutMs the test fails even though the work may
            // still be running.
            context.Post(async _ =>
            {
                try { await work(); }
                catch (Exception e) { err = e; }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(timeoutMs)) throw new TimeoutException("UI work did not finish");
            if (err != null) throw new Exception("UI work failed", err);
        }

        // closes the next message box from the UI loop and gives its text
        public static Func<string> CloseNextBox()
        {
            var texts = CloseDialogs(1);
            return () => texts.FirstOrDefault();
        }

        // closes the next n modal windows (message boxes, file dialogs: cancelled) and keeps the boxes' texts
        public static System.Collections.Generic.List<string> CloseDialogs(int n)
        {
            var texts = new System.Collections.Generic.List<string>();
            // A WinForms timer ticks on the UI thread, so it can close a modal box while the code
            // that showed it is blocked. The box text is read from the private msgbox_text field
            // by reflection, and other dialogs are closed without adding text. The list fills
            // later, so read it once the dialogs are gone.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dlg == null) return;
                FieldInfo text = dlg.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null) texts.Add((string)text.GetValue(dlg));
                dlg.Close();
                if (--n == 0) timer.Stop();
            };
            timer.Start();
            return texts;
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
            // Names count up from /dev/ttyUSB41, so each port gets its own link.
            Name = "/dev/ttyUSB" + Interlocked.Increment(ref next);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SelleLin.sln"))) dir = Path.GetDirectoryName(dir);
            string exec = "mono " + Path.Combine(dir, "stubs/DmsDevice/bin/Debug/net48/DmsDevice.exe") + " " + (loopback ? "--loopback 57600" : deviceArgs);
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,link={Name},raw,echo=0 \"EXEC:{exec}\"") { UseShellExecute = false });
            // Waits up to 100 × 50 ms for socat's link to appear, then 1.5 s more.
            for (int i = 0; i < 100 && !File.Exists(Name); i++) Thread.Sleep(50);
            Thread.Sleep(1500);
        }

        /// <summary>
        /// Builds a new connection object on every read, so BPS changes a test makes stay with that
        /// object.
        /// </summary>
        public ComConnectV3 Connect => new ComConnectV3 { Name = "COM: " + Name, ShortName = Name, ConnectString = Name };

        public void Dispose()
        {
            try { socat.Kill(); socat.WaitForExit(2000); File.Delete(Name); } catch (Exception) { }
        }
    }
}
