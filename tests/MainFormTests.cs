/*
 * Drives MainForm end to end with xUnit. Each test writes modem profiles into a fresh temp folder,
 * points SMS_BAN_DEVICE at it and shows the form. Controls are reached by name through reflection,
 * and clicks are raised by calling their OnClick. Pump runs the message loop so that timer-driven
 * work, such as inbox files and group sends, can happen. Results are read back from form controls,
 * the status bar, the sent.txt log the modem control writes, and dialogs caught by Dialog.
 */
namespace WELRONIA.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// One modem profile as key=value lines. An empty Pin leaves the SIM ready at power-on, and
        /// Memory=5 gives the modem five SIM slots, which the memory test counts against.
        /// </summary>
        private const string Modem = "Info=SMS_BAN test modem\nSoftVer=2.4\nIMEI=356938035643809\nIMSI=432113456789012\nSimId=8998110012345678901\nNetwork=IR-MCI\nSignal=74\nSmsCenter=+989120000500\nPin=\nMemory=5\n";
        /// <summary>
        /// Text the tests expect in the status bar or a dialog after an operation works, and expect
        /// to be absent after one fails.
        /// </summary>
        private const string Done = "موفق";
        /// <summary>
        /// A new random folder for each test instance, so tests never share inbox files or a
        /// sent.txt log.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private MainForm form;

        // A field of the form (or of a control), else a call of its method, whatever its access.
        private static object Member(object target, string name, params object[] args)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = target.GetType().GetField(name, all);
            // A field wins over a method of the same name. A name that is neither makes GetMethod
            // return null, and the Invoke call then throws NullReferenceException.
            return field != null ? field.GetValue(target) : target.GetType().GetMethod(name, all).Invoke(target, args);
        }

        private T Get<T>(string name)
        {
            // The cast throws InvalidCastException if the field holds another type, so a renamed
            // or retyped control shows up as a test error.
            return (T)Member(form, name);
        }

        private string Text(string name)
        {
            // The status bar label is a ToolStripItem rather than a Control, which is why Status
            // reads it through its own type instead of through this helper.
            return Get<Control>(name).Text;
        }

        private void Set(string name, string text)
        {
            Get<Control>(name).Text = text;
        }

        private void Click(string name)
        {
            // Raises the Click event without a real mouse click, and the handler runs before this
            // returns.
            Member(Get<Control>(name), "OnClick", EventArgs.Empty);
        }

        // Clicks a button whose handler shows a message box, closes the box and gives its text.
        private string Dialog(string button)
        {
            string text = null;
            // This is the Windows Forms timer, which ticks on the UI thread only while messages
            // are pumped. During the blocking click, that pumping comes from the dialog's own
            // modal loop.
            var timer = new Timer { Interval = 50, Enabled = true };
            timer.Tick += (sender, e) =>
            {
                // The first open form other than the main one is taken as the dialog. Ticks that
                // come before it appears just return.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (box == null) return;
                // Stays null if no dialog opened, so the caller's assertion against the expected
                // text then fails.
                text = (string)Member(box, "msgbox_text");
                box.Close();
            };
            Click(button);
            // Disposed once the click returns, so a late tick cannot close a dialog opened
            // afterwards.
            timer.Dispose();
            return text;
        }

        private string Status
        {
            get { return Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text; }
        }

        private string Sent
        {
            // The modem control appends one tab-separated line per send: references, number,
            // centre and text. Before any send the file does not exist, and this gives "".
            get { return File.Exists(Path.Combine(dir, "sent.txt")) ? File.ReadAllText(Path.Combine(dir, "sent.txt")) : ""; }
        }

        // Puts a file into the inbox and waits until the modem has taken it.
        private void Arrive(string file, string text)
        {
            File.WriteAllText(Path.Combine(dir, "inbox", file), text);
            // The modem takes inbox files only while powered on. It deletes each .sms or .call
            // file after handling it, which is what this wait watches for.
            Pump(() => !File.Exists(Path.Combine(dir, "inbox", file)));
        }

        private void Start(params string[] profiles)
        {
            Directory.CreateDirectory(Path.Combine(dir, "inbox"));
            // Profiles are named sms_ban1.ini, sms_ban2.ini and so on. The modem control sorts
            // them ordinally, so with fewer than ten the first one given becomes device 1.
            for (int i = 0; i < profiles.Length; i++) File.WriteAllText(Path.Combine(dir, "sms_ban" + (i + 1) + ".ini"), profiles[i]);
            // Set before the form is built, since the modem control reads this variable once, when
            // it is constructed.
            Environment.SetEnvironmentVariable("SMS_BAN_DEVICE", dir);
            form = new MainForm();
            form.Show();
            // Waits until the form has filled in the selected device's info after being shown.
            Pump(() => Text("SelectDeviceEdit") != "");
        }

        private static void Pump(Func<bool> done)
        {
            // Gives up after five seconds without failing, so the assertion that follows reports
            // what went wrong.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
            {
                // DoEvents lets timer ticks and other queued messages run on this thread, which is
                // how inbox files and group sends get processed during a test.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            // xUnit calls this after every test on that test's own instance. The form is disposed
            // first, then the whole temp folder with its inbox and log is deleted.
            if (form != null) form.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ShownCountsTheDevicesAndSelectsTheFirst()
        {
            // The two profiles differ only in Info. The count therefore reads 2, and the first
            // device's Info shows that device 1 was selected.
            Start(Modem, Modem.Replace("test modem", "second modem"));
            Assert.Equal("2", Text("NumberOfDevicesEdit"));
            Assert.Equal("SMS_BAN test modem", Text("SelectDeviceEdit"));
        }

        [Fact]
        public void DevicesShowInfoAndSoftwareVersion()
        {
            Start(Modem, Modem.Replace("test modem", "second modem"));
            // Blanking the count first shows that the search button, not the form's start-up,
            // wrote the 2 checked below.
            Set("NumberOfDevicesEdit", "");
            Click("SearchDevicesButton");
            Set("DeviceNumberEdit1", "2");
            Click("SelectDeviceButton");
            Click("SendCMDButton");
            Click("SoftVerButton1");
            Assert.Equal(new[] { "2", "SMS_BAN second modem" }, new[] { Text("NumberOfDevicesEdit"), Text("SCMD_DataEdit") });
            Assert.Equal("2.4", Text("SoftVerEdit1"));
        }

        [Fact]
        public void DeviceNumberIsSetAndReadBackAndCharTypeCutsParts()
        {
            Start(Modem);
            Set("D_NO_Edit", "7");
            Click("D_NO_BitBtn");
            Assert.Contains(Done, Status);
            // An empty device number must not report success and must not overwrite the 7 read
            // back next.
            Set("D_NO_Edit", "");
            Click("D_NO_BitBtn");
            Assert.DoesNotContain(Done, Status);
            Click("GetButton");
            Assert.Equal("7", Text("D_NO_Edit"));
            // If index 2 maps to character mode 3, one message holds 70 characters and each part
            // 67. So 100 characters need (100+66)/67 = 2 parts, taking references 1 and 2.
            Get<ComboBox>("Set_CharType_ComboBox").SelectedIndex = 2;
            Click("SetCharTypeButton");
            Set("S_Mob_Edit", "9121234567");
            Set("SMS_Text_Edit", new string('x', 100));
            Click("button_SendSMS");
            Assert.Equal("1,2", Text("Send_ReferenceEdit"));
        }

        [Fact]
        public void SmsCenterIsChangedThenRead()
        {
            Start(Modem);
            Set("CSMS_CenterEdit", "+989350001");
            Click("CSMS_CenterBitBtn");
            Click("SMS_CenterBitBtn");
            Assert.Equal("+989350001", Text("SMS_CenterEdit"));
        }

        [Fact]
        public void PowerGoesOffAndOn()
        {
            Start(Modem);
            Click("GSMOFFButton");
            Click("BitBtn_Getstatus");
            Assert.False(Get<CheckBox>("PowerOnCheckBox").Checked);
            Click("GSMONButton");
            Click("BitBtn_Getstatus");
            Assert.True(Get<CheckBox>("PowerOnCheckBox").Checked);
        }

        [Fact]
        public void SmsModeIsSet()
        {
            Start(Modem);
            Get<RadioButton>("PDURadioButton").Checked = true;
            Click("BitBtn_Send_SMS_Type");
            Assert.Contains(Done, Status);
        }

        [Fact]
        public void SmsIsSentTimesOverAndAFailureSaysWhy()
        {
            Start(Modem);
            Set("S_Code_SMS_Edit", "98");
            Set("S_Mob_Edit", "9121234567");
            Set("SMS_Text_Edit", "Salam");
            // Edit1 asks for two sends of the same message. Each send takes the next reference, so
            // the log's first line carries 1 and the reference field ends at 2.
            Set("Edit1", "2");
            Click("button_SendSMS");
            Assert.Equal(new[] { "2", "2", "0" }, new[] { Text("Send_ReferenceEdit"), Text("Edit2"), Text("Edit3") });
            Assert.Contains("1\t989121234567\t+989120000500\tSalam", Sent);
            // With code and number both empty, the number has no digit, so each send fails with
            // "No number". The error-code button then shows that text in the status bar.
            Set("S_Code_SMS_Edit", "");
            Set("S_Mob_Edit", "");
            Click("button_SendSMS");
            Assert.Equal(new[] { "0", "2" }, new[] { Text("Edit2"), Text("Edit3") });
            Click("BitBtn_R_SMS_Error_Code");
            Assert.Equal("No number", Status);
        }

        [Fact]
        public void TextSmsGoesToCodeAndNumber()
        {
            Start(Modem);
            Set("Countryedit1", "98");
            Set("phonenoedit1", "9121234567");
            Set("smstextedit", "Salam");
            Click("BitBtn_SendText");
            Assert.Equal("1", Text("S_RefEdit"));
            // The country code is joined in front of the number, giving 989121234567 as the log's
            // second field.
            Assert.Contains("\t989121234567\t", Sent);
        }

        [Fact]
        public void GroupSmsIsQueuedAndSent()
        {
            Start(Modem);
            // The centre given in the group settings replaces the modem's own centre in each group
            // line of the log.
            Set("LabeledEdit_SMSC", "+989110000");
            Click("BitBtn_SMSGS");
            Set("S_Mob_Edit", "9121234567");
            Set("SMS_Text_Edit", "Sa\r\nlam");
            Click("BitBtn_Add_Group_SMS");
            Click("BitBtn_Add_Group_SMS");
            Assert.Equal("2", Dialog("BitBtnAll_SMS_Buf"));
            Click("BitBtn_Start_Group");
            // Group sends happen on the modem's one-second timer. Two log lines, each ending in a
            // newline, split on '\n' into three pieces, so this waits for both sends.
            Pump(() => Sent.Split('\n').Length > 2);
            Assert.Equal("2", Dialog("BitBtn_S_SMS_NO"));
            Assert.Contains("\t9121234567\t+989110000\tSa\rlam", Sent);
            Click("BitBtn_Delete_All");
            Assert.Equal("0", Dialog("BitBtnAll_SMS_Buf"));
        }

        [Fact]
        public void NewSmsCheckShowsItsSlots()
        {
            Start(Modem);
            // Arms the new-SMS event before the message arrives; without it, the modem raises no
            // slot event for the message.
            Assert.Equal("Set Successful", Dialog("SMSActiveCheckBox"));
            Get<CheckBox>("ChecknewsmsCheckBox").Checked = true;
            // The first line of an .sms file is the sender and the rest is the text. The message
            // lands in the first free slot, which is slot 1 here.
            Arrive("1.sms", "+989121234567\nSalam");
            Pump(() => Get<CheckBox>("ReceiveCheckBox").Checked && Text("GSMSMSEdit").Contains("New SMS Recieve:1"));
            Assert.Contains("New SMS Recieve:1", Text("GSMSMSEdit"));
            // Slot 1 is both the lowest and the highest new slot, hence 1 and 1.
            Assert.Equal(new[] { "1", "1" }, new[] { Text("Sms_FromEdit"), Text("Sms_ToEdit") });
        }

        [Fact]
        public void SimMemoryIsCountedReadAndDeleted()
        {
            Start(Modem);
            Arrive("1.sms", "+989121234567\nSalam");
            Assert.Contains(Done, Dialog("R_MemoryBitBtn"));
            // One message in five slots leaves 4 free.
            Assert.Equal(new[] { "4", "5" }, new[] { Text("FreeMemEdit"), Text("AllMemEdit") });
            Click("ReadSMSNOBitBtn");
            Assert.Equal("1", Text("ReadNOSMSEdit"));
            Click("SMSBtn3BitBtn");
            Assert.Equal(new[] { "+989121234567", "Salam", "REC UNREAD" }, new[] { Text("mobedit"), Text("readsmstextedit"), Text("smstypeedit") });
            // A stored message reads with TP-ST "0", which the assertion expects as the first
            // entry of the combo box.
            Assert.Equal(0, Get<ComboBox>("TP_STComboBox").SelectedIndex);
            // Deleting with no slot number must not report success.
            Set("DelSMSEdit", "");
            Click("DelSMSBitBtn");
            Assert.DoesNotContain(Done, Status);
            Set("DelSMSEdit", "1");
            Click("DelSMSBitBtn");
            Assert.Contains(Done, Status);
            Click("ReadSMSNOBitBtn");
            Assert.Equal("0", Text("ReadNOSMSEdit"));
        }

        [Fact]
        public void OfflineSmsIsKeptAndReadIntoTheGrid()
        {
            Start(Modem);
            Get<CheckBox>("CheckBox_ActiveAutoSMS").Checked = true;
            Arrive("1.sms", "+989121234567\nSalam");
            Assert.Equal("1", Dialog("Button_AllSMSCount"));
            Click("Button_R_All_SMS");
            DataGridViewRow row = Get<DataGridView>("dataGridView1").Rows[0];
            // Cell 6 holds the hex of the text's bytes. Every character of "Salam" is below 128,
            // so DCS is 0 and the bytes are ASCII, one hex pair per character.
            Assert.Equal(new object[] { "+989121234567", "53616C616D", "Salam" }, new[] { row.Cells[3].Value, row.Cells[6].Value, row.Cells[13].Value });
            Assert.Equal("SMS NO1=Salam", Text("richTextBox1"));
            Click("Button_ASMSS");
            Assert.True(Get<CheckBox>("CheckBox_ASMSC").Checked);
            Assert.Contains(Done, Dialog("Button_ClearAllSMS"));
            Assert.Equal("0", Dialog("Button_AllSMSCount"));
        }

        [Fact]
        public void MessageBufferIsReadAndCleared()
        {
            Start(Modem);
            // The one entry expected here is the "Power on" that the modem raises when a device is
            // selected.
            Click("LastBufBitBtn");
            Assert.Equal("1", Text("LastBufEdit"));
            Click("GSMSMSBitBtn");
            // "Power on" is 8 bytes in UTF-8, the length that the buffer read reports.
            Assert.Equal(new[] { "Power on", "8" }, new[] { Text("GSMSMSEdit"), Text("LenLabeledEdit") });
            Click("BufClearBitBtn");
            Click("LastBufBitBtn");
            Assert.Equal("0", Text("LastBufEdit"));
            // With CheckBox_R_Buffer ticked, the power-off entry is expected to move out of the
            // buffer and into the event log. The loop clicks until the count is back to 0.
            Get<CheckBox>("CheckBox1").Checked = false;
            Get<CheckBox>("CheckBox_R_Buffer").Checked = true;
            Click("GSMOFFButton");
            Pump(() =>
            {
                Click("LastBufBitBtn");
                return Text("LastBufEdit") == "0";
            });
            Assert.Equal("0", Text("LastBufEdit"));
            Assert.Contains("Power off", Text("GSMSMSEdit"));
        }

        [Fact]
        public void EventLogShowsTheEventsCode()
        {
            Start(Modem);
            Click("GSMOFFButton");
            Pump(() => Text("GSMSMSEdit").Contains("Modem Power Off Now"));
            // Power-off is raised as event code 1.
            Assert.Contains("Power off  M_Code:1", Text("GSMSMSEdit"));
            Assert.Equal("Error code is :1 - Power off", Dialog("BitBtn_ReadGSMstatus"));
            // Double-clicking the event log is expected to empty it.
            Member(Get<Control>("GSMSMSEdit"), "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("", Text("GSMSMSEdit"));
        }

        [Fact]
        public void AtCommandIsAnswered()
        {
            Start(Modem);
            // A 300 ms AT delay makes the modem sleep that long inside the call, which the
            // elapsed-time check below measures.
            Set("mmEdit", "300");
            Click("WaitBitBtn");
            Set("ATEdit", "AT+CSQ");
            DateTime sent = DateTime.Now;
            Click("SendATBitBtn");
            Assert.True(DateTime.Now - sent >= TimeSpan.FromMilliseconds(300));
            // The answer echoes the command, then OK: 6 + 2 + 2 = 10 characters for "AT+CSQ", CR
            // LF and "OK".
            Assert.Equal(new[] { "AT+CSQ\r\nOK", "10" }, new[] { Text("ATResponseEdit"), Text("ResLenEdit") });
        }

        [Fact]
        public void CallsAreDialledAnsweredWithCallerIdAndEnded()
        {
            Start(Modem);
            Set("Dial_Code_Edit", "98");
            Set("DialEdit", "9121234567");
            Click("DialBitBtn");
            Assert.EndsWith("  -  Dialing 989121234567", Status);
            // Dialling leaves a call up, so this first hang-up succeeds. The second hang-up comes
            // after the incoming call is answered.
            Assert.Contains(Done, Dialog("BitBtnDisconnect"));
            Assert.Contains(Done, Dialog("BitBtn_ActiveCID"));
            // A .call file's content is the caller's number. With caller ID enabled, the form is
            // expected to log it.
            Arrive("1.call", "+989121234567");
            Pump(() => Text("GSMSMSEdit").Contains("TelNumber:+989121234567"));
            Assert.Contains(Done, Dialog("BitBtnAnswer"));
            Assert.Contains(Done, Dialog("BitBtnDisconnect"));
            Assert.Contains(Done, Dialog("BitBtn_DeactiveCID"));
        }

        [Fact]
        public void ModemIsConnectedReadyAndIdentified()
        {
            Start(Modem);
            Click("Modem_ConnectBitBtn");
            Click("Modem_ReadyBitBtn");
            Click("IMEIBitBtn");
            Click("CIMIBitBtn");
            Assert.True(Get<CheckBox>("ModemConnectCheckBox").Checked && Get<CheckBox>("ModemReadyCheckBox").Checked);
            Assert.Equal(new[] { "356938035643809", "432113456789012" }, new[] { Text("IMEIEdit"), Text("CIMIEdit") });
        }

        [Fact]
        public void DateTimeIsSetThenRead()
        {
            Start(Modem);
            // An empty hour must be refused. February 28 with hour 13 is then valid in any year.
            Set("houredit", "");
            Click("BitBtn_SetDateTime");
            Assert.DoesNotContain(Done, Status);
            Set("monthedit", "2");
            Set("dayedit", "28");
            Set("houredit", "13");
            Click("BitBtn_SetDateTime");
            Click("BitBtn_GetDate");
            // The modem keeps only an offset from the local clock, so seconds keep running after
            // the time is set. The check fixes only the tens digit of the seconds, allowing up to
            // nine seconds to pass.
            Assert.StartsWith("26/02/28,13:00:0", Text("GDateTimeTextBox"));
        }

        [Fact]
        public void SimAsksForItsPinThenShowsTheNetwork()
        {
            // A non-empty Pin leaves the SIM not ready at power-on, so the SIM state reads as
            // needing a PIN until the right one is entered.
            Start(Modem.Replace("Pin=", "Pin=1234"));
            Click("SimComboBoxBitBtn");
            Assert.Equal("SIM PIN", Text("SimComboBox"));
            Set("PINEdit", "0000");
            Assert.DoesNotContain(Done, Dialog("PINBitBtn"));
            Set("PINEdit", "1234");
            Assert.Contains(Done, Dialog("PINBitBtn"));
            Assert.Contains(Done, Dialog("BitBtn_SelNetwork"));
            Click("SimComboBoxBitBtn");
            Click("SelectedNetBitBtn");
            Click("SIM_IDBitBtn");
            Click("SignalBitBtn");
            // The signal value 74 from the profile is expected with a percent sign added.
            Assert.Equal(new[] { "READY", "IR-MCI", "8998110012345678901", "74%" },
                new[] { Text("SimComboBox"), Text("NetSelectEdit"), Text("SIM_IDEdit"), Text("SigQualityEdit") });
        }

        [Fact]
        public void ReadingAnEmptySlotSelectsNoStatusAndAddsNoText()
        {
            Start(Modem);
            // Slot 1 is empty here, so the read gives TP-ST "-1" and a null text. That must leave
            // no status selected and no text.
            Click("SMSBtn3BitBtn");
            Assert.Equal(-1, Get<ComboBox>("TP_STComboBox").SelectedIndex);
            Assert.Equal("", Text("readsmstextedit"));
        }

        [Fact]
        public void SendingIsOffWhileCheckBox1IsUnticked()
        {
            Start(Modem);
            Get<CheckBox>("CheckBox1").Checked = false;
            Set("S_Mob_Edit", "9121234567");
            Set("SMS_Text_Edit", "Salam");
            Click("button_SendSMS");
            // With CheckBox1 cleared, no send reaches the modem, so no log file is written and
            // Sent stays "".
            Assert.Equal("", Sent);
        }

        [Fact]
        public void EventLogNamesACodeItHasNoCaseFor()
        {
            Start(Modem);
            // Writes the form's public event fields directly, using a code that the event log has
            // no case for.
            form.M_C = 99;
            form.Message_Text = "x";
            // Waits for the form to mark the event as handled by making M_C negative.
            Pump(() => form.M_C < 0);
            Assert.Contains("Message Code:99 Message:x", Text("GSMSMSEdit"));
        }
    }
}
