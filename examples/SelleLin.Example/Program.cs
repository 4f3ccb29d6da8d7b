using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelleLin;

namespace SelleLinExample
{
    // The library as a caller uses it, against a DMS sensor on the port given (default /dev/ttyUSB0)
    // and, for the firmware update of a UCM, a UCM sensor on the second port given.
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
                try { await Run(args.Length > 0 ? args[0] : "/dev/ttyUSB0", args.Length > 1 ? args[1] : null); }
                catch (Exception e) { Console.WriteLine(e); }
                Application.ExitThread();
            }, null);
            Application.Run();
        }

        static async Task Run(string port, string ucmPort)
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

            await Firmware(port, ucmPort);
        }

        // firmware: FullUpdate as a form drives it, then a UCM through the v2 protocol
        static async Task Firmware(string port, string ucmPort)
        {
            var form = new Form();
            ComboBox cmbPort = new ComboBox(), cmbType = new ComboBox(), cmbFWver = new ComboBox(), cmbCable = new ComboBox();
            cmbCable.Items.AddRange(new object[] { "as is", "RC", "D" });
            var txtSerial = new TextBox { Text = "4321" };
            var txt1 = new TextBox { Multiline = true };
            form.Controls.AddRange(new Control[] { cmbPort, cmbType, cmbFWver, cmbCable, txtSerial, txt1 });
            form.Show();
            ComUtilV3.AddCmbBox(cmbPort);
            await ComUtilV3.FindComsAsync();
            cmbPort.SelectedItem = cmbPort.Items.Cast<ComConnectV3>().First(c => c.ShortName == port);
            clsFW_v2.SetFWcontrols(cmbType, cmbFWver, cmbCable);
            cmbType.SelectedValue = clsDMSv3.E_DMS_HWtype.DMS;
            cmbCable.SelectedIndex = 1;
            Console.WriteLine("FullUpdate " + cmbFWver.SelectedItem + ": " + await clsFW_v2.FullUpdate(cmbPort, txt1, cmbType, cmbFWver, cmbCable, txtSerial));
            Console.WriteLine(txt1.Text);
            var dms = new clsDMSv3();
            dms.Com = new ComV3((ComConnectV3)cmbPort.SelectedItem);
            dms.Com.Open();
            Console.WriteLine("getConfig " + await dms.GetConfig() + ": serial " + dms.Ro.serial + " RCDcode " + dms.Ro.RCDcode);
            dms.Com.Close();

            if (ucmPort == null) return;
            var ucm = new ComV3(new ComConnectV3 { ConnectString = ucmPort });
            Console.WriteLine("UCM update: " + await new clsFW_v2().StartFWupdate(ucm, clsDMSv3.E_DMS_HWtype.UCM, "2.0.0", txt1));
            Console.WriteLine(txt1.Text);
            ucm.Open();
            ucm.WriteLn("/idn");
            Console.WriteLine(await ucm.ReadLn());
            ucm.Close();
            form.Close();
        }

        static void Print(clsDMSv3.Target t)
        {
            Console.WriteLine("target signal " + t.signal + " snr " + t.snr + " near " + t.near.ToDbl(clsUOMv3.E_UOM.mm) + " mm (" + t.near + ")");
        }
    }
}
