/*
 * End-to-end tests that drive the real MainForm through FormHost against the board script. They
 * cover defaults and presets, file browsing, port listing and settings checks. They also run full
 * upgrades by serial port, by USB and by forwarding to a slave, stop a running download, and check
 * error handling. Each test starts its own form, and most also start their own board; both are
 * disposed at the end of the using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BootloaderV2Test.Tests
{
    /// <summary>
    /// shared/NOTES.md 中的各项工作，经真实的 MainForm 和板子替身
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The port path given to the board script; most tests select it on the form.
        /// </summary>
        private const string Port = "/dev/ttyACM7";

        /// <summary>
        /// 随机内容的固件文件
        /// </summary>
        private static string Firmware(int size)
        {
            string path = Path.GetTempFileName();
            var data = new byte[size];
            // Seeding Random with the size makes the content repeatable: the same size always
            // yields the same bytes.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void StartFillsPortListAndP15Defaults()
        {
            // The board starts before the form, so its port can be listed when the form starts,
            // without a refresh click.
            using (var board = new Board(Port, ""))
            using (var host = new FormHost())
            {
                host.Do(() =>
                {
                    // Start-up defaults are product P15 and communication module index 1, with
                    // VID, PID and baud rate preset.
                    Assert.Equal("P15", host.Get<ComboBox>("cboxProduct").SelectedItem);
                    Assert.Equal(1, host.Get<ComboBox>("cboxCommModule").SelectedIndex);
                    Assert.Equal("0483", host.Get<TextBox>("txtVID").Text);
                    Assert.Equal("5740", host.Get<TextBox>("txtPID").Text);
                    Assert.Equal("115200", host.Get<ComboBox>("cboxBaudRate").SelectedItem);
                    Assert.Contains(Port, host.Get<ComboBox>("cboxSerialPortName").Items.Cast<string>());
                });
            }
        }

        [Fact]
        public void ProductTargetAndModeSetTheirPresets()
        {
            using (var host = new FormHost())
            {
                host.Do(() =>
                {
                    var target = host.Get<ComboBox>("cboxTarget");
                    // Target index 1 presets forwarding ID 3 and switches off the external file.
                    target.SelectedIndex = 1;
                    Assert.Equal("3", host.Get<TextBox>("txtRetransmission").Text);
                    Assert.False(host.Get<CheckBox>("chboxExternalFile").Checked);
                    Assert.False(host.Get<Panel>("pnlExternalFile").Enabled);

                    host.Get<ComboBox>("cboxProduct").SelectedIndex = 1;
                    Assert.Equal(new[] { "升级主机", "转发-电测板" }, target.Items.Cast<string>());
                    Assert.True(host.Get<CheckBox>("chboxExternalFile").Checked);
                    Assert.False(host.Get<ComboBox>("cboxCommModule").Enabled);

                    // Product index 3 enables the module and retransmission choices, and with
                    // target 1 the ID becomes 0.
                    host.Get<ComboBox>("cboxProduct").SelectedIndex = 3;
                    target.SelectedIndex = 1;
                    Assert.True(host.Get<ComboBox>("cboxCommModule").Enabled);
                    Assert.True(host.Get<Panel>("pnlRetransmission").Enabled);
                    Assert.Equal("0", host.Get<TextBox>("txtRetransmission").Text);

                    host.Get<ComboBox>("cboxCommModule").SelectedIndex = 0;
                    Assert.True(host.Get<ComboBox>("cboxSerialPortName").Enabled);
                    Assert.False(host.Get<Panel>("pnlUSB").Enabled);
                });
            }
        }

        [Fact]
        public void BrowseFillsTheFileField()
        {
            string path = Firmware(16);
            using (var host = new FormHost())
            {
                // BeginInvoke rather than Invoke, because the click opens a modal dialog and a
                // blocking Invoke would not return until the dialog closed.
                host.Form.BeginInvoke(new Action(() => host.Get<Button>("btnInnerFile").PerformClick()));
                Board.Wait(() => host.Do(() => Application.OpenForms.Count > 1), 10);
                // A second open form means the dialog is up; the pause lets it take keyboard focus
                // before the path is typed.
                Thread.Sleep(500);
                // Needs xdotool and an X display; the path is typed into the dialog and confirmed
                // with Return.
                Process.Start("xdotool", "type --delay 10 " + path).WaitForExit();
                Process.Start("xdotool", "key Return").WaitForExit();
                Board.Wait(() => host.Do(() => host.Get<TextBox>("txtInnerFile").Text) == path, 10);
            }
        }

        [Fact]
        public void RefreshListsANewPort()
        {
            // Here the form starts first, so the new port can only appear after the refresh click.
            using (var host = new FormHost())
            using (var board = new Board("/dev/ttyUSB7", ""))
            {
                host.Do(() =>
                {
                    host.Get<Button>("btnRefreshSerialPortNames").PerformClick();
                    Assert.Contains(board.Port, host.Get<ComboBox>("cboxSerialPortName").Items.Cast<string>());
                });
            }
        }

        [Fact]
        public void SettingsAreCheckedBeforeARun()
        {
            using (var host = new FormHost())
            {
                var verify = typeof(MainForm).GetMethod("VerifyConfig", BindingFlags.NonPublic | BindingFlags.Instance);
                Func<string> check = () => host.Do(() =>
                {
                    var args = new object[1];
                    // VerifyConfig returns false and puts its message in the out parameter, which
                    // reflection hands back in args[0]; an empty string means the settings passed.
                    return (bool)verify.Invoke(host.Form, args) ? "" : (string)args[0];
                });

                // Each step repairs the previous fault, so each check reports the next rule
                // VerifyConfig enforces, in the order it checks them.
                host.Do(() => host.Get<TextBox>("txtRetransmission").Text = "x");
                Assert.Equal("转发ID不合法", check());
                host.Do(() => host.Get<TextBox>("txtRetransmission").Text = "0");
                Assert.Equal("请选择内部文件", check());
                host.Do(() => host.Get<TextBox>("txtInnerFile").Text = "a.bin");
                Assert.Equal("请选择外部文件", check());
                host.Do(() =>
                {
                    host.Get<ComboBox>("cboxProduct").SelectedIndex = 3;
                    host.Get<ComboBox>("cboxCommModule").SelectedIndex = 0;
                    // An empty data source leaves no serial port to pick.
                    host.Get<ComboBox>("cboxSerialPortName").DataSource = new string[0];
                });
                Assert.Equal("请选择串口", check());
            }
        }

        [Fact]
        public void SerialPortUpgradeOfTheHostBoard()
        {
            using (var board = new Board(Port, "--loader"))
            using (var host = new FormHost())
            {
                host.UseSerialPort(board);
                host.Do(() => host.Get<TextBox>("txtInnerFile").Text = Firmware(0x400 + 3000));

                string log = host.Run();

                Assert.Contains("握手成功", log);
                Assert.Contains("主机Loader版本 V2.1 HOST", log);
                Assert.Contains("校验成功", log);
                Assert.Contains("完成确认成功", log);
                Assert.Contains("运行用户程序成功", log);
                // The board's own log confirms it reached the application, beyond the form's
                // messages.
                Assert.Contains("host: running the application", board.Log);
            }
        }

        [Fact]
        public void UsbUpgradeWithSoftResetWritesBothFlashes()
        {
            using (var board = new Board(Port, "--usb 0483:5740"))
            using (var host = new FormHost())
            {
                // No UseSerialPort here: the form's default module and VID/PID 0483/5740 match the
                // board's --usb switch.
                host.Do(() =>
                {
                    host.Get<TextBox>("txtInnerFile").Text = Firmware(0x400 + 2000);
                    host.Get<TextBox>("txtExternalFile").Text = Firmware(3000);
                });

                string log = host.Run();

                Assert.Contains("application: DIAGnostic:SOFTreboot, rebooting into the loader", board.Log);
                // The 3000-byte external file must reach the board whole, at address 0.
                Assert.Contains("host: 0x04 address 0x00000000 length 3000", board.Log);
                Assert.Contains("下载外部Flash成功", log);
                Assert.Contains("运行用户程序成功", log);
            }
        }

        [Fact]
        public void ForwardedUpgradeOfASlave()
        {
            using (var board = new Board(Port, "--loader --usb 0483:5740"))
            using (var host = new FormHost())
            {
                host.Do(() =>
                {
                    // Hard reset with forwarding target 1; the log must show the manual-restart
                    // prompt.
                    host.Get<RadioButton>("rbtnHReset").Checked = true;
                    host.Get<ComboBox>("cboxTarget").SelectedIndex = 1;
                    host.Get<TextBox>("txtInnerFile").Text = Firmware(0x400 + 1000);
                });

                string log = host.Run();

                Assert.Contains("请手动重启设备", log);
                Assert.Contains("从机Loader版本 V2.0 SLAVE3", log);
                Assert.Contains("运行模块用户程序成功", log);
                Assert.Contains("运行用户程序成功", log);
                // With a 0x400 + 1000 byte file, the slave receives a 1000-byte write at
                // 0x08008400.
                Assert.Contains("slave 3: 0x04 address 0x08008400 length 1000", board.Log);
            }
        }

        [Fact]
        public void StopEndsARunningDownload()
        {
            using (var board = new Board(Port, "--loader"))
            using (var host = new FormHost())
            {
                host.UseSerialPort(board);
                // A 0x70000-byte file keeps the download going long enough to be stopped midway.
                host.Do(() => host.Get<TextBox>("txtInnerFile").Text = Firmware(0x70000));
                host.Do(() => host.Get<Button>("btnStart").PerformClick());
                Board.Wait(() => host.Log.Contains("正在下载代码段"), 30);

                // A second click on the start button stops the run.
                host.Do(() => host.Get<Button>("btnStart").PerformClick());

                host.Do(() =>
                {
                    Assert.Equal("开始", host.Get<Button>("btnStart").Text);
                    Assert.True(host.Get<Panel>("pnlConfig").Enabled);
                });
                Board.Wait(() => host.Log.Contains(FormHost.End), 30);
                // After stopping, no timeouts may be logged, and the board log must never mention
                // 0x0C.
                Assert.DoesNotContain("超时-第", host.Log);
                Assert.DoesNotContain("0x0C", board.Log);
            }
        }

        [Fact]
        public void RefusedSlaveAndBadBytesAreLogged()
        {
            using (var board = new Board(Port, "--loader"))
            using (var host = new FormHost())
            {
                host.UseSerialPort(board);
                host.Do(() =>
                {
                    host.Get<ComboBox>("cboxTarget").SelectedIndex = 1;
                    host.Get<TextBox>("txtRetransmission").Text = "9";
                    host.Get<TextBox>("txtInnerFile").Text = "unused.bin";
                });

                string log = host.Run();

                Assert.Contains("收到错误码报文:", log);
                // The refusal is a function-code 0xFF frame from 01 to C0 with data F3 03, shown
                // in hex in the message box.
                Assert.Contains("AA 55 01 C0 FF 00 02 F3 03", log);
                // The request is retried until a fifth timeout is logged.
                Assert.Contains("超时-第5次", log);
                Assert.Contains("开始二级从设备升级失败", log);

                var client = host.Get<SerialPortClient>("client");
                // Calls the callback directly from the test thread; the form must still log the
                // bytes, here 'O' and 'K' as 4F 4B.
                client.ErrorDataCallback(new[] { (byte)'O', (byte)'K' }.ToList());
                Board.Wait(() => host.Log.Contains("收到错误数据:"), 5);
                Assert.Contains("4F 4B", host.Log);
            }
        }

        [Fact]
        public void FileSizesAreChecked()
        {
            using (var board = new Board(Port, "--loader"))
            using (var host = new FormHost())
            {
                host.UseSerialPort(board);
                // 0x3FF bytes is one below 0x400 and must be rejected as too short; 0x78001 below
                // must be rejected as too long.
                host.Do(() => host.Get<TextBox>("txtInnerFile").Text = Firmware(0x3FF));
                Assert.Contains("内部文件长度不够", host.Run());

                // Clearing the message box removes the first run's end marker; otherwise the
                // second Run would return at once.
                host.Do(() => host.Get<RichTextBox>("rtxtMessage").Clear());
                host.Do(() => host.Get<TextBox>("txtInnerFile").Text = Firmware(0x78001));
                Assert.Contains("代码段超长", host.Run());
            }
        }
    }
}
