using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelleLin;

namespace SelleLinExample
{
    // The library as a caller uses it, against a sensor on the port given (default /dev/ttyUSB0).
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // the library's awaits continue on the WinForms message loop, as in a program's form
            var context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            context.Post(async _ =>
            {
                try { await Run(args.Length > 0 ? args[0] : "/dev/ttyUSB0"); }
                catch (Exception e) { Console.WriteLine(e); }
                Application.ExitThread();
            }, null);
            Application.Run();
        }

        static async Task Run(string port)
        {
            var dms = new clsDMSv3();
            dms.Com = new ComV3(new ComConnectV3 { Name = "COM: " + port, ShortName = port, ConnectString = port });
            Console.WriteLine("open " + (dms.Com.Open() == 0));

            Console.WriteLine("synchronize " + await dms.DMSsynchronize());
            Print(dms.target);

            dms.CalNew = new clsDMSv3.CalTable { slot = 5, descr = "example cal", Gain = 50, RCgain = 0 };
            for (int i = 0; i < 4; i++) dms.CalNew.AddPnt(5 + 10 * i, clsUOMv3.E_UOM.mm, 1 + i * 1.25, 60 + i * 40);
            dms.sendNewCal = true;
            Console.WriteLine("write cal " + await dms.DMSsynchronize());
            Console.WriteLine("read back " + await dms.GetCals() + ", equal " + dms.CalTables[4].CalEqual(dms.CalNew));
            string text = dms.CalToString(5);
            Console.WriteLine(text);
            clsDMSv3.CalTable back = dms.StringToCal(text);
            Console.WriteLine("StringToCal " + back + ": " + string.Join(" ", back.Pnts.Select(p => p.Distance + "/" + p.signal + "/" + p.snr)));

            Console.WriteLine("stream " + await dms.StreamRead(true));
            for (int i = 0; i < 3; i++)
            {
                await dms.DMSsynchronize();
                Print(dms.target);
            }
            Console.WriteLine("stream exit " + await dms.streamExit());

            int bps = dms.Ro.bpsRange.First(b => b != dms.Com.Connect.BPS);
            Console.WriteLine("BPSchange " + bps + ": " + await dms.BPSchange(bps) + ", port at " + dms.Com.Connect.BPS);
            Console.WriteLine("ping " + await dms.ping());
            dms.Com.Close();
        }

        static void Print(clsDMSv3.Target t)
        {
            Console.WriteLine("target signal " + t.signal + " snr " + t.snr + " near " + t.near.ToDbl(clsUOMv3.E_UOM.mm) + " mm (" + t.near + ")");
        }
    }
}
