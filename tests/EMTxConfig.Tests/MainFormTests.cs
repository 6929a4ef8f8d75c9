using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HelperLibrary;
using HelperLibrary.EventArg;
using Xunit;
using ZenriNix;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// Runs the program's main form on its own UI thread, as Program.Main does, for the tests of
    /// one class. Needs a display (Xvfb on a machine without one).
    /// </summary>
    public sealed class MainFormFixture : IDisposable
    {
        private const BindingFlags _Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// A context of the form's thread. Mono runs an invoked delegate under the calling
        /// thread's context, so Ui and Click run theirs under this one, as a user's input runs,
        /// and the program's awaits resume on the form's thread.
        /// </summary>
        private SynchronizationContext mFormContext;

        public EMTxConfigForm Form { get; private set; }

        public MainFormFixture()
        {
            var shown = new ManualResetEventSlim();
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Form = new EMTxConfigForm();
                    Form.Shown += (s, e) =>
                    {
                        mFormContext = new WindowsFormsSynchronizationContext();
                        shown.Set();
                    };
                    Application.Run(Form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.Wait(30000), "The main form did not open.");
            Assert.Null(failure);
            // Let EMTxConfigForm_Load finish its awaits.
            Settle();
        }

        public T Ui<T>(Func<T> func)
        {
            T result = default(T);
            Ui(() => { result = func(); });
            return result;
        }

        public void Ui(Action action)
        {
            Form.Invoke(InFormContext(action));
        }

        private Action InFormContext(Action action)
        {
            return () =>
            {
                SynchronizationContext caller = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(mFormContext);
                try
                {
                    action();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(caller);
                }
            };
        }

        public T Field<T>(string name)
        {
            return Field<T>(Form, name);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, _Any).GetValue(owner);
        }

        /// <summary>
        /// Clicks a control on the UI thread without waiting, since the click may open a modal box.
        /// </summary>
        public void Click(string controlName)
        {
            Click(Field<Control>(controlName));
        }

        public void Click(Control control)
        {
            Form.BeginInvoke(InFormContext(() => Press(control)));
        }

        /// <summary>
        /// Clicks a control at once; for code that already runs on the UI thread.
        /// </summary>
        public static void Press(Control control)
        {
            typeof(Control).GetMethod("OnClick", _Any).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Waits for a message box of the program (MessageBoxHelper's caption) and closes it, again
        /// until it is gone; false when none opens within the timeout.
        /// </summary>
        public bool CloseMessageBox(int timeoutMs = 5000)
        {
            bool seen = false;
            for (int waited = 0; waited < timeoutMs; waited += 100)
            {
                int open = Ui(() =>
                {
                    Form[] boxes = Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible && f.Text == MessageBoxHelper.ApplicationTitle).ToArray();
                    foreach (Form box in boxes)
                    {
                        box.Close();
                    }
                    return boxes.Length;
                });
                if (open > 0) seen = true;
                else if (seen) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// The text of the message box that opens (Mono keeps it in msgbox_text), once closed.
        /// </summary>
        public string MessageBoxText()
        {
            string text = null;
            UsbEndcap.WaitFor(() => (text = Ui(() => Application.OpenForms.Cast<Form>()
                .Where(f => f != Form && f.Visible && f.Text == MessageBoxHelper.ApplicationTitle)
                .Select(f => Field<string>(f, "msgbox_text"))
                .FirstOrDefault())) != null, 5000);
            CloseMessageBox();
            return text;
        }

        /// <summary>
        /// Lets queued UI work (BeginInvoke, async continuations) run.
        /// </summary>
        public void Settle()
        {
            Ui(() => { });
            Ui(() => Application.DoEvents());
        }

        public static object Setting(string name)
        {
            return SettingsDefault.GetType().GetProperty(name).GetValue(SettingsDefault);
        }

        public static void Setting(string name, object value)
        {
            SettingsDefault.GetType().GetProperty(name).SetValue(SettingsDefault, value);
        }

        public static void SaveSettings()
        {
            SettingsDefault.GetType().GetMethod("Save").Invoke(SettingsDefault, null);
        }

        private static object SettingsDefault =>
            typeof(EMTxConfigForm).Assembly.GetType("EMTxConfig.Properties.Settings").GetProperty("Default", _Any).GetValue(null);

        /// <summary>
        /// Closes the form as a user would, so its FormClosing clean-up detaches the static events.
        /// The clean-up closes the form again, at once when all it awaits is already done.
        /// </summary>
        public void Dispose()
        {
            Form.BeginInvoke(new Action(() => Form.Close()));
            for (int waited = 0; !Form.IsDisposed && waited < 30000; waited += 100)
            {
                Thread.Sleep(100);
            }
            Assert.True(Form.IsDisposed, "The main form did not close.");
        }
    }

    /// <summary>
    /// The form keeps its event subscriptions and closing flags in statics, so a second form in
    /// the same process would skip its clean-up: one form serves every class that needs it.
    /// </summary>
    [CollectionDefinition(Name)]
    public class MainFormCollection : ICollectionFixture<MainFormFixture>, ICollectionFixture<BleAdapterFixture>
    {
        public const string Name = "Main form";
    }

    [Collection(MainFormCollection.Name)]
    public class MainFormTests
    {
        private readonly MainFormFixture mApp;

        public MainFormTests(MainFormFixture app)
        {
            mApp = app;
            GlobalConfig.Connecting = false;
            GlobalConfig.TxIsConnected = false;
        }

        [Theory]
        [InlineData("ADV", 790, AccessLevel.Advanced)]
        [InlineData("MNF", 790, AccessLevel.Manufacture)]
        [InlineData("DBG", 1157, AccessLevel.Debug)]
        [InlineData("XYZ", 545, AccessLevel.Customer)]
        public void Password_SetsWidthAndAccessLevel(string password, int width, AccessLevel level)
        {
            mApp.Ui(() => mApp.Field<TextBox>("textBox_Password").Text = password);

            Assert.Equal(width, mApp.Ui(() => mApp.Form.Width));
            Assert.Equal(level, mApp.Field<AccessLevel>("mCurrentAccessLevel"));
        }

        [Fact]
        public void ModeButtons_SwitchTheModeOnlyWhileIdle()
        {
            mApp.Click("label_FirmwareModeButton");
            mApp.Settle();
            Assert.Equal(AppMode.FirmwareUpdate, GlobalConfig.AppMode);
            Color active = mApp.Ui(() => mApp.Field<PictureBox>("pictureBox_FirmwareModeButton").BackColor);
            Assert.NotEqual(active, mApp.Ui(() => mApp.Field<PictureBox>("pictureBox_ConfigModeButton").BackColor));

            GlobalConfig.Connecting = true;
            mApp.Click("pictureBox_ConfigModeButton");
            mApp.Settle();
            Assert.Equal(AppMode.FirmwareUpdate, GlobalConfig.AppMode);

            GlobalConfig.Connecting = false;
            mApp.Click("pictureBox_ConfigModeButton");
            mApp.Settle();
            Assert.Equal(AppMode.Config, GlobalConfig.AppMode);
            Assert.Equal(active, mApp.Ui(() => mApp.Field<PictureBox>("pictureBox_ConfigModeButton").BackColor));
        }

        [Fact]
        public void Tabs_SwitchTheInterfaceUnlessConnecting()
        {
            TabControl tabs = mApp.Field<TabControl>("tabControl_CommsInterface");

            mApp.Form.BeginInvoke(new Action(() => tabs.SelectedIndex = 0));
            // With no Bluetooth adapter the Windows BLE tab says so.
            Assert.True(mApp.CloseMessageBox());
            mApp.Settle();
            Assert.Equal(ConnectionType.WindowsBle, GlobalConfig.ConnectionInterface);

            GlobalConfig.Connecting = true;
            mApp.Ui(() => tabs.SelectedIndex = 2);
            Assert.Equal(0, mApp.Ui(() => tabs.SelectedIndex));

            GlobalConfig.Connecting = false;
            mApp.Ui(() => tabs.SelectedIndex = 2);
            mApp.Settle();
            Assert.Equal(ConnectionType.UsbEndcap, GlobalConfig.ConnectionInterface);
        }

        [Fact]
        public void ScreenCapture_WritesAPngIntoTheChosenFolderOrSaysTheFolderIsBad()
        {
            string folder = Path.Combine(Path.GetTempPath(), "emtx-shots-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            object saved = MainFormFixture.Setting("ScreenCaptureFolder");
            try
            {
                string title = mApp.Ui(() => mApp.Form.Text);
                MainFormFixture.Setting("ScreenCaptureFolder", folder);
                mApp.Click("pictureBox_ScreenCaptureButton");
                mApp.Settle();
                string shot = Assert.Single(Directory.GetFiles(folder, "* EMTx Config Screenshot.png"));
                using (var image = Image.FromFile(shot))
                {
                    Assert.Equal(mApp.Ui(() => mApp.Form.Width) - 20, image.Width);
                }
                Assert.Equal(title, mApp.Ui(() => mApp.Form.Text));

                MainFormFixture.Setting("ScreenCaptureFolder", Path.Combine(folder, "missing"));
                mApp.Click("pictureBox_ScreenCaptureButton");
                Assert.True(mApp.CloseMessageBox());
                mApp.Settle();
                Assert.Single(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                Assert.Equal(title, mApp.Ui(() => mApp.Form.Text));
            }
            finally
            {
                MainFormFixture.Setting("ScreenCaptureFolder", saved);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HeartbeatCheckBox_IsRestoredAndSavedAndClearKeepsIt()
        {
            CheckBox heartbeat = mApp.Field<CheckBox>("checkBox_EnableHeartbeatData");
            TextBox output = mApp.Field<TextBox>("textBox_DebugRxData");
            bool start = mApp.Ui(() => heartbeat.Checked);
            Assert.Equal(MainFormFixture.Setting("ShowHeartbeat"), start);

            mApp.Ui(() => heartbeat.Checked = !start);
            Assert.Equal(!start, MainFormFixture.Setting("ShowHeartbeat"));

            mApp.Ui(() => output.Text = "rx 01 03");
            mApp.Click("button_ClearRxData");
            mApp.Settle();
            Assert.Equal("", mApp.Ui(() => output.Text));
            Assert.Equal(!start, mApp.Ui(() => heartbeat.Checked));

            mApp.Ui(() => heartbeat.Checked = start);
        }

        /// <summary>
        /// A control whose handler notes the thread it ran on.
        /// </summary>
        private class ThreadProbe : Control
        {
            public int ThreadId { get; private set; }

            public void Note(object sender, EventArgs e)
            {
                ThreadId = Thread.CurrentThread.ManagedThreadId;
            }
        }

        [Fact]
        public void SerialData_RunsAControlsHandlerOnItsThreadBesideAnotherSubscriber()
        {
            ThreadProbe probe = mApp.Ui(() => { var control = new ThreadProbe(); _ = control.Handle; return control; });
            EventHandler<StringEventArgs> other = (s, e) => { };
            SerialPortHelperMessageProvider.NewTxRxData += probe.Note;
            SerialPortHelperMessageProvider.NewTxRxData += other;
            try
            {
                new SerialPortHelperMessageProvider().NotifyNewData("\n");
                Assert.Equal(mApp.Ui(() => Thread.CurrentThread.ManagedThreadId), probe.ThreadId);
            }
            finally
            {
                SerialPortHelperMessageProvider.NewTxRxData -= probe.Note;
                SerialPortHelperMessageProvider.NewTxRxData -= other;
                mApp.Ui(() => probe.Dispose());
            }
        }
    }
}
