// Stand-in for the vendor's MS_SMS_BAN ActiveX control (AxMS_SMS.AxMS_SMS_BAN) and the SMS_BAN GSM modem
// behind it, neither of which can be had here. It holds only the members that MainForm calls, keeps the
// modem's state in memory and works on a device folder (SMS_BAN_DEVICE, else stubs/device): each *.ini file
// is one attached modem, inbox/ holds the SMS (*.sms) and calls (*.call) that reach it, sent.txt gets what it sends.
namespace AxMS_SMS
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class AxMS_SMS_BAN : System.ComponentModel.Component
    {
        public event EventHandler OnGSMEvent;

        private readonly string dir = Environment.GetEnvironmentVariable("SMS_BAN_DEVICE") ?? Path.Combine("stubs", "device");
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 1000, Enabled = true };
        private readonly List<string> buffer = new List<string>();
        private readonly List<string[]> offlineSms = new List<string[]>();
        private readonly List<string[]> group = new List<string[]>();
        private Dictionary<string, string> device;
        private string[][] slots; // sender, text, time, status
        private bool power, simReady, newSmsEvent, offline, callerId, ringing, inCall, groupRun, groupPaused;
        private short deviceNo;
        private int charMode = 1, atDelay, reference, lastCode = -1, newFrom, newTo, groupDelay, groupWait, groupNext, groupSent;
        private string lastText = "", center = "", error = "", lastRef = "", caller = "", groupSmsc = "";
        private TimeSpan clock;

        public AxMS_SMS_BAN()
        {
            timer.Tick += Tick;
        }

        private string[] Profiles()
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.ini").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
        }

        private string Key(string key)
        {
            string value;
            return device != null && device.TryGetValue(key, out value) ? value : "";
        }

        private bool On { get { return device != null && power; } }

        private void Raise(int code, string text)
        {
            lastCode = code;
            lastText = text;
            buffer.Add(text);
            if (buffer.Count > 10) buffer.RemoveAt(0);
            if (OnGSMEvent != null) OnGSMEvent(this, EventArgs.Empty);
        }

        private void Power(bool on)
        {
            if (device == null) return;
            power = on;
            simReady = Key("Pin") == "";
            ringing = inCall = false;
            Raise(on ? 12 : 1, on ? "Power on" : "Power off");
        }

        private void Tick(object sender, EventArgs e)
        {
            string inbox = Path.Combine(dir, "inbox");
            if (On && Directory.Exists(inbox))
            {
                foreach (string file in Directory.GetFiles(inbox).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (file.EndsWith(".sms")) Receive(File.ReadAllLines(file));
                    else if (file.EndsWith(".call")) Ring(File.ReadAllText(file).Trim());
                    else continue;
                    File.Delete(file);
                }
            }
            if (groupRun && ++groupWait >= Math.Max(1, groupDelay))
            {
                groupWait = 0;
                if (groupNext < group.Count && Send(group[groupNext][0], group[groupNext][1], groupSmsc) != "") groupSent++;
                if (++groupNext >= group.Count) groupRun = false;
            }
        }

        private void Receive(string[] lines)
        {
            int i = Array.IndexOf(slots, null);
            if (i < 0)
            {
                Raise(15, "SIM memory full");
                return;
            }
            slots[i] = new[] { lines[0].Trim(), string.Join("\r\n", lines.Skip(1)), R_GSM_Date_Time(), "REC UNREAD" };
            newFrom = newTo == 0 ? i + 1 : Math.Min(newFrom, i + 1);
            newTo = Math.Max(newTo, i + 1);
            if (offline)
            {
                offlineSms.Add((string[])slots[i].Clone());
                Raise(13, offlineSms.Count.ToString());
            }
            if (newSmsEvent) Raise(8, (i + 1).ToString());
        }

        private void Ring(string number)
        {
            caller = number;
            ringing = true;
            Raise(11, number);
        }

        private string Fault(string number)
        {
            return device == null ? "No device" : !power ? "Power off" : !simReady ? "SIM not ready" : !number.Any(char.IsDigit) ? "No number" : "";
        }

        private string Send(string number, string text, string smsc)
        {
            error = Fault(number);
            if (error == "" && text == "") error = "Empty text";
            if (error != "")
            {
                Raise(15, error);
                return "";
            }
            int whole = new[] { 160, 140, 70 }[charMode - 1], part = new[] { 153, 134, 67 }[charMode - 1];
            int parts = text.Length <= whole ? 1 : (text.Length + part - 1) / part;
            var refs = new List<string>();
            for (int i = 0; i < parts; i++)
            {
                reference = reference % 255 + 1;
                refs.Add(reference.ToString());
                Raise(14, reference.ToString());
            }
            lastRef = string.Join(",", refs);
            Raise(18, lastRef);
            File.AppendAllText(Path.Combine(dir, "sent.txt"), string.Join("\t", lastRef, number, smsc == "" ? center : smsc,
                text.Replace("\r\n", "\n").Replace("\n", "\\n")) + Environment.NewLine);
            return lastRef;
        }

        private string[] Slot(int index)
        {
            return device != null && index >= 1 && index <= slots.Length ? slots[index - 1] : null;
        }

        private void Fill(string[] sms, ref string smsc, ref string status, ref string sender, ref string time, ref string discharge,
            ref string text, ref string pid, ref string dcs, ref string allParts, ref string partIndex)
        {
            smsc = center;
            status = sms[3];
            sender = sms[0];
            time = sms[2];
            discharge = "";
            text = sms[1];
            pid = "0";
            dcs = text.All(c => c < 128) ? "0" : "8";
            allParts = "1";
            partIndex = "1";
        }

        // Devices
        public int SMS_Device_Count()
        {
            return Profiles().Length;
        }

        public string SMS_Select_Device(short n)
        {
            string[] profiles = Profiles();
            device = null;
            power = false;
            if (n < 1 || n > profiles.Length) return "";
            device = File.ReadAllLines(profiles[n - 1]).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            center = Key("SmsCenter");
            slots = new string[int.Parse(Key("Memory"))][];
            Power(true);
            return Key("Info");
        }

        public string SMS_Dev_INFO()
        {
            return Key("Info");
        }

        public string SMS_Soft_Ver()
        {
            return Key("SoftVer");
        }

        public bool GSM_Set_Device_NO(short n)
        {
            if (device == null) return false;
            deviceNo = n;
            return true;
        }

        public short GSM_Get_Device_NO()
        {
            return deviceNo;
        }

        public bool GSM_Test_Connect()
        {
            return device != null;
        }

        // Power
        public void GSM_ON()
        {
            Power(true);
        }

        public void GSM_OFF()
        {
            Power(false);
        }

        public bool R_GSM_POW()
        {
            return On;
        }

        public bool GSM_Ready()
        {
            return On && simReady;
        }

        // SIM and network
        public int R_SIM_PIN()
        {
            return !On ? 0 : simReady ? 1 : 2;
        }

        public bool Insert_PIN(string pin)
        {
            if (!On || pin != Key("Pin")) return false;
            simReady = true;
            return true;
        }

        public string R_SIM_ID()
        {
            return Key("SimId");
        }

        public string R_IMEI()
        {
            return Key("IMEI");
        }

        public string R_Natttional_Mobile_ID()
        {
            return Key("IMSI");
        }

        public string Selected_Network()
        {
            return GSM_Ready() ? Key("Network") : "";
        }

        public bool Select_SIM_Network()
        {
            return GSM_Ready();
        }

        public int GSM_Signal()
        {
            return On ? int.Parse(Key("Signal")) : 0;
        }

        // Modes
        public bool SMS_PDU_Mode(bool pdu)
        {
            return device != null;
        }

        public bool SMS_Char_Mode(short mode)
        {
            if (device == null || mode < 1 || mode > 3) return false;
            charMode = mode;
            return true;
        }

        // AT commands
        public void Res_AT_Delay(int ms)
        {
            atDelay = ms;
        }

        public string GSM_Send_AT(string command, ref int n)
        {
            n = 0;
            if (!On) return "";
            System.Threading.Thread.Sleep(atDelay);
            string answer = command + "\r\n" + (command.StartsWith("AT", StringComparison.Ordinal) ? "OK" : "ERROR");
            n = answer.Length;
            return answer;
        }

        // Clock
        public bool Set_GSM_Date_Time(short year, short month, short day, short hour, short minute, short second)
        {
            DateTime time;
            if (device == null || !DateTime.TryParseExact(string.Join(" ", year < 100 ? 2000 + year : year, month, day, hour, minute, second),
                "yyyy M d H m s", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) return false;
            clock = time - DateTime.Now;
            return true;
        }

        public string R_GSM_Date_Time()
        {
            return device == null ? "" : (DateTime.Now + clock).ToString("yy/MM/dd,HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // SMS center
        public string R_SMS_Center()
        {
            return device == null ? "" : center;
        }

        public void Change_SMS_Center(string smsc)
        {
            if (device != null) center = smsc;
        }

        // Sending
        public string S_SMS3(string mobile, string text, bool report, short delay, short retry, short validity, short dcs, string smsc)
        {
            return Send(mobile, text, smsc);
        }

        public string Send_SMS_Error_Code()
        {
            return error;
        }

        public bool Send_Text_SMS(bool report, string code, string number, string text)
        {
            return Send(code + number, text, "") != "";
        }

        public string R_SMS_Ref()
        {
            return lastRef;
        }

        // Group SMS
        public void Group_SMS_Setting(bool report, int validity, int csim, int retry, int delay, string smsc)
        {
            groupDelay = delay;
            groupSmsc = smsc;
        }

        public void Add_Group_SMS_Buffer(string mobile, string text)
        {
            group.Add(new[] { mobile, text });
        }

        public int Get_SMS_Buf_Indx()
        {
            return group.Count;
        }

        public void SMS_Buf_Start(bool start)
        {
            if (start && !groupRun && !groupPaused) groupNext = groupSent = groupWait = 0;
            groupRun = start;
            groupPaused = false;
        }

        public void SMS_Buf_Pause()
        {
            groupPaused = groupRun;
            groupRun = false;
        }

        public int Get_SMS_Buf_Sended()
        {
            return groupSent;
        }

        public void SMS_Buf_Clear(bool clear)
        {
            if (!clear) return;
            group.Clear();
            groupNext = groupSent = 0;
        }

        // SIM memory
        public bool Active_New_SMS_Event(bool active)
        {
            newSmsEvent = active;
            return true;
        }

        public bool Recieved_New_SMS(ref int from, ref int to)
        {
            from = newFrom;
            to = newTo;
            newFrom = newTo = 0;
            return to > 0;
        }

        public bool Get_SMS_Space(ref int free, ref int total)
        {
            if (device == null) return false;
            total = slots.Length;
            free = slots.Count(s => s == null);
            return true;
        }

        public int Get_SMS_NO()
        {
            return device == null ? 0 : slots.Count(s => s != null);
        }

        public string R_SMS4(bool markRead, int index, ref string smsc, ref string status, ref string sender, ref string time,
            ref string discharge, ref string text, ref string pid, ref string dcs, ref string vp, ref string tpst,
            ref string smsReference, ref string allParts, ref string partIndex)
        {
            string[] sms = Slot(index);
            if (sms == null)
            {
                text = null;
                tpst = "-1";
                return "";
            }
            Fill(sms, ref smsc, ref status, ref sender, ref time, ref discharge, ref text, ref pid, ref dcs, ref allParts, ref partIndex);
            if (markRead) sms[3] = "REC READ";
            vp = "";
            tpst = "0";
            smsReference = "";
            return "OK";
        }

        public bool SMS_Delete(short index, int flag)
        {
            if (device == null) return false;
            if (flag == 0)
            {
                if (Slot(index) == null) return false;
                slots[index - 1] = null;
                return true;
            }
            if (flag < 1 || flag > 4) return false;
            for (int i = 0; i < slots.Length; i++)
                if (flag == 4 || slots[i] != null && slots[i][3] == "REC READ") slots[i] = null;
            return true;
        }

        // Offline SMS, kept in the device's own memory
        public void Offline_SMS_Active(bool active)
        {
            offline = active;
        }

        public bool G_Offline_SMS_Active()
        {
            return offline;
        }

        public int Total_Oflline_SMS_NO()
        {
            return offlineSms.Count;
        }

        public bool Show_Oflline_SMS(int i, ref string smsc, ref string status, ref string sender, ref string time, ref string discharge,
            ref string rawData, ref string pid, ref string dcs, ref string allParts, ref string partIndex, ref int tpst, ref int tpsid, ref string text)
        {
            if (i < 1 || i > offlineSms.Count) return false;
            Fill(offlineSms[i - 1], ref smsc, ref status, ref sender, ref time, ref discharge, ref text, ref pid, ref dcs, ref allParts, ref partIndex);
            rawData = BitConverter.ToString((dcs == "0" ? Encoding.ASCII : Encoding.BigEndianUnicode).GetBytes(text)).Replace("-", "");
            tpst = 0;
            tpsid = 0;
            return true;
        }

        public bool Clear_Oflline_SMS_NO()
        {
            offlineSms.Clear();
            return true;
        }

        // Calls
        public bool CallerID_Enable(bool enable)
        {
            if (!On) return false;
            callerId = enable;
            return true;
        }

        public string CallIn_Number()
        {
            return callerId ? caller : "";
        }

        public bool GSM_Answer_Call()
        {
            if (!ringing) return false;
            ringing = false;
            inCall = true;
            return true;
        }

        public bool GSM_Dial_NO(string code, string number, ref string text)
        {
            text = Fault(code + number);
            if (text != "") return false;
            inCall = true;
            text = "Dialing " + code + number;
            Raise(3, text);
            return true;
        }

        public bool Disconnect_Voice_Call()
        {
            bool call = ringing || inCall;
            ringing = inCall = false;
            return call;
        }

        // Message buffer and last event
        public string GSM_MSG(ref int slot, ref int length)
        {
            string text = slot >= 1 && slot <= buffer.Count ? buffer[slot - 1] : "";
            length = Encoding.UTF8.GetByteCount(text);
            return text;
        }

        public int Last_Buf_Index()
        {
            return buffer.Count;
        }

        public void Clear_Buf()
        {
            buffer.Clear();
        }

        public int Get_GSM_Message(ref string text)
        {
            text = lastText;
            return lastCode;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
