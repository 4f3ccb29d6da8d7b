/*
 * Drives the SelleLin library from a console program on a WinForms message loop. First it runs a
 * DMS sensor session on one port: synchronize, write a calibration and read it back, round-trip it
 * through text, stream a few readings and change the baud rate. Then it shows a calibration on a
 * chart through clsChart_v2 with simulated mouse input, shows PropertyChanged events, and runs a
 * firmware update and an optional UCM update on a second port. Each step prints its results to the
 * console, and any exception ends the run through the catch in Main.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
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
            // The context is installed before Post so that every await in Run resumes on this
            // thread. The posted delegate only runs once Application.Run starts pumping messages.
            SynchronizationContext.SetSynchronizationContext(context);
            context.Post(async _ =>
            {
                // With no arguments the port is /dev/ttyUSB0 and ucmPort is null, so Firmware
                // returns before the UCM part.
                try { await Run(args.Length > 0 ? args[0] : "/dev/ttyUSB0", args.Length > 1 ? args[1] : null); }
                catch (Exception e) { Console.WriteLine(e); }
                // This is reached whether Run finishes or throws, so the message loop ends and
                // Main returns in both cases.
                Application.ExitThread();
            }, null);
            Application.Run();
        }

        static async Task Run(string port, string ucmPort)
        {
            var dms = new clsDMSv3();
            dms.Com = new ComV3(new ComConnectV3 { Name = "COM: " + port, ShortName = port, ConnectString = port });
            // This prints true only when Open returns 0.
            Console.WriteLine("open " + (dms.Com.Open() == 0));

            Console.WriteLine("synchronize " + await dms.DMSsynchronize());
            Print(dms.target);

            dms.CalNew = new clsDMSv3.CalTable { slot = 5, descr = "example cal", Gain = 50, RCgain = 0 };
            // The four points are, as distance in mm / signal / snr: 5/1/60, 15/2.25/100,
            // 25/3.5/140 and 35/4.75/180.
            for (int i = 0; i < 4; i++) dms.CalNew.AddPnt(5 + 10 * i, clsUOMv3.E_UOM.mm, 1 + i * 1.25, 60 + i * 40);
            // The flag is set just before the DMSsynchronize call that is printed as write cal.
            dms.sendNewCal = true;
            Console.WriteLine("write cal " + await dms.DMSsynchronize());
            Console.WriteLine("read back " + await dms.GetCals() + ", equal " + dms.CalTables[4].CalEqual(dms.CalNew));
            // The calibration of slot 5 goes to text and StringToCal parses it back. The printed
            // distance/signal/snr triples can then be checked against the four points written
            // above.
            string text = dms.CalToString(5);
            Console.WriteLine(text);
            clsDMSv3.CalTable back = dms.StringToCal(text);
            Console.WriteLine("StringToCal " + back + ": " + string.Join(" ", back.Pnts.Select(p => p.Distance + "/" + p.signal + "/" + p.snr)));

            Console.WriteLine("stream " + await dms.StreamRead(true));
            for (int i = 0; i < 3; i++)
            {
                // Three synchronize rounds run while streaming, and each prints the target it
                // left.
                await dms.DMSsynchronize();
                Print(dms.target);
            }
            Console.WriteLine("stream exit " + await dms.streamExit());

            // This picks the first rate in bpsRange that differs from the port's current rate.
            // First throws InvalidOperationException if every listed rate equals it.
            int bps = dms.Ro.bpsRange.First(b => b != dms.Com.Connect.BPS);
            // The port's BPS is read after the change to show which rate the port is left at. The
            // ping that follows runs at that rate.
            Console.WriteLine("BPSchange " + bps + ": " + await dms.BPSchange(bps) + ", port at " + dms.Com.Connect.BPS);
            Console.WriteLine("ping " + await dms.ping());
            dms.Com.Close();

            // The port is already closed here, so the chart works only from the CalTables entry
            // read earlier.
            await Charts(dms.CalTables[0]);
            PropertyChanges();
            await Firmware(port, ucmPort);
        }

        // clsChart_v2 on a form's Chart: a cal from the sensor, zoom, markers, lin-marker menu
        static async Task Charts(clsDMSv3.CalTable cal)
        {
            var form = new Form { Text = "clsChart_v2", Width = 640, Height = 480 };
            var chart = new Chart { Dock = DockStyle.Fill };
            chart.ChartAreas.Add(new ChartArea("ChartArea1"));
            Label lblMouse = new Label { Dock = DockStyle.Bottom }, lblNear = new Label { Dock = DockStyle.Top };
            TextBox txtGain = new TextBox(), txtRCgain = new TextBox(), txtSlot = new TextBox(), txtDescr = new TextBox();
            form.Controls.AddRange(new Control[] { chart, lblMouse, lblNear });
            form.Show();
            var cc = new clsChart_v2(chart, lblMouse, clsChart_v2.E_ContextMenu.calScan) { NearLinStart = lblNear };

            // This call fills the four text boxes as well as the chart series, and the next line
            // prints both.
            cc.DisplayCal(clsUOMv3.E_UOM.mm, cal, chart, txtGain, txtRCgain, txtSlot, txtDescr);
            Console.WriteLine("DisplayCal " + txtSlot.Text + " \"" + txtDescr.Text + "\" gain " + txtGain.Text + " RCgain " + txtRCgain.Text + ": " +
                string.Join(", ", chart.Series.Select(s => s.Name + " " + string.Join(" ", s.Points.Select(p => p.XValue + "/" + p.YValues[0])))));
            clsChart_v2.MinMaxPtsRtn mm = cc.MinMaxPts();
            Console.WriteLine("MinMaxPts X " + mm.Xmin + ".." + mm.Xmax + " Y " + mm.Ymin + ".." + mm.Ymax);
            // The Y range starts at 0 rather than at Ymin.
            cc.AxisRange(mm.Xmin, mm.Xmax, 0, mm.Ymax);

            // the user moves the mouse to the middle of the chart and turns the wheel
            Raise(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, chart.Width / 2, chart.Height / 2, 0));
            // The wheel delta 240 is two notches of 120 each. The mouse move comes first, so the
            // chart has a position when the wheel turns.
            Raise(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, chart.Width / 2, chart.Height / 2, 240));
            Axis x = chart.ChartAreas[0].AxisX;
            Console.WriteLine(lblMouse.Text + ", zoomed " + x.ScaleView.IsZoomed + " X " + x.ScaleView.Position + ".." + (x.ScaleView.Position + x.ScaleView.Size));
            // The result of the first context-menu item is read from lblNear, which was handed to
            // the chart as NearLinStart.
            chart.ContextMenu.MenuItems[0].PerformClick();
            Console.WriteLine("Near Start " + lblNear.Text);
            // While this delay awaits, the message loop keeps running, so the form stays visible
            // and repaints.
            await Task.Delay(1500); // the window, zoomed
            cc.ZoomFull();
            Console.WriteLine("ZoomFull: zoomed " + x.ScaleView.IsZoomed);
            Console.WriteLine("CirclePnt Signal 2 " + cc.CirclePnt("Signal", 2, true) + " (marker " + chart.Series["Signal"].Points[2].MarkerSize + "), index 9 " + cc.CirclePnt("Signal", 9, true));
            Console.WriteLine("DelSeries SNR " + cc.DelSeries("SNR") + ", series left " + chart.Series.Count);

            var dt = new clsDMSv3.clsDTUOM();
            // The same calibration is put into a DataTable in micron, and the DataTable overload
            // of DisplayCal draws it.
            dt.ToDataTable(clsUOMv3.E_UOM.micron, cal);
            cc.DisplayCal(dt, chart, txtGain);
            mm = cc.MinMaxPts();
            cc.AxisRange(mm.Xmin, mm.Xmax, 0, 5);
            Console.WriteLine("DisplayCal clsDTUOM: " + string.Join(", ", chart.Series.Select(s => s.Name + " " + string.Join(" ", s.Points.Select(p => p.XValue + "/" + p.YValues[0])))));
            await Task.Delay(1500); // the window, full
            form.Close();
        }

        static void Raise(Control c, string method, MouseEventArgs e)
        {
            // OnMouseMove and OnMouseWheel are protected, so they are found by reflection on
            // Control. Invoke then dispatches to the chart's override if there is one. A misspelt
            // name makes GetMethod return null and Invoke throw NullReferenceException.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        static void PropertyChanges()
        {
            var test = new RCsigProc.clsInotifyTest();
            test.PropertyChanged += (s, e) => Console.WriteLine("PropertyChanged " + e.PropertyName);
            // Each property is set twice with the same value. The printed lines show which of the
            // four assignments raised PropertyChanged.
            test.strTest = "a";
            test.clrTest = System.Drawing.Color.Red;
            test.strTest = "a";
            test.clrTest = System.Drawing.Color.Red;
            Console.WriteLine("same values set again: no event");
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
            // The combo box is registered before FindComsAsync. The next line then selects the
            // listed port whose ShortName equals port, and First throws if the scan did not list
            // it.
            ComUtilV3.AddCmbBox(cmbPort);
            await ComUtilV3.FindComsAsync();
            cmbPort.SelectedItem = cmbPort.Items.Cast<ComConnectV3>().First(c => c.ShortName == port);
            clsFW_v2.SetFWcontrols(cmbType, cmbFWver, cmbCable);
            cmbType.SelectedValue = clsDMSv3.E_DMS_HWtype.DMS;
            // Index 1 selects the second cable entry in the list.
            cmbCable.SelectedIndex = 1;
            // FullUpdate reads its settings from the controls themselves, including serial 4321
            // from txtSerial, and writes its log into txt1.
            Console.WriteLine("FullUpdate " + cmbFWver.SelectedItem + ": " + await clsFW_v2.FullUpdate(cmbPort, txt1, cmbType, cmbFWver, cmbCable, txtSerial));
            Console.WriteLine(txt1.Text);
            var dms = new clsDMSv3();
            // A new connection is built from the port chosen in the combo box, and the config read
            // back shows the serial and RCDcode after the update.
            dms.Com = new ComV3((ComConnectV3)cmbPort.SelectedItem);
            dms.Com.Open();
            Console.WriteLine("getConfig " + await dms.GetConfig() + ": serial " + dms.Ro.serial + " RCDcode " + dms.Ro.RCDcode);
            dms.Com.Close();

            if (ucmPort == null) return;
            // Only ConnectString is set for the UCM connection.
            var ucm = new ComV3(new ComConnectV3 { ConnectString = ucmPort });
            Console.WriteLine("UCM update: " + await new clsFW_v2().StartFWupdate(ucm, clsDMSv3.E_DMS_HWtype.UCM, "2.0.0", txt1));
            Console.WriteLine(txt1.Text);
            ucm.Open();
            // One /idn line is sent and one reply line is read back.
            ucm.WriteLn("/idn");
            Console.WriteLine(await ucm.ReadLn());
            ucm.Close();
            form.Close();
        }

        static void Print(clsDMSv3.Target t)
        {
            // The near value prints twice, as a number in mm through ToDbl and in its own string
            // form.
            Console.WriteLine("target signal " + t.signal + " snr " + t.snr + " near " + t.near.ToDbl(clsUOMv3.E_UOM.mm) + " mm (" + t.near + ")");
        }
    }
}
