/*
 * Board runs stubs/board.py as a child process on a given port path and collects its stderr.
 * FormHost runs a real MainForm on its own STA thread, reads its private controls by reflection
 * and marshals every control access onto that thread. Board.Wait is the polling helper both of
 * them rely on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BootloaderV2Test.Tests
{
    /// <summary>
    /// 板子替身 stubs/board.py，运行在给定的端口上
    /// </summary>
    sealed class Board : IDisposable
    {
        public static readonly string Table = Path.Combine(Path.GetTempPath(), "wmi-devices-tests.txt");
        public readonly string Port;
        private readonly Process process;
        private readonly StringBuilder log = new StringBuilder();

        static Board()
        {
            // Set process-wide before any Board starts, so the child inherits it and
            // ManagementObjectSearcher.Get in this process reads the same table.
            Environment.SetEnvironmentVariable("WMI_DEVICE_TABLE", Table);
        }

        public Board(string port, string switches)
        {
            Port = port;
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the directory that holds stubs/board.py, and the
            // script is run from there.
            while (!File.Exists(Path.Combine(root, "stubs", "board.py")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            // The -u switch keeps Python's output unbuffered, so stderr lines arrive as soon as
            // they are written.
            var info = new ProcessStartInfo("python3", "-u stubs/board.py --port " + port + " " + switches)
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            process = Process.Start(info);
            // ErrorDataReceived fires on another thread, so the log is locked both when writing
            // and when reading.
            process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            // Blocks for up to 10 s until the script has written a line containing "board:".
            Wait(() => Log.Contains("board:"), 10);
        }

        public string Log
        {
            get { lock (log) return log.ToString(); }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete(Port);
            File.Delete(Table);
        }

        /// <summary>
        /// 等到条件成立
        /// </summary>
        public static void Wait(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // Polls every 50 ms and throws TimeoutException once the deadline passes with the
            // condition still false.
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// 在自己的界面线程上运行 MainForm，控件经反射取得
    /// </summary>
    sealed class FormHost : IDisposable
    {
        public const string End = "====================结束====================";
        public readonly MainForm Form;
        private readonly Thread thread;

        public FormHost()
        {
            var shown = new ManualResetEventSlim();
            MainForm form = null;
            thread = new Thread(() =>
            {
                form = new MainForm();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Waits up to 30 s for the form to be shown, so tests start with a running message
            // loop.
            shown.Wait(30000);
            Form = form;
        }

        public T Get<T>(string name)
        {
            // A name that is not a private instance field of MainForm makes GetField return null,
            // and this line then throws.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public T Do<T>(Func<T> func)
        {
            // Runs on the form's thread and blocks until it returns, because controls may only be
            // touched from that thread.
            return (T)Form.Invoke(func);
        }

        public void Do(Action action)
        {
            Form.Invoke(action);
        }

        public string Log
        {
            get { return Do(() => Get<RichTextBox>("rtxtMessage").Text); }
        }

        /// <summary>
        /// 点开始，等到运行结束，返回信息窗的内容
        /// </summary>
        public string Run()
        {
            Do(() => Get<Button>("btnStart").PerformClick());
            // Waits up to 90 s for the end marker to appear in the message box.
            Board.Wait(() => Log.Contains(End), 90);
            return Log;
        }

        /// <summary>
        /// 自定义产品，串口，硬复位
        /// </summary>
        public void UseSerialPort(Board board)
        {
            Do(() =>
            {
                Get<ComboBox>("cboxProduct").SelectedIndex = 3;
                Get<ComboBox>("cboxCommModule").SelectedIndex = 0;
                Get<Button>("btnRefreshSerialPortNames").PerformClick();
                Get<ComboBox>("cboxSerialPortName").SelectedItem = board.Port;
                Get<RadioButton>("rbtnHReset").Checked = true;
            });
        }

        public void Dispose()
        {
            // Closing the form ends Application.Run on the UI thread, which is then joined for up
            // to 10 s.
            Do(() => Form.Close());
            thread.Join(10000);
        }
    }
}
