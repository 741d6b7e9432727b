namespace WELRONIA.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class MainFormTests : IDisposable
    {
        private const string Modem = "Info=SMS_BAN test modem\nSoftVer=2.4\nIMEI=356938035643809\nIMSI=432113456789012\nSimId=8998110012345678901\nNetwork=IR-MCI\nSignal=74\nSmsCenter=+989120000500\nPin=\nMemory=5\n";
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private MainForm form;

        // A field of the form (or of a control), else a call of its method, whatever its access.
        private static object Member(object target, string name, params object[] args)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = target.GetType().GetField(name, all);
            return field != null ? field.GetValue(target) : target.GetType().GetMethod(name, all).Invoke(target, args);
        }

        private T Get<T>(string name)
        {
            return (T)Member(form, name);
        }

        private string Text(string name)
        {
            return Get<Control>(name).Text;
        }

        private void Start(params string[] profiles)
        {
            Directory.CreateDirectory(Path.Combine(dir, "inbox"));
            for (int i = 0; i < profiles.Length; i++) File.WriteAllText(Path.Combine(dir, "sms_ban" + (i + 1) + ".ini"), profiles[i]);
            Environment.SetEnvironmentVariable("SMS_BAN_DEVICE", dir);
            form = new MainForm();
            form.Show();
            Pump(() => Text("SelectDeviceEdit") != "");
        }

        private static void Pump(Func<bool> done, int seconds = 5)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ShownCountsTheDevicesAndSelectsTheFirst()
        {
            Start(Modem, Modem.Replace("test modem", "second modem"));
            Assert.Equal("2", Text("NumberOfDevicesEdit"));
            Assert.Equal("SMS_BAN test modem", Text("SelectDeviceEdit"));
        }
    }
}
