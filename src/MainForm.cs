/*
 * A Windows Forms panel that drives the MS_I1 control, which every handler calls to reach a GSM
 * modem. A typical click reads inputs from text boxes or combo boxes, makes one or more calls on
 * MS_I1, and writes the answer to a text box, a status label or a message box. On first display
 * the form counts devices and selects the device number in DeviceNumberEdit1, then starts timer4.
 * Timer1 polls for new messages while ChecknewsmsCheckBox is checked, and timer2_Tick drains the
 * received-message buffer. Group sending runs in order: settings, then added messages, then start,
 * pause or stop. Offline messages are read by 1-based index into dataGridView1 and richTextBox1.
 */
namespace WELRONIA
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.DirectoryServices;

    public partial class MainForm : System.Windows.Forms.Form
    {
        public string Message_Text;
        public int M_C = -1;
        private System.DirectoryServices.DirectoryEntry directoryEntry1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private GroupBox groupBox5;
        private GroupBox groupBox4;
        private Label label10;
        private Button D_NO_BitBtn;
        private Button GetButton;
        private Button SetCharTypeButton;
        private ComboBox Set_CharType_ComboBox;
        private Label label11;
        private GroupBox groupBox6;
        private TextBox CSMS_CenterEdit;
        private TextBox SMS_CenterEdit;
        private Button CSMS_CenterBitBtn;
        private Button SMS_CenterBitBtn;
        private TextBox D_NO_Edit;
        private GroupBox groupBox15;
        private GroupBox groupBox17;
        private Label label30;
        private Label label29;
        private Label label28;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private Label label21;
        /// <summary>
        /// Gate for the button_SendSMS_Click loop, which checks it before each send and returns at
        /// once when it is unchecked.
        /// </summary>
        private CheckBox CheckBox1;
        private ComboBox ValidityComboBox;
        private CheckBox DelRepCheckBox;
        private TextBox S_Mob_Edit;
        private TextBox Delay2PartEdit;
        private TextBox RetryEdit;
        private TextBox SmscenterEdit;
        private TextBox SMS_Text_Edit;
        private TextBox Send_ReferenceEdit;
        private TextBox S_Code_SMS_Edit;
        /// <summary>
        /// Edit2 and Edit3 hold the success and failure counts of the last button_SendSMS_Click
        /// run, and Edit1 holds how many sends that loop makes.
        /// </summary>
        private TextBox Edit2;
        private TextBox Edit3;
        private TextBox Edit1;
        private TextBox smstextedit;
        private TextBox S_RefEdit;
        private TextBox Countryedit1;
        private TextBox phonenoedit1;
        private Button button_SendSMS;
        private Label label37;
        private Label label36;
        private Label label35;
        private Label label34;
        private Button BitBtn_SendText;
        /// <summary>
        /// Enabled only while ChecknewsmsCheckBox is checked; each tick runs timer1_Tick.
        /// </summary>
        private System.Windows.Forms.Timer Timer1;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private GroupBox groupBox8;
        private Button BitBtn_SetDateTime;
        private Label label17;
        private Label label16;
        private Label label15;
        private Label label14;
        private Label label13;
        private Label label12;
        private TextBox dayedit;
        private TextBox minedit;
        private TextBox secedit;
        private TextBox monthedit;
        private TextBox yearedit;
        private TextBox houredit;
        private TabPage tabPage7;
        private TabPage tabPage8;
        private TabPage tabPage9;
        private GroupBox groupBox9;
        private Button BitBtn_Shargeonoff;
        private CheckBox Charge_ON_CheckBox;
        private GroupBox groupBox12;
        private ComboBox ComboBox1;
        private Label label18;
        private Button BitBtn5;
        private GroupBox groupBox11;
        private Button BitBtn1;
        private ComboBox BaudComboBox;
        private Label label19;
        private GroupBox groupBox10;
        private TextBox CalibLabeledEdit;
        private Button CalibBitBtn;
        private TextBox AdminLabeledEdit;
        private Button AdminBitBtn;
        private GroupBox groupBox25;
        private TextBox ATResponseEdit;
        private TextBox ResLenEdit;
        private Label label65;
        private Button SendATBitBtn;
        private Button WaitBitBtn;
        private Label label64;
        private TextBox mmEdit;
        private Label label63;
        private TextBox ATEdit;
        private Label label62;
        private GroupBox groupBox1;
        private TextBox NumberOfDevicesEdit;
        private Label label5;
        private Button SendCMDButton;
        private TextBox DeviceNumberEdit1;
        private Button SoftVerButton1;
        private Button SelectDeviceButton;
        private TextBox SCMD_DataEdit;
        private Button SearchDevicesButton;
        private TextBox SoftVerEdit1;
        private TextBox SelectDeviceEdit;
        private Label label1;
        private Label label4;
        private Label label2;
        private Label label3;
        private GroupBox groupBox13;
        private Button BitBtn_Send_SMS_Type;
        private RadioButton radioButton2;
        private RadioButton PDURadioButton;
        private GroupBox groupBox3;
        private Label label9;
        private Label label8;
        private TextBox Sms_ToEdit;
        private TextBox Sms_FromEdit;
        private CheckBox ReceiveCheckBox;
        private CheckBox ChecknewsmsCheckBox;
        private CheckBox SMSActiveCheckBox;
        private GroupBox groupBox18;
        private Button SMSBtn3BitBtn;
        private Button ReadSMSNOBitBtn;
        private Label label52;
        private Label label51;
        private TextBox ReadNOSMSEdit;
        private TextBox readsmstextedit;
        private TextBox Part_NOEdit;
        private TextBox TP_VPEdit;
        private TextBox TP_DCSEdit;
        private TextBox TP_PIDEdit;
        private TextBox S_ReferenceEdit;
        /// <summary>
        /// Its item order must match the index table in SMSBtn3BitBtn_Click, which selects items 0
        /// to 18 from the status code read back.
        /// </summary>
        private ComboBox TP_STComboBox;
        private TextBox smstypeedit;
        private TextBox S_DischargeEdit;
        private TextBox Time_stampEdit;
        private TextBox smscenter;
        private TextBox mobedit;
        private TextBox smsindxedit;
        private Label label50;
        private Label label49;
        private Label label48;
        private Label label47;
        private Label label46;
        private Label label45;
        private Label label44;
        private Label label43;
        private Label label42;
        private Label label41;
        private Label label40;
        private Label label39;
        private Label label38;
        private GroupBox groupBox2;
        private TextBox Dial_Code_Edit;
        private TextBox DialEdit;
        private Button DialBitBtn;
        private Label label7;
        private Label label6;
        private Button BitBtnAnswer;
        private Button BitBtnDisconnect;
        private GroupBox groupBox21;
        private TextBox IMEIEdit;
        private TextBox CIMIEdit;
        private Button CIMIBitBtn;
        private Button IMEIBitBtn;
        private CheckBox ModemReadyCheckBox;
        private CheckBox ModemConnectCheckBox;
        private Button Modem_ReadyBitBtn;
        private Button Modem_ConnectBitBtn;
        private GroupBox groupBox20;
        private TextBox GDateTimeTextBox;
        private Button BitBtn_GetDate;
        private GroupBox groupBox19;
        private Button SignalBitBtn;
        private TextBox SigQualityEdit;
        private GroupBox groupBox22;
        private TextBox GSMSMSEdit;
        private TextBox LenLabeledEdit;
        private Button GSMSMSBitBtn;
        /// <summary>
        /// Item i in this list stands for buffer index i + 1 when GSMSMSBitBtn_Click reads a
        /// message.
        /// </summary>
        private ComboBox BufComboBox;
        private Label label54;
        private Button BufClearBitBtn;
        private TextBox LastBufEdit;
        private Button LastBufBitBtn;
        private Label label53;
        private CheckBox CheckBox_R_Buffer;
        /// <summary>
        /// Its tick handler timer2_Tick reads the newest buffered message, then clears the buffer.
        /// </summary>
        private System.Windows.Forms.Timer timer2;
        private GroupBox groupBox14;
        private Button DelSMSBitBtn;
        private TextBox DelSMSEdit;
        private Label label33;
        private ComboBox DelType_ComboBox;
        private Label label32;
        private GroupBox groupBox16;
        private TextBox FreeMemEdit;
        private TextBox AllMemEdit;
        private Label label31;
        private Label label20;
        private Button R_MemoryBitBtn;
        private GroupBox groupBox23;
        private TextBox SIM_IDEdit;
        private ComboBox SimComboBox;
        private Button SIM_IDBitBtn;
        private TextBox NetSelectEdit;
        private Button SelectedNetBitBtn;
        private Button SimComboBoxBitBtn;
        private Label label59;
        private Label label58;
        private Label label57;
        private GroupBox groupBox26;
        private Button BitBtn_R_SMS_Error_Code;
        private Label label55;
        private CheckBox CheckBox_DSGR;
        private Button BitBtn_Pause_Group;
        private Button BitBtn_S_SMS_NO;
        private Button BitBtn_Stop_Group;
        private Button BitBtnAll_SMS_Buf;
        private Button BitBtn_Start_Group;
        private Button BitBtn_Delete_All;
        private Button BitBtn_Add_Group_SMS;
        private GroupBox groupBox27;
        private CheckBox CheckBox_SMS_Deliverd;
        private CheckBox CheckBox_Send_Done;
        private Label label69;
        private TextBox LabeledEdit_SGSSN;
        private TextBox LabeledEdit_SMSGTry;
        private TextBox LabeledEditSMSGDP;
        private TextBox LabeledEdit_SMSC;
        private Label label68;
        private ComboBox ComboBox_validtime;
        private Label label71;
        private Label label70;
        private Label label72;
        private Label label73;
        private GroupBox groupBox28;
        private TextBox LabeledEdit_CSim;
        private Label label74;
        private TextBox All_PartEdit;
        /// <summary>
        /// Filled by Button_R_All_SMS_Click with one row per offline message; Column1 to Column14
        /// take the 14 values of each Rows.Add call in that order.
        /// </summary>
        protected internal System.Windows.Forms.DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewTextBoxColumn Column10;
        private DataGridViewTextBoxColumn Column11;
        private DataGridViewTextBoxColumn Column12;
        private DataGridViewTextBoxColumn Column13;
        private DataGridViewTextBoxColumn Column14;
        /// <summary>
        /// Gathers the text of each offline message read; it is appended to and never cleared here.
        /// </summary>
        private RichTextBox richTextBox1;
        private GroupBox groupBox29;
        private CheckBox CheckBox_ASMSC;
        private CheckBox CheckBox_ActiveAutoSMS;
        private Button Button_AllSMSCount;
        private Button Button_ASMSS;
        private Button Button_ClearAllSMS;
        private Button Button_R_All_SMS;
        private GroupBox groupBox30;
        private Button BitBtn_DeactiveCID;
        private Button BitBtn_ActiveCID;
        private GroupBox groupBox7;
        private Button GSMOFFButton;
        private Button GSMONButton;
        private Button BitBtn_Getstatus;
        private CheckBox PowerOnCheckBox;
        private GroupBox groupBox31;
        private TextBox PINEdit;
        private Button PINBitBtn;
        private Label label56;
        private Label label66;
        private Label label75;
        private TextBox textBox6;
        private Button button16;
        private GroupBox groupBox24;
        private Label label67;
        private Button button41;
        private Button button40;
        private TextBox LabeledEdit3;
        private Label label61;
        private TextBox LabeledEdit2;
        private Label label60;
        private RadioButton RadioButton5;
        private RadioButton RadioButton6;
        private Label label76;
        private StatusStrip StatusBar1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Timer timer3;
        private Button BitBtn_Show_GSStatus;
        private Button BitBtn_SMSGS;
        private RichTextBox RichEdit1_GetCID;
        private Label label78;
        private Label label77;
        private Button BitBtn_ReadGSMstatus;
        private Button BitBtn_SelNetwork;
        /// <summary>
        /// Turned on by MainForm_Shown once device count and selection have run.
        /// </summary>
        private System.Windows.Forms.Timer timer4;
        /// <summary>
        /// The control behind every modem action on this form; the handlers only pass UI values to
        /// it and show what it returns.
        /// </summary>
        private AxMS_SMS.AxMS_SMS_BAN MS_I1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent creates every control and the MS_I1 instance, so it must run before
        /// any handler or timer uses these fields.
        /// </summary>
        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void textBox34_TextChanged(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Polls the control on each Timer1 tick; the two ints are filled through ref and only
        /// shown when the call reports a new message.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            int a = 0;
            int b = 0;
            // Setting Checked raises ReceiveCheckBox_CheckedChanged, which does nothing, so the
            // checkbox is only an indicator here.
            ReceiveCheckBox.Checked = MS_I1.Recieved_New_SMS(ref a, ref b);
            // When no new message is reported, the From and To boxes keep the values from the last
            // tick that found one.
            if (ReceiveCheckBox.Checked)
            {
                Sms_FromEdit.Text = System.Convert.ToString(a);
                Sms_ToEdit.Text = System.Convert.ToString(b);
            }
        }
        private void checkBox4_CheckedChanged_1(object sender, System.EventArgs e)
        {
        }
        private void GSMOFFButton_Click(object sender, System.EventArgs e)
        {
            MS_I1.GSM_OFF();
        }
        private void GSMONButton_Click(object sender, System.EventArgs e)
        {
            MS_I1.GSM_ON();
        }
        private void BitBtn_Send_SMS_Type_Click(object sender, System.EventArgs e)
        {
            // Clears StatusBar1.Text, but the result goes to toolStripStatusLabel1: the success
            // text if SMS_PDU_Mode returns true, the failure text otherwise.
            StatusBar1.Text = "";
            // Passes true when PDURadioButton is selected and false when the other radio button in
            // the group is.
            if (MS_I1.SMS_PDU_Mode(PDURadioButton.Checked)) toolStripStatusLabel1.Text = "با موفقيت انجام شد";
            else toolStripStatusLabel1.Text = "انجام نشد";
        }
        private void SendCMDButton_Click(object sender, System.EventArgs e)
        {
            // Clearing first means the box stays empty if SMS_Dev_INFO throws.
            SCMD_DataEdit.Text = "";
            SCMD_DataEdit.Text = MS_I1.SMS_Dev_INFO();
        }
        private void SoftVerButton1_Click(object sender, System.EventArgs e)
        {
            SoftVerEdit1.Text = "";
            SoftVerEdit1.Text = MS_I1.SMS_Soft_Ver();
        }
        private void SearchDevicesButton_Click(object sender, System.EventArgs e)
        {
            NumberOfDevicesEdit.Text = System.Convert.ToString(MS_I1.SMS_Device_Count());
        }
        private void SelectDeviceButton_Click(object sender, System.EventArgs e)
        {
            // Convert.ToInt16 throws FormatException on non-numeric text and OverflowException
            // above 32767, before SMS_Select_Device is called.
            SelectDeviceEdit.Text = MS_I1.SMS_Select_Device(System.Convert.ToInt16(DeviceNumberEdit1.Text));
        }
        private void WaitBitBtn_Click(object sender, System.EventArgs e)
        {
            // Passes the integer in mmEdit as is; non-numeric text throws before the call.
            MS_I1.Res_AT_Delay(System.Convert.ToInt32(mmEdit.Text));
        }
        private void SendATBitBtn_Click(object sender, System.EventArgs e)
        {
            string RES;
            int N;
            ATResponseEdit.Clear();
            ResLenEdit.Text = "";
            N = 0;
            // N starts at 0 and comes back through ref with the length the control reports; the
            // response is appended to the freshly cleared box.
            RES = MS_I1.GSM_Send_AT(ATEdit.Text, ref N);
            ATResponseEdit.AppendText(RES);
            ResLenEdit.Text = System.Convert.ToString(N);
        }
        private void LastBufBitBtn_Click(object sender, System.EventArgs e)
        {
            // Shows the buffer index that timer2_Tick also uses to decide whether anything is
            // waiting.
            LastBufEdit.Text = System.Convert.ToString(MS_I1.Last_Buf_Index());
        }
        private void BufClearBitBtn_Click(object sender, System.EventArgs e)
        {
            // Clears both the display and the control's buffer, unlike the double-click handler
            // below, which clears only the display.
            GSMSMSEdit.Clear();
            MS_I1.Clear_Buf();
        }
        private void GSMSMSEdit_DoubleClick(object sender, System.EventArgs e)
        {
            // Clears only the text box; buffered messages stay in the control.
            GSMSMSEdit.Clear();
        }
        private void GSMSMSBitBtn_Click(object sender, System.EventArgs e)
        {
            int BSM, LEN;
            // return the message and it's byte length that sender save it in its index. Index start from 1 .
            // but when ever more than one message is received, the same index will be used again for other messages
            //index start from 1 .And every new message received will overwrite the Buffer if
            // it is still not read , the oldest message first,thus calling this function for index=1
            // will return oldest message
            BSM = BufComboBox.SelectedIndex+1;
            LEN = 0;
            // BSM and LEN are passed by ref; LEN returns the byte length shown below, and BSM's
            // returned value is not read. With no item selected, SelectedIndex is -1, so BSM is 0.
            GSMSMSEdit.Text = MS_I1.GSM_MSG(ref BSM, ref LEN);
            LenLabeledEdit.Text = System.Convert.ToString(LEN);
        }
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            string RSMS;
            int I, LEN;

            // A value of 0 or less means nothing is buffered, so the tick does nothing.
            I = MS_I1.Last_Buf_Index();
            if (I > 0)
            {
                LEN = 0;
                // Reads the message at the newest index only; with the 1-based overwrite scheme
                // described in GSMSMSBitBtn_Click, older unread entries are dropped by the clear
                // that follows.
                RSMS = MS_I1.GSM_MSG(ref I, ref LEN);
                // Appends rather than replaces, so messages pile up in GSMSMSEdit over many ticks
                // until it is cleared.
                if (RSMS.Length > 0)GSMSMSEdit.AppendText( RSMS);
                // Must come after the read: clearing first would lose the message, and skipping it
                // would make the next tick read the same index again.
                MS_I1.Clear_Buf();
            }
        }
        private void MainForm_Shown(object sender, System.EventArgs e)
        {
            // Does the same steps as SearchDevicesButton and SelectDeviceButton, in that order,
            // using whatever device number DeviceNumberEdit1 holds at startup.
            NumberOfDevicesEdit.Text = System.Convert.ToString(MS_I1.SMS_Device_Count());
            SelectDeviceEdit.Text = MS_I1.SMS_Select_Device(System.Convert.ToInt16(DeviceNumberEdit1.Text));
            // Enabled last, so it only ticks after a device has been selected.
            timer4.Enabled = true;
        }
        private void tabPage1_Click(object sender, System.EventArgs e)
        {
        }
        private void button_SendSMS_Click(object sender, System.EventArgs e)
        {
            string ss;
            string P;
            bool r;
            const int DCS = 0;
            int n;
            string Mob;

            // The recipient is the country code box and the number box joined with no separator,
            // for example "98" + "9120000000".
            Mob = S_Code_SMS_Edit.Text + S_Mob_Edit.Text;
            // Each of these conversions throws FormatException on non-numeric text, which ends the
            // handler before any counters are reset.
            int idelay2part = System.Convert.ToInt32(Delay2PartEdit.Text);
            int RetryNum = System.Convert.ToInt32(RetryEdit.Text);
            // Combo boxes are zero-based, so the first validity entry sends 1; with nothing
            // selected, 0 is sent.
            int valperiod = ValidityComboBox.SelectedIndex+1;

            int i;
            int count;

            ss = SmscenterEdit.Text;
            // Both counters are reset to "0" at the start of each run, so they describe only this
            // run.
            Edit2.Text = "0";
            Edit3.Text = "0";
            r = DelRepCheckBox.Checked;
            count = 0;
            n = 0;
            i = 1;
            // Edit1 is parsed again on each pass; the loop runs for i = 1 to that count, so 0 or a
            // negative count sends nothing.
            while (i <= System.Convert.ToInt32(Edit1.Text))
            {
                if (CheckBox1.Checked == false) return;
                StatusBar1.Text = "";
                // Every int is narrowed with Convert.ToInt16, which throws OverflowException above
                // 32767; DCS is always 0 here.
                P = MS_I1.S_SMS3(Mob, SMS_Text_Edit.Text, r, System.Convert.ToInt16(idelay2part), System.Convert.ToInt16(RetryNum), System.Convert.ToInt16(valperiod), System.Convert.ToInt16(DCS), ss);
                Send_ReferenceEdit.Text = P;
                // A non-empty reference string counts as a sent message and an empty one as a
                // failure. For example, with Edit1 = 3 and references "12", "", "13", Edit2 ends
                // at "2" and Edit3 at "1".
                if (P.Length > 0)
                {
                    StatusBar1.Text = "با موفقيت انجام شد";
                    count += 1;
                    Edit2.Text = System.Convert.ToString(count);
                }
                else
                {
                    StatusBar1.Text = "انجام نشد";
                    n = n + 1;
                    Edit3.Text = System.Convert.ToString(n);
                }
                i += 1;
            }
        }
        private void BitBtn_R_SMS_Error_Code_Click(object sender, System.EventArgs e)
        {
            // Shows whatever error text the control holds for the last send, in StatusBar1.
            StatusBar1.Text = MS_I1.Send_SMS_Error_Code();
        }
        private void BitBtn_SendText_Click(object sender, System.EventArgs e)
        {
            S_RefEdit.Text = "";
            // The first argument is always false here, and the country code and number are passed
            // apart, not joined as in button_SendSMS_Click.
            if (MS_I1.Send_Text_SMS(false, Countryedit1.Text, phonenoedit1.Text, smstextedit.Text))
            {
                StatusBar1.Text = "با موفقیت انجام شد";
                // Only read after a successful send, so a failed send leaves S_RefEdit empty.
                S_RefEdit.Text = MS_I1.R_SMS_Ref();
            }
            else StatusBar1.Text = "انجام نشد";
        }
        private void BitBtn_SMSGS_Click(object sender, System.EventArgs e)
        {
            // set sms group parameters
            bool DS;
            int DP, TIMESMS, VP;
            string SMSC;
            int Csim;
            DS = CheckBox_DSGR.Checked;
            DP = System.Convert.ToInt32(LabeledEditSMSGDP.Text);
            TIMESMS = System.Convert.ToInt32(LabeledEdit_SMSGTry.Text);
            // Zero-based selection plus one, as in button_SendSMS_Click: the first entry gives VP
            // = 1.
            VP = ComboBox_validtime.SelectedIndex + 1;
            SMSC = LabeledEdit_SMSC.Text;
            Csim = System.Convert.ToInt32(LabeledEdit_CSim.Text);
            // The arguments go in a different order than they are read: delivery flag, validity,
            // Csim, try count, delay, center. Reordering the locals must keep this call's order.
            MS_I1.Group_SMS_Setting(DS, VP, Csim, TIMESMS, DP, SMSC);
        }
        private void BitBtn_Add_Group_SMS_Click(object sender, System.EventArgs e)
        {
            string SMSTEXT;
            int i;
            SMSTEXT = "";
            // Joins the lines with a bare "\r" between them and none after the last; for example
            // "Hi" and "there" become "Hi\rthere". An empty box gives an empty text.
            for (i = 0; i < SMS_Text_Edit.Lines.Length; i++)
            {
                SMSTEXT += SMS_Text_Edit.Lines[i];

                if (i < SMS_Text_Edit.Lines.Length - 1) SMSTEXT = SMSTEXT + "\r";
            }
            string Mob;
            // Built the same way as in button_SendSMS_Click, so queued and direct sends use the
            // same recipient format.
            Mob = S_Code_SMS_Edit.Text + S_Mob_Edit.Text;
            MS_I1.Add_Group_SMS_Buffer(Mob, SMSTEXT);
        }
        private void BitBtn_Delete_All_Click(object sender, System.EventArgs e)
        {
            // Empties the group buffer that Add_Group_SMS_Buffer fills.
            MS_I1.SMS_Buf_Clear(true);
        }
        private void BitBtn_Start_Group_Click(object sender, System.EventArgs e)
        {
            // Start and Stop both use SMS_Buf_Start; only the bool differs.
            MS_I1.SMS_Buf_Start(true);
        }
        private void BitBtnAll_SMS_Buf_Click(object sender, System.EventArgs e)
        {
            // Shows the count returned by Get_SMS_Buf_Indx for the group buffer.
            System.Windows.Forms.MessageBox.Show(System.Convert.ToString(MS_I1.Get_SMS_Buf_Indx()));
        }
        private void BitBtn_Stop_Group_Click(object sender, System.EventArgs e)
        {
            MS_I1.SMS_Buf_Start(false);
        }
        private void BitBtn_S_SMS_NO_Click(object sender, System.EventArgs e)
        {
            // Shows the count returned by Get_SMS_Buf_Sended, next to the index count above.
            System.Windows.Forms.MessageBox.Show(System.Convert.ToString(MS_I1.Get_SMS_Buf_Sended()));
        }
        private void BitBtn_Pause_Group_Click(object sender, System.EventArgs e)
        {
            MS_I1.SMS_Buf_Pause();
        }
        private void BitBtn_Show_GSStatus_Click(object sender, System.EventArgs e)
        {
            // Only unchecks the Send Done box; it makes no call on the control.
            CheckBox_Send_Done.Checked = false;
        }
        private void SMSActiveCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Runs on both check and uncheck; a message box appears only when the control returns
            // true, and a false result is silent.
            if (MS_I1.Active_New_SMS_Event(SMSActiveCheckBox.Checked)) System.Windows.Forms.MessageBox.Show("Set Successful");
        }
        private void ChecknewsmsCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            Timer1.Enabled = ChecknewsmsCheckBox.Checked;
        }
        private void ReceiveCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
        }
        private void R_MemoryBitBtn_Click(object sender, System.EventArgs e)
        {
            int FM, TM;
            FM = 0;
            TM = 0;
            // FM and TM start at 0 and are filled through ref; they are shown only when the call
            // returns true.
            if (MS_I1.Get_SMS_Space(ref FM, ref TM))
            {
                FreeMemEdit.Text = System.Convert.ToString(FM);
                AllMemEdit.Text = System.Convert.ToString(TM);
                System.Windows.Forms.MessageBox.Show("با موفقیت انجام شد");
            }
            else System.Windows.Forms.MessageBox.Show("خطا درانجام");
        }
        private void ReadSMSNOBitBtn_Click(object sender, System.EventArgs e)
        {
            // Shows the value returned by Get_SMS_NO as text.
            ReadNOSMSEdit.Text = System.Convert.ToString(MS_I1.Get_SMS_NO());
        }
        private void DelSMSBitBtn_Click(object sender, System.EventArgs e)
        {
            // DeleteSMS;
            if (short.TryParse(DelSMSEdit.Text, out short index) && MS_I1.SMS_Delete(index, DelType_ComboBox.SelectedIndex))toolStripStatusLabel1.Text="با موفقیت انجام شد";
            else toolStripStatusLabel1.Text = "انجام نشد";
        }
        private void SMSBtn3BitBtn_Click(object sender, System.EventArgs e)
        {
            bool RN;
            int ind;
            string scenter, DSTR, MOB, TSTMP, DISCHARGE, DData, PID, DCS, VP, TPST, REFERENCE;
            int ti;
            string RST;
            // Every ref string starts empty because C# requires ref arguments to be assigned
            // before the call.
            string ALLPART = "";
            string ALLPARTINDX = "";
            scenter = "";
            DSTR = "";
            MOB = "";
            TSTMP = "";
            DISCHARGE = "";
            DData = "";
            PID = "";
            DCS = "";
            VP = "";
            TPST = "";
            REFERENCE = "";
            RST = "";
            RN = true;

            ind = System.Convert.ToInt32(smsindxedit.Text);
            // RN is always true here; the index comes from smsindxedit, and Convert.ToInt32 throws
            // on non-numeric text before the read.
            RST = MS_I1.R_SMS4(RN, ind, ref scenter, ref DSTR, ref MOB, ref TSTMP, ref DISCHARGE, ref DData, ref PID, ref DCS, ref VP, ref TPST, ref REFERENCE, ref ALLPART, ref ALLPARTINDX);
            // TPST comes back as text; if it is empty or not numeric, Convert.ToInt32 throws and
            // no field below is updated.
            ti = System.Convert.ToInt32(TPST);
            int ind_TPST;
            ind_TPST = -1;
            // Maps the status code to a list index in three blocks: 0 to 2 stay 0 to 2, 32 + k
            // gives 3 + k for k up to 5, and 64 + k gives 9 + k for k up to 9. For example, 33
            // gives 4 and 70 gives 15.
            switch (ti)
            {
                case  0 :
                    ind_TPST=0;
                    break;
                case  1 :
                    ind_TPST=1;
                    break;
                case  2 :
                    ind_TPST=2;
                    break;
                case 32 :
                    ind_TPST=3;
                    break;
                case 33 :
                    ind_TPST=4;
                    break;
                case 34 :
                    ind_TPST=5;
                    break;
                case 35 :
                    ind_TPST=6;
                    break;
                case 36 :
                    ind_TPST=7;
                    break;
                case 37 :
                    ind_TPST=8;
                    break;
                case  64 :
                    ind_TPST=9;
                    break;
                case 65 :
                    ind_TPST=10;
                    break;
                case 66 :
                    ind_TPST=11;
                    break;
                case 67 :
                    ind_TPST=12;
                    break;
                case 68 :
                    ind_TPST=13;
                    break;
                case 69 :
                    ind_TPST=14;
                    break;
                case 70 :
                    ind_TPST=15;
                    break;
                case 71 :
                    ind_TPST=16;
                    break;
                case 72 :
                    ind_TPST=17;
                    break;
                case 73 :
                    ind_TPST=18;

                    break;
            }
            // Any code outside the table leaves -1, which clears the combo selection instead of
            // throwing.
            TP_STComboBox.SelectedIndex = ind_TPST;
            TP_PIDEdit.Text = PID;
            TP_DCSEdit.Text =DCS;
            TP_VPEdit.Text = VP;
            S_ReferenceEdit.Text = REFERENCE;
            smstypeedit.Text = DSTR;
            mobedit.Text = MOB;
            smscenter.Text = scenter;
            Time_stampEdit.Text = TSTMP;
            S_DischargeEdit.Text = DISCHARGE;
            All_PartEdit.Text = ALLPART;
            Part_NOEdit.Text = ALLPARTINDX;
            
            // DData is appended, not replaced, so texts from successive reads pile up in
            // readsmstextedit.
            if (DData != null)
            {
                readsmstextedit.AppendText(DData);
                readsmstextedit.ScrollToCaret();
            }
        }
        private void Button_AllSMSCount_Click(object sender, System.EventArgs e)
        {
            // Shows the count of offline messages, the same value Button_R_All_SMS_Click uses as
            // its loop bound.
            System.Windows.Forms.MessageBox.Show(System.Convert.ToString(MS_I1.Total_Oflline_SMS_NO()));
        }
        private void Button_R_All_SMS_Click(object sender, System.EventArgs e)
        {
            int NO_SMS;
            int I;
            string scenter, DSTR, MOB, TSTMP, DISCHARGE, RAWDATA, P, P2, ALLPART, ALLPARTINDX;
            int TPST, TPSID;
            string TXT;
            int Hit;
            Hit = 1;
            // Resets the grid to a single row, so earlier results are removed before refilling;
            // richTextBox1 is not cleared.
            dataGridView1.RowCount = 1;
            scenter = "";
            DSTR = "";
            MOB = "";
            TSTMP = "";
            DISCHARGE = "";
            RAWDATA = "";
            P = "";
            P2 = "";
            ALLPART = "";
            ALLPARTINDX = "";
            TPST = 0;
            TPSID = 0;
            TXT = "";
            NO_SMS = MS_I1.Total_Oflline_SMS_NO();
            // Indexes run from 1 to NO_SMS inclusive; a count of 0 or less leaves the grid empty.
            for (I = 1; I <= NO_SMS; I++)
            {
                // The ref variables are not reset between passes, but they are only used when the
                // call returns true.
                if (MS_I1.Show_Oflline_SMS(I, ref scenter, ref DSTR, ref MOB, ref TSTMP, ref DISCHARGE, ref RAWDATA, ref P, ref P2, ref ALLPART, ref ALLPARTINDX, ref TPST, ref TPSID, ref TXT))
                {
                    // The first column holds the storage index I. For example, with 3 messages
                    // where the second read fails, rows 1 and 3 are added.
                    dataGridView1.Rows.Add(System.Convert.ToString(I), scenter, DSTR, MOB, TSTMP, DISCHARGE, RAWDATA, P, P2, ALLPART, ALLPARTINDX, System.Convert.ToString(TPST), System.Convert.ToString(TPSID), TXT);
                    // Entries are joined with no separator, and in the example above they are
                    // labeled SMS NO1 and SMS NO2 by Hit, not by I.
                    richTextBox1.Text += "SMS NO" + System.Convert.ToString(Hit) + "=" + TXT;
                    Hit += 1;
                }
            }
        }
    }
}
