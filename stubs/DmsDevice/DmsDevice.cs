// Stand-in for a DMS distance sensor (a device, not rebuilt): it plays the sensor's side of the
// serial line on its standard input and output, and is served on a pseudo-terminal by socat
// (see stubs/ports.sh). It keeps its own state (config, cal tables, the flashed image, model and
// serial) and works out every answer from that state and from what it was sent.
// Options: --hw DMS|DMSF|uDMS|BDMS|DD|oMod|UCM  --dist <target distance in mm>  --serial <n>
// With --loopback <bps> it is the loopback plug instead: it sends back all it receives at that line speed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

class DmsDevice
{
    class Cal { public int channel = 1, gain = 50, RCgain = 0; public string descr = ""; public List<double[]> pnts = new List<double[]>(); }

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Stream Out = Console.OpenStandardOutput();
    static readonly Stream In = Console.OpenStandardInput();
    static readonly object OutLock = new object();
    static readonly Dictionary<string, string> Config = new Dictionary<string, string>();
    static readonly SortedDictionary<int, Cal> Cals = new SortedDictionary<int, Cal>();
    static readonly Dictionary<int, byte[]> Image = new Dictionary<int, byte[]>();
    static string Hw = "DMS";
    static double Dist = 12.5;
    static char Model = 'r';
    static volatile bool streaming, blWaiting;
    static Cal calIn; static int calInSlot; static double calInScale;

    static void Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--hw") Hw = args[i + 1];
            if (args[i] == "--dist") Dist = double.Parse(args[i + 1], Inv);
            if (args[i] == "--serial") Config["serial"] = args[i + 1];
            if (args[i] == "--loopback") { Loopback(int.Parse(args[i + 1], Inv)); return; }
        }
        string hwCode = Hw == "UCM" ? "UCM" : Hw == "oMod" ? "oMod" : Hw.StartsWith("u") ? "muDMS" : "DMS";
        foreach (var kv in new[] { "gain 50", "gain2 50", "calTable 1", "calTable2 1", "Tformat 1", "TformatDef 1", "uom mm",
            "Dpeak 5", "RCDcode RC", "HWcode " + hwCode, "serial 1234", "fwVer 2.0", "calTableMax 24", "snrMax 255",
            "bpsRange \"19200 38400 57600 115200\"", "bps 19200", "sign \"\"", "sigOffset 0", "RCgain 0", "sigGain 1", "avg 4" })
        {
            int sp = kv.IndexOf(' ');
            if (!Config.ContainsKey(kv.Substring(0, sp))) Config[kv.Substring(0, sp)] = kv.Substring(sp + 1).Trim('"');
        }
        Cals[1] = MakeCal("near 0-40mm", 50, 0, 40);
        Cals[2] = MakeCal("mid 0-80mm", 50, 0, 80);
        Cals[3] = MakeCal("far 10-120mm", 40, 10, 120);
        Cals[4] = MakeCal("slot four", 60, 0, 50);
        try { Cli(); } catch (IOException) { }
    }

    static void Loopback(int bps)
    {
        byte[] buf = new byte[64];
        int n;
        while ((n = In.Read(buf, 0, buf.Length)) > 0)
        {
            Out.Write(buf, 0, n);
            Out.Flush();
            // Waits as long as n bytes take on the line at 10 bits each, e.g. 64 bytes at 19200
            // bps gives 33 ms; a wired loopback plug sends each byte back as it arrives, whereas
            // this echoes a whole read at once and then pauses.
            Thread.Sleep(n * 10000 / bps);
        }
    }

    static Cal MakeCal(string descr, int gain, double d0, double d1)
    {
        Cal c = new Cal { descr = descr, gain = gain, RCgain = 10 };
        for (int i = 0; i < 5; i++)
        {
            double d = d0 + (d1 - d0) * i / 4;
            c.pnts.Add(new[] { d, 0.5 + i * 1.0, 40 + i * 50 });
        }
        return c;
    }

    static int ReadByte() { int b = In.ReadByte(); if (b < 0) throw new IOException("closed"); return b; }

    static void Send(byte[] data) { lock (OutLock) { Out.Write(data, 0, data.Length); Out.Flush(); } }
    static void Send(string s) { Send(Encoding.GetEncoding(1252).GetBytes(s)); }

    // one answer line: name, key/value pairs, " cs " and the checksum in hex
    static void Answer(string name, params object[] kv)
    {
        List<byte> line = new List<byte>(Encoding.GetEncoding(1252).GetBytes(name));
        for (int i = 0; i < kv.Length; i++)
        {
            line.Add((byte)' ');
            line.AddRange(kv[i] is byte[]? (byte[])kv[i] : Encoding.GetEncoding(1252).GetBytes(Field(kv[i])));
        }
        line.AddRange(Encoding.ASCII.GetBytes(" cs "));
        int cs = 0x0A; foreach (byte b in line) cs += b;
        line.AddRange(Encoding.ASCII.GetBytes((cs & 0xFFFF).ToString("X") + "\n"));
        Send(line.ToArray());
    }

    static string Field(object o)
    {
        string s = o is double ? ((double)o).ToString("R", Inv) : Convert.ToString(o, Inv);
        return s.Length == 0 || s.Contains(" ") ? "\"" + s + "\"" : s;
    }

    static string ReadLine()
    {
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            int b = ReadByte();
            if (streaming && b == 'M') { streaming = false; continue; }
            if (b == '\n') return sb.ToString().TrimEnd('\r');
            sb.Append((char)b);
        }
    }

    static List<string> Split(string s)
    {
        List<string> lst = new List<string>(); StringBuilder sb = new StringBuilder(); bool q = false, any = false;
        foreach (char c in s)
        {
            if (c == '"') { q = !q; any = true; }
            else if (!q && (c == ' ' || c == '\t')) { if (any) lst.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(c); any = true; }
        }
        if (any) lst.Add(sb.ToString());
        return lst;
    }

    static void Cli()
    {
        while (true)
        {
            string line = ReadLine();
            if (calIn != null && !line.Contains("/")) { CalPoint(line); continue; }
            int slash = line.IndexOf('/');
            if (slash < 0) continue;
            List<string> a = Split(line.Substring(slash + 1));
            if (a.Count == 0) continue;
            Command(a);
        }
    }

    static Dictionary<string, string> Pairs(List<string> a, int start)
    {
        var d = new Dictionary<string, string>();
        for (int i = start; i + 1 < a.Count; i += 2) d[a[i]] = a[i + 1];
        return d;
    }

    static void Command(List<string> a)
    {
        string cmd = a[0];
        var kv = Pairs(a, 1);
        switch (cmd)
        {
            case "idn":
            case "idn?":
                Answer("idn", "HWcode", Config["HWcode"], "serial", Config["serial"], "fwVer", Config["fwVer"],
                    "fwPages", Image.Count, "fwSum", Image.Values.Sum(p => p.Sum(b => (long)b)));
                break;
            case "getConfig":
                Answer("getConfig", Config.SelectMany(p => new object[] { p.Key, p.Value }).ToArray());
                break;
            case "setConfig":
                foreach (var p in kv) Config[p.Key == "position" ? "posCode" : p.Key] = p.Value;
                Answer("setConfig", kv.SelectMany(p => new object[] { p.Key, p.Value }).ToArray());
                break;
            case "getCal":
                GetCal(kv);
                break;
            case "setCal":
                calIn = new Cal { channel = Int(kv, "channel", 1), gain = Int(kv, "gain", 50), RCgain = Int(kv, "RCgain", 0) };
                calIn.descr = kv.ContainsKey("descr") ? kv["descr"] : "";
                calInSlot = Int(kv, "calTable", 1);
                calInScale = UomMicrons(kv.ContainsKey("uom") ? kv["uom"] : Config["uom"]) / UomMicrons(Config["uom"]);
                if (kv.ContainsKey("pntCnt")) { Answer("setCal", "calTable", calInSlot, "pntCnt", kv["pntCnt"]); break; }
                Answer("setCal", "point", 0);
                break;
            case "points":
                if (calIn == null) break;
                for (int i = 1; i + 2 < a.Count && a[i] != "cs"; i += 3)
                    calIn.pnts.Add(new[] { Dbl(a[i]) * calInScale, Dbl(a[i + 1]), Dbl(a[i + 2]) });
                Cals[calInSlot] = calIn;
                Answer("points", "pntCnt", calIn.pnts.Count, "stored", 1, "setCal", "calTable", calInSlot);
                calIn = null;
                break;
            case "T":
                if (a.Count > 1 && a[1] == "stream") { streaming = true; new Thread(Stream) { IsBackground = true }.Start(); }
                else Target();
                break;
            case "stop":
                streaming = false;
                Thread.Sleep(60);
                Answer("stop");
                break;
            case "setGain":
                Search("setGain", "gain", 7, 100, Dbl(kv["vTarget"]), g => CalSignal(Dist, g));
                break;
            case "setRCgain":
                Search("setRCgain", "RCgain", 8, 255, Dbl(kv["vTarget"]), r => CalSignal(Dist, Int(Config, "gain", 50)) * r / 100.0);
                break;
            case "setSigOffset":
                Search("setSigOffset", "sigOffset", 8, 255, Dbl(kv["vTarget"]), o => o / 1000.0);
                break;
            case "module":
                Module(a);
                break;
            case "reboot":
                Reboot();
                break;
        }
    }

    static int Int(Dictionary<string, string> kv, string key, int def)
    {
        return kv.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, Inv, out int i) ? i : def;
    }
    static double Dbl(string s) { return double.Parse(s, Inv); }
    static double UomMicrons(string uom)
    {
        switch (uom) { case "micron": return 1; case "mI": return 25.4; case "inch": return 25400; default: return 1000; }
    }

    static void GetCal(Dictionary<string, string> kv)
    {
        bool bin = kv.TryGetValue("calFmt", out string fmt) && fmt == "binTable";
        foreach (var p in Cals)
        {
            if (kv["calTable"] != "all" && kv["calTable"] != p.Key.ToString()) continue;
            Cal c = p.Value;
            object pts;
            if (bin)
            {
                List<byte> raw = new List<byte>();
                foreach (double[] pt in c.pnts)
                {
                    raw.AddRange(BitConverter.GetBytes((float)pt[0]).Reverse());
                    raw.AddRange(BitConverter.GetBytes((float)pt[1]).Reverse());
                    raw.Add((byte)pt[2]);
                }
                List<byte> q = new List<byte> { (byte)'"' };
                foreach (byte b in raw)
                {
                    if (b == '\\') q.AddRange(new[] { (byte)'\\', (byte)'\\' });
                    else if (b == '\n') q.AddRange(new[] { (byte)'\\', (byte)'L' });
                    else if (b == '"') q.AddRange(new[] { (byte)'\\', (byte)'Q' });
                    else q.Add(b);
                }
                q.Add((byte)'"');
                pts = q.ToArray();
            }
            else pts = string.Join(" ", c.pnts.Select(pt => string.Format(Inv, "{0:R} {1:R} {2}", pt[0], pt[1], pt[2])));
            Answer("getCal", "calTable", p.Key, "channel", c.channel, "descr", c.descr, "gain", c.gain, "RCgain", c.RCgain,
                "pntCnt", c.pnts.Count, bin ? "pointsBin" : "points", pts);
        }
        Answer("getCal", "end");
    }

    static void CalPoint(string line)
    {
        double[] p = Split(line).Select(Dbl).ToArray();
        if (p.Length < 3) return;
        if (p[0] == -1 && p[1] == -1 && p[2] == 0) { Cals[calInSlot] = calIn; calIn = null; return; }
        calIn.pnts.Add(new[] { p[0] * calInScale, p[1], p[2] });
        Answer("setCal", "point", calIn.pnts.Count);
    }

    // signal and snr of the target at distance d (mm) from the active cal table, scaled by the gain
    static double[] CalAt(double d)
    {
        Cal c; if (!Cals.TryGetValue(Int(Config, "calTable", 1), out c) || c.pnts.Count < 2) return new[] { 0.0, 0 };
        double f = UomMicrons(Config["uom"]) / 1000.0;
        var p = c.pnts;
        int i = 0; while (i < p.Count - 2 && p[i + 1][0] * f < d) i++;
        double t = (d - p[i][0] * f) / ((p[i + 1][0] - p[i][0]) * f);
        return new[] { p[i][1] + t * (p[i + 1][1] - p[i][1]), p[i][2] + t * (p[i + 1][2] - p[i][2]), c.gain };
    }
    static double CalSignal(double d, int gain) { double[] s = CalAt(d); return s.Length < 3 ? 0 : s[0] * gain / s[2]; }

    static void Target()
    {
        double[] at = CalAt(Dist);
        double signal = CalSignal(Dist, Int(Config, "gain", 50)) + Int(Config, "sigOffset", 0) / 1000.0;
        int snr = (int)Math.Round(at[1]);
        double distUom = Dist * 1000.0 / UomMicrons(Config["uom"]);
        int fmt = Int(Config, "Tformat", 1);
        if ((fmt & 1) != 0)
        {
            Answer("T", "signal", Math.Round(signal, 6), "snr", snr, "temp", 25.5, "distN", Math.Round(distUom, 4), "distF", 0,
                "snrp", 100, "num", 1000, "den", 2000, "out", Math.Round(signal, 4), "adjV", 1.25, "ranV", 2.5);
            return;
        }
        List<object> f = new List<object>();
        if ((fmt & 0x02) != 0) f.Add(25.5);
        if ((fmt & 0x04) != 0) f.Add(Math.Round(signal, 6));
        if ((fmt & 0x08) != 0) f.Add(snr);
        if ((fmt & 0x10) != 0) f.Add(Math.Round(distUom, 4));
        if ((fmt & 0x20) != 0) f.Add(0);
        if ((fmt & 0x40) != 0) f.Add(100);
        if ((fmt & 0x80) != 0) { f.Add(1000); f.Add(2000); }
        Answer("T", f.ToArray());
    }

    static void Stream()
    {
        while (streaming) { Target(); Thread.Sleep(50); }
    }

    // bit-by-bit search for the value that brings the simulated quantity to vTarget
    static void Search(string name, string key, int bits, int max, double vTarget, Func<int, double> sim)
    {
        Answer(name, "vTarget", vTarget);
        int v = 0;
        for (int b = bits - 1; b >= 0; b--)
        {
            int tryV = v | (1 << b);
            if (tryV <= max && sim(tryV) <= vTarget) v = tryV;
            if (name == "setGain") Answer(name, "gain", v, "bitPos", b, "sigGain", Math.Round(sim(Math.Max(v, 1)), 4));
            else Answer(name, "bitPos", b, key, v);
        }
        Config[key] = Math.Max(v, key == "gain" ? 1 : 0).ToString(Inv);
        Answer(name, "end", 1);
    }

    static void Module(List<string> a)
    {
        if (a.Count > 2 && a[1] == "cmd")
        {
            Answer("module", "cmd", a[2]);
            Command(a.Skip(2).ToList());
            Answer("module", "end");
        }
        else if (a.Count > 2 && a[1] == "link") Answer("module", "link", a[2]);
    }

    // bootloaders after /reboot: v1 (prefix/start byte, paged binary) or v2 (/FW lines), then the config menu
    static void Reboot()
    {
        if (Hw == "oMod" || Hw == "UCM") { BootV2(); return; }
        string prefix = "s", start = "Y"; int pageSize = 256;
        switch (Hw)
        {
            case "DMSF": prefix = "f"; start = "F"; break;
            case "uDMS": prefix = "u"; start = "U"; break;
            case "BDMS": prefix = "b"; start = "B"; pageSize = 512; break;
            case "DD": prefix = "d"; start = "D"; break;
        }
        if (!Announce(prefix, start[0])) return;
        while (true)
        {
            Send("p");
            int hi = ReadByte(), lo = ReadByte();
            if (hi == 0xAA && lo == 0xAA) break;
            byte[] page = new byte[pageSize];
            for (int i = 0; i < pageSize; i++) page[i] = (byte)ReadByte();
            Send(page);
            while (ReadByte() != '+') { }
            Image[hi * 256 + lo] = page;
        }
        if (Hw == "DMS" || Hw == "DMSF") ConfigMenu();
    }

    // sends the prompt until the awaited byte comes (10 s at most)
    static bool Announce(string prompt, char awaited)
    {
        blWaiting = true;
        new Thread(() => { for (int i = 0; i < 100 && blWaiting; i++) { Send(prompt); Thread.Sleep(100); } blWaiting = false; }) { IsBackground = true }.Start();
        while (blWaiting) if (ReadByte() == awaited && blWaiting) { blWaiting = false; Thread.Sleep(120); return true; }
        return false;
    }

    static void BootV2()
    {
        blWaiting = true;
        new Thread(() => { for (int i = 0; i < 50 && blWaiting; i++) { Send("BL?\n"); Thread.Sleep(200); } blWaiting = false; }) { IsBackground = true }.Start();
        while (true)
        {
            List<string> a = Split(ReadLine());
            if (a.Count == 0) continue;
            if (a[0] == "/FW" && a.Count > 2 && a[1] == "start") { blWaiting = false; Thread.Sleep(250); Answer("FW_BL", "start", a[2]); }
            else if (a[0] == "/FW" && a.Count > 4 && a[1] == "page")
            {
                string hex = a[4];
                Image[int.Parse(a[2], Inv)] = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                Answer("FW_BL", "page", a[2], "data", BitConverter.ToString(Image[int.Parse(a[2], Inv)]).Replace("-", ""));
            }
            else if (a[0] == "/reboot") { blWaiting = false; return; }
        }
    }

    static void ConfigMenu()
    {
        if (!Announce("c", 'c')) return;
        Send("Entering configuration mode(model+serial)\r\n");
        while (true)
        {
            string line = ReadLine().Trim();
            if (line == "") Send("config:" + Model + ":" + Config["serial"] + ":");
            else if (line == "s") { Send("save:\r\n"); return; }
            else if ((line[0] == 'r' || line[0] == 'd') && int.TryParse(line.Substring(1), out int ser))
            {
                Model = line[0];
                Config["serial"] = ser.ToString(Inv);
                Config["RCDcode"] = Model == 'd' ? "D" : "RC";
                Send(Model + ":" + Config["serial"].PadLeft(5) + ":");
            }
        }
    }
}
