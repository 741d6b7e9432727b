/*
 * Event handlers for the form's modem controls. Each handler forwards a button or check-box action
 * to MS_I1 and shows the result in a text box, check box, status bar or message box. Events raised
 * by MS_I1 follow a two-step path: MS_I1_OnGSMEvent stores a code and text in the fields M_C and
 * Message_Text, and timer4_Tick later appends them to GSMSMSEdit and marks them consumed. The
 * check boxes also switch timer2, and event code 13 switches on timer3.
 */
using System;
using System.Windows.Forms;

namespace WELRONIA
{
	public partial class MainForm : Form
	{
		private void Button_ClearAllSMS_Click(object sender, EventArgs e)
		{
			// The call returns a bool, which picks either the success or the failure message box.
			if (MS_I1.Clear_Oflline_SMS_NO())
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا در انجام");
			}
		}

		private void Button_ASMSS_Click(object sender, EventArgs e)
		{
			CheckBox_ASMSC.Checked = MS_I1.G_Offline_SMS_Active();
		}

		private void SMS_CenterBitBtn_Click(object sender, EventArgs e)
		{
			SMS_CenterEdit.Text = "";
			// The box is cleared first, so if the read throws it stays empty instead of showing
			// the previous value.
			SMS_CenterEdit.Text = MS_I1.R_SMS_Center();
		}

		private void CSMS_CenterBitBtn_Click(object sender, EventArgs e)
		{
			// The return value is ignored, so the user gets no confirmation either way.
			MS_I1.Change_SMS_Center(CSMS_CenterEdit.Text);
		}

		private void D_NO_BitBtn_Click(object sender, EventArgs e)
		{
			StatusBar1.Text = "";
			// Evaluation stops at the first false term: text that is not a valid short, such as
			// "40000", skips the device call and reports failure.
			if (short.TryParse(D_NO_Edit.Text, out short no) && MS_I1.GSM_Set_Device_NO(no))
			{
				StatusBar1.Text = "با موفقيت انجام شد";
			}
			else
			{
				StatusBar1.Text = "انجام نشد";
			}
		}

		private void GetButton_Click(object sender, EventArgs e)
		{
			D_NO_Edit.Text = "";
			D_NO_Edit.Text = Convert.ToString(MS_I1.GSM_Get_Device_NO());
		}

		private void SetCharTypeButton_Click(object sender, EventArgs e)
		{
			StatusBar1.Text = "";
			// The combo index is shifted by one, so the first entry sends mode 1. With nothing
			// selected, SelectedIndex is -1 and mode 0 is sent.
			if (MS_I1.SMS_Char_Mode(Convert.ToInt16(Set_CharType_ComboBox.SelectedIndex + 1)))
			{
				StatusBar1.Text = "با موفقیت انجام شد";
			}
			else
			{
				StatusBar1.Text = "انجام نشد";
			}
		}

		private void BitBtn_ActiveCID_Click(object sender, EventArgs e)
		{
			if (MS_I1.CallerID_Enable(true))
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void BitBtn_DeactiveCID_Click(object sender, EventArgs e)
		{
			if (MS_I1.CallerID_Enable(false))
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void DialBitBtn_Click(object sender, EventArgs e)
		{
			string text = "";
			// The call fills text through the ref parameter whether or not it succeeds.
			if (MS_I1.GSM_Dial_NO(Dial_Code_Edit.Text, DialEdit.Text, ref text))
			{
				StatusBar1.Text = "با موفقيت انجام شد";
			}
			else
			{
				StatusBar1.Text = "انجام نشد";
			}
			// The returned text is appended after the status for both outcomes, even when it is
			// empty.
			StatusBar1.Text += "  -  " + text;
		}

		private void BitBtnAnswer_Click(object sender, EventArgs e)
		{
			if (MS_I1.GSM_Answer_Call())
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void BitBtnDisconnect_Click(object sender, EventArgs e)
		{
			if (MS_I1.Disconnect_Voice_Call())
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void Modem_ConnectBitBtn_Click(object sender, EventArgs e)
		{
			ModemConnectCheckBox.Checked = false;
			// The box is reset first, so it shows unchecked if the test throws.
			ModemConnectCheckBox.Checked = MS_I1.GSM_Test_Connect();
		}

		private void Modem_ReadyBitBtn_Click(object sender, EventArgs e)
		{
			ModemReadyCheckBox.Checked = false;
			ModemReadyCheckBox.Checked = MS_I1.GSM_Ready();
		}

		private void IMEIBitBtn_Click(object sender, EventArgs e)
		{
			IMEIEdit.Text = "";
			IMEIEdit.Text = MS_I1.R_IMEI();
		}

		private void CIMIBitBtn_Click(object sender, EventArgs e)
		{
			CIMIEdit.Text = "";
			CIMIEdit.Text = MS_I1.R_Natttional_Mobile_ID();
		}

		private void BitBtn_SetDateTime_Click(object sender, EventArgs e)
		{
			// All six fields must parse as shorts before the device is called. A single bad field,
			// such as an empty minute box, short-circuits the check and shows failure without any
			// device call.
			if (short.TryParse(yearedit.Text, out short year) && short.TryParse(monthedit.Text, out short month) && short.TryParse(dayedit.Text, out short day) && short.TryParse(houredit.Text, out short hour) && short.TryParse(minedit.Text, out short min) && short.TryParse(secedit.Text, out short sec) && MS_I1.Set_GSM_Date_Time(year, month, day, hour, min, sec))
			{
				StatusBar1.Text = "با موفقيت انجام شد";
			}
			else
			{
				StatusBar1.Text = "انجام نشد";
			}
		}

		private void BitBtn_GetDate_Click(object sender, EventArgs e)
		{
			GDateTimeTextBox.Text = "";
			GDateTimeTextBox.Text = MS_I1.R_GSM_Date_Time();
		}

		private void BitBtn_Getstatus_Click(object sender, EventArgs e)
		{
			PowerOnCheckBox.Checked = MS_I1.R_GSM_POW();
		}

		private void BitBtn_ReadGSMstatus_Click(object sender, EventArgs e)
		{
			string text = "";
			int num = MS_I1.Get_GSM_Message(ref text);
			// The numeric code is shown raw, with no lookup of its meaning here.
			MessageBox.Show("Error code is :" + num + " - " + text);
		}

		private void SimComboBoxBitBtn_Click(object sender, EventArgs e)
		{
			CIMIEdit.Text = "";
			// The result is treated as a one-based position: 1 selects the first combo entry, and
			// 0 or a negative value leaves the current selection unchanged.
			int num = Convert.ToInt32(MS_I1.R_SIM_PIN());
			if (num > 0)
			{
				SimComboBox.SelectedIndex = num - 1;
			}
		}

		private void SelectedNetBitBtn_Click(object sender, EventArgs e)
		{
			NetSelectEdit.Text = "";
			NetSelectEdit.Text = MS_I1.Selected_Network();
		}

		private void SIM_IDBitBtn_Click(object sender, EventArgs e)
		{
			SIM_IDEdit.Text = "";
			SIM_IDEdit.Text = MS_I1.R_SIM_ID();
		}

		private void SignalBitBtn_Click(object sender, EventArgs e)
		{
			SigQualityEdit.Text = "";
			// The signal value is shown with a percent sign appended.
			SigQualityEdit.Text = MS_I1.GSM_Signal() + "%";
		}

		private void BitBtn_SelNetwork_Click(object sender, EventArgs e)
		{
			if (MS_I1.Select_SIM_Network())
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void PINBitBtn_Click(object sender, EventArgs e)
		{
			if (MS_I1.Insert_PIN(PINEdit.Text))
			{
				MessageBox.Show("با موفقیت انجام شد");
			}
			else
			{
				MessageBox.Show("خطا درانجام");
			}
		}

		private void BitBtn_Shargeonoff_Click(object sender, EventArgs e)
		{
		}

		private void CheckBox_ActiveAutoSMS_CheckedChanged(object sender, EventArgs e)
		{
			// This runs on every change of Checked, including changes made from code.
			MS_I1.Offline_SMS_Active(CheckBox_ActiveAutoSMS.Checked);
		}

		private void CheckBox_R_Buffer_CheckedChanged(object sender, EventArgs e)
		{
			// timer2 runs only while this box is checked.
			timer2.Enabled = CheckBox_R_Buffer.Checked;
		}

		private void MS_I1_OnGSMEvent(object sender, EventArgs e)
		{
			// The handler only records the event; display happens in timer4_Tick. If several
			// events arrive between ticks, each overwrites the fields, and only the last one is
			// shown.
			Message_Text = "";
			M_C = MS_I1.Get_GSM_Message(ref Message_Text);
		}

		private void timer4_Tick(object sender, EventArgs e)
		{
			// A negative M_C means nothing is pending; 343 sets it back to -1 after each display.
			if (M_C >= 0)
			{
				// Every code first gets this generic line, then a code-specific line, so code 5
				// produces two lines in the log.
				GSMSMSEdit.Text += Message_Text + "  M_Code:" + Convert.ToString(M_C) + " \r\n";
				if (M_C == 0)
				{
					GSMSMSEdit.Text += "Modem Ready Now \r\n";
				}
				else if (M_C == 1)
				{
					GSMSMSEdit.Text += "Modem Power Off Now \r\n ";
				}
				else if (M_C == 2)
				{
					GSMSMSEdit.Text += "Modem Startup Now \r\n ";
				}
				else if (M_C == 3)
				{
					GSMSMSEdit.Text += "OK Dial Number \r\n ";
				}
				else if (M_C == 4)
				{
					GSMSMSEdit.Text += "NO DIAL TONE \r\n ";
				}
				else if (M_C == 5)
				{
					GSMSMSEdit.Text += "Number is Busy Now \r\n ";
				}
				else if (M_C == 6)
				{
					GSMSMSEdit.Text += "Number NO CARRIER \r\n ";
				}
				else if (M_C == 7)
				{
					GSMSMSEdit.Text += "Number NO ANSWER \r\n ";
				}
				else if (M_C == 8)
				{
					GSMSMSEdit.Text += "New SMS Recieve:" + Message_Text + "\r\n ";
				}
				else if (M_C == 9)
				{
					GSMSMSEdit.Text += Message_Text + "\r\n ";
				}
				else if (M_C == 10)
				{
					GSMSMSEdit.Text += "SMS_BAN is Connect:" + Message_Text + "\r\n ";
				}
				else if (M_C == 11)
				{
					// The caller number is queried, and the time stamped, when the tick runs, not
					// when the event arrived.
					GSMSMSEdit.Text += "TelNumber:" + Convert.ToString(MS_I1.CallIn_Number()) + " Date:" + Convert.ToString(DateTime.Now) + "\r\n ";
				}
				else if (M_C == 12)
				{
					GSMSMSEdit.Text += "Modem Power ON Now \r\n ";
				}
				else if (M_C == 13)
				{
					GSMSMSEdit.Text += "New SMS Saved. Total Saved SMS is " + Message_Text + "\r\n ";
					// A saved-SMS event starts timer3; nothing in this handler turns it off again.
					timer3.Enabled = true;
				}
				else if (M_C == 14)
				{
					GSMSMSEdit.Text += "Sent 1 Part SMS Reference:" + Message_Text + "\r\n ";
				}
				else if (M_C == 15)
				{
					GSMSMSEdit.Text += "Failed to send sms(" + Message_Text + ")\r\n ";
				}
				else if (M_C == 16)
				{
					GSMSMSEdit.Text += "Failed to send sms(" + Message_Text + ") \r\n ";
				}
				else if (M_C == 17)
				{
					GSMSMSEdit.Text += "Send 1 Part SMS Successful(" + Message_Text + " \r\n ";
				}
				else if (M_C == 18)
				{
					GSMSMSEdit.Text += "Send All Part SMS Successful(" + Message_Text + ") \r\n ";
				}
				else
				{
					// Codes above 18 fall through to this generic line.
					GSMSMSEdit.Text += "Message Code:" + Convert.ToString(M_C) + " Message:" + Message_Text + "\r\n ";
				}
				// Marks the event as consumed, so the next tick does not append it again.
				M_C = -1;
			}
		}

		private void SMS_CenterEdit_TextChanged(object sender, EventArgs e)
		{
		}

		private void SCMD_DataEdit_TextChanged(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit dispose, not during finalization.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
