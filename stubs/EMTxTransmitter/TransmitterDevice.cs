// Stand-in for one EMTx transmitter behind its USB endcap: its settings in memory, loaded from
// the kind's data file, answered over a serial port as the legacy text menu or as a Modbus RTU
// slave, and the identify text it sends on each reset; over its radio (DongleRadio) a Modbus kind
// answers the same frames and a "?" with its identify text. The menu numbers and register
// addresses are those of the kind's ZenriNix transmitter class. On request it enters its
// bootloader, which then answers both links until it runs the application again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ZenriNix;
using ZenriNix.DataModels;
using ZenriNix.Transmitters;

namespace EMTxTransmitter
{
    public class TransmitterDevice
    {
        #region Constants
        /// <summary>
        /// Input registers after LogSize that hold the log, one byte each.
        /// </summary>
        private const int _LogCapacity = 8;
        private const int _HoldingRegisterCount = 31;
        /// <summary>
        /// Silence that ends a Modbus frame.
        /// </summary>
        private const int _FrameGap_ms = 20;
        private const string _Prompt = "\r\n\r\n>";
        /// <summary>
        /// The version text of a bootloader whose data file gives none.
        /// </summary>
        private const string _BootloaderVersion = "EMTxBoot";
        #endregion

        /// <summary>
        /// The labels of the legacy settings page ("2") and control-bit page ("3").
        /// </summary>
        private static readonly Dictionary<Setting, string> mMenuLabels = new Dictionary<Setting, string>
        {
            { Setting.Frequency, "frequency setting = (10 x f) - 150" }, { Setting.PowerMode, "power setting" },
            { Setting.SwitchOnDelay, "switch on delay (days)" }, { Setting.OnCycles1, "on time (cycles)" },
            { Setting.OffTime1, "off time (1/10ths of seconds)" }, { Setting.OnTimex10Multiplier, "on time x10 multiplier" },
            { Setting.IHystUpper0, "Ihyst. upper 0" }, { Setting.IHystLower0, "Ihyst. lower 0" },
            { Setting.IHystUpper1, "Ihyst. upper 1" }, { Setting.IHystLower1, "Ihyst. lower 1" },
            { Setting.IHystUpper2, "Ihyst. upper 2" }, { Setting.IHystLower2, "Ihyst. lower 2" },
            { Setting.PHystUpper0, "Physt. upper 0" }, { Setting.PHystLower0, "Physt. lower 0" },
            { Setting.PHystUpper1, "Physt. upper 1" }, { Setting.PHystLower1, "Physt. lower 1" },
            { Setting.PHystUpper2, "Physt. upper 2" }, { Setting.PHystLower2, "Physt. lower 2" },
            { Setting.BatteryCutoff, "10 x Vbat cutoff" }, { Setting.ModIndexLimit, "Mod. index lim" },
            { Setting.DCOFrequency, "DCO frequency MHz" },
            { Setting.OnCycles2, "rate 2 on time (cycles)" }, { Setting.OffTime2, "rate 2 off time (1/10ths of seconds)" },
            { Setting.LogEnable, "CB0.5 Log data" }, { Setting.RegulationType, "CB0.6 Regulation (I = 0, P = 1)" },
            { Setting.CellType, "CB0.7 Li cells (Alk = 0)" }
        };

        private readonly Transmitter mMap;
        /// <summary>
        /// The settings page items and the control bits by number, from the map's "1", n, "value"
        /// and "5", "1", b, "value", "4" commands.
        /// </summary>
        private readonly SortedDictionary<string, Setting> mMenuItems;
        private readonly SortedDictionary<string, Setting> mControlBits;
        private readonly Dictionary<Setting, string> mValues = new Dictionary<Setting, string>();
        private readonly string mIdentify;
        private readonly object mWriteLock = new object();
        private SerialPort mPort;
        private readonly List<Action<byte[]>> mRadios = new List<Action<byte[]>>();
        private volatile bool mInBootloader;

        // Legacy menu state: the "1" command being entered, the control-bit page, the session.
        private List<string> mEntry;
        private bool mControlPage;
        private bool mSessionOpen = true;

        // Modbus state: the tables, and the copy that WriteToFlash keeps over a reset.
        private readonly ModbusSlave mSlave;
        private bool[] mFlashCoils;
        private ushort[] mFlashHolding;

        public Action<string> Log
        {
            get => mLog;
            set => mLog = Bootloader.Log = value;
        }
        private Action<string> mLog = message => { };

        public Bootloader Bootloader { get; }

        /// <summary>
        /// kind is a class name of ZenriNix.Transmitters; identify, when given, replaces the text
        /// sent on reset.
        /// </summary>
        public TransmitterDevice(string kind, string dataFile, string identify = null)
        {
            Type type = typeof(Transmitter).Assembly.GetType("ZenriNix.Transmitters." + kind);
            if (type == null || !typeof(Transmitter).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Unknown transmitter kind: " + kind);
            mMap = (Transmitter)Activator.CreateInstance(type);
            mMenuItems = Commands(commands => commands.Length == 3 && commands[0] == "1", 1);
            mControlBits = Commands(commands => commands.Length == 5 && commands[0] == "5", 2);

            string[] log = new string[0];
            foreach (string rawLine in File.ReadAllLines(dataFile))
            {
                string line = rawLine.Split('#')[0];
                int equals = line.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = line.Substring(0, equals).Trim();
                string value = line.Substring(equals + 1).Trim();
                if (name == "Log")
                    log = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                else
                    mValues[(Setting)Enum.Parse(typeof(Setting), name)] = value;
            }
            Bootloader = new Bootloader(mValues.TryGetValue(Setting.BootloaderVersion, out string version) ? version : _BootloaderVersion);
            Bootloader.RunApplication += Reset;

            if (mMap.SerialProtocolType == ProtocolType.Modbus)
            {
                string id = kind.StartsWith("MB_") ? "MB_EMTx" : kind;
                mSlave = new ModbusSlave(Model(Setting.LogSize).RegisterAdd + 1 + _LogCapacity, _HoldingRegisterCount);
                foreach (KeyValuePair<Setting, string> pair in mValues)
                    Store(pair.Key, pair.Value);
                for (int i = 0; i < log.Length && i < _LogCapacity; i++)
                    mSlave.InputRegisters[Model(Setting.LogSize).RegisterAdd + 1 + i] = ushort.Parse(log[i]);
                Store(Setting.LogSize, Math.Min(log.Length, _LogCapacity).ToString());
                mSlave.CoilWritten += OnCoilWritten;
                Flash();
                mIdentify = identify ?? "@" + id + "_" + Fetch(Setting.ModbusAddress);
            }
            else
            {
                mIdentify = identify ?? mValues[Setting.ModelNo] + ">";
            }
        }

        #region Serial
        /// <summary>
        /// Answers the port until it closes or fails: text lines for the legacy kinds, frames ended
        /// by a silence for the Modbus kinds, bootloader frames by their length (a silence drops a
        /// frame cut short).
        /// </summary>
        public void Run(SerialPort port)
        {
            mPort = port;
            var received = new List<byte>();
            while (port.IsOpen)
            {
                port.ReadTimeout = (mSlave == null && !mInBootloader) || received.Count == 0 ? SerialPort.InfiniteTimeout : _FrameGap_ms;
                try
                {
                    received.Add((byte)port.ReadByte());
                }
                catch (TimeoutException)
                {
                    if (mInBootloader)
                        Log("bootloader dropped " + BitConverter.ToString(received.ToArray()));
                    else
                        AnswerFrame(received, Write);
                    received.Clear();
                    continue;
                }
                catch (Exception)
                {
                    return;
                }

                if (mInBootloader)
                {
                    lock (mWriteLock)
                    {
                        if (Bootloader.Answer(received, Write))
                            received.Clear();
                    }
                }
                else if (mSlave == null && received[received.Count - 1] == '\n')
                {
                    AnswerLine(Encoding.ASCII.GetString(received.ToArray()).Trim());
                    received.Clear();
                }
            }
        }

        /// <summary>
        /// A reset: the application starts again, the legacy menu with a new session, a Modbus kind
        /// with what was last written to flash; then the identify text is sent.
        /// </summary>
        public void Reset()
        {
            lock (mWriteLock)
            {
                mInBootloader = false;
                mEntry = null;
                mControlPage = false;
                mSessionOpen = true;
                if (mSlave != null)
                {
                    Array.Copy(mFlashCoils, mSlave.Coils, mFlashCoils.Length);
                    Array.Copy(mFlashHolding, mSlave.HoldingRegisters, mFlashHolding.Length);
                    mSlave.Address = (byte)Fetch(Setting.ModbusAddress);
                }
            }
            Log("reset, identify " + mIdentify);
            Write("\r\n" + mIdentify);
        }

        /// <summary>
        /// Starts the bootloader, which sends "@" on the endcap and the radio links and then
        /// answers the upload's frames on both.
        /// </summary>
        public void EnterBootloader()
        {
            lock (mWriteLock)
            {
                mInBootloader = true;
                Log("bootloader entered, @");
                Write("@");
                foreach (Action<byte[]> notify in mRadios)
                    notify(new[] { (byte)'@' });
            }
        }

        /// <summary>
        /// A radio link's way to send what the transmitter says unasked.
        /// </summary>
        public void AddRadio(Action<byte[]> notify)
        {
            lock (mWriteLock)
                mRadios.Add(notify);
        }

        /// <summary>
        /// Bytes written to the radio link, each write one frame. The bootloader answers its
        /// frames; a Modbus kind answers a "?" with its identify text and every other write as
        /// Modbus; a legacy kind has no Modbus on its radio and stays silent.
        /// </summary>
        public void Receive(byte[] data, Action<byte[]> send)
        {
            if (mInBootloader)
            {
                lock (mWriteLock)
                {
                    if (!Bootloader.Answer(data, send))
                        Log("bootloader dropped " + BitConverter.ToString(data));
                }
                return;
            }
            if (mSlave == null)
            {
                Log("radio " + BitConverter.ToString(data) + " -> no reply");
                return;
            }
            if (data.Length == 1 && data[0] == '?')
            {
                Log("radio ?, identify " + mIdentify);
                send(Encoding.ASCII.GetBytes("\r\n" + mIdentify));
                return;
            }
            AnswerFrame(new List<byte>(data), send);
        }

        private void Write(string text)
        {
            Write(Encoding.ASCII.GetBytes(text));
        }

        private void Write(byte[] data)
        {
            lock (mWriteLock)
            {
                if (mPort != null && mPort.IsOpen)
                    mPort.Write(data, 0, data.Length);
            }
        }
        #endregion

        #region Legacy Menu
        private void AnswerLine(string line)
        {
            if (!mSessionOpen)
                return;
            Log("menu " + line);

            string reply;
            if (mEntry != null)
            {
                mEntry.Add(line);
                reply = mEntry.Count == 2 ? "Enter new value" : SetMenuItem(mEntry[1], line);
                if (mEntry.Count == 3)
                    mEntry = null;
            }
            else
            {
                switch (line)
                {
                    case "ab24":
                        reply = "Variant: " + mValues[Setting.ModelNo] + "\r\n"
                              + (Has(Setting.OnCycles2) ? "Firmware Version: " : "Firmware version: ") + mValues[Setting.FirmwareVersion];
                        break;
                    case "1":
                        mEntry = new List<string> { line };
                        reply = mControlPage ? "Enter control bit" : "Enter item number";
                        break;
                    case "2":
                        reply = Page(mMenuItems);
                        break;
                    case "3":
                        reply = mControlPage ? Page(mControlBits) : "?";
                        break;
                    case "5":
                        mControlPage = true;
                        reply = "Control bits";
                        break;
                    case "4":
                        mControlPage = false;
                        reply = "Settings";
                        break;
                    case "10":
                        reply = (int.Parse(mValues[Setting.ReadVBat]) / 1000.0).ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case "0":
                        mSessionOpen = false;
                        Write(line + "\r\nSession ended\r\n");
                        return;
                    default:
                        reply = "?";
                        break;
                }
            }
            Write(line + "\r\n" + reply + _Prompt);
        }

        private string SetMenuItem(string item, string value)
        {
            var items = mControlPage ? mControlBits : mMenuItems;
            if (!items.TryGetValue(item, out Setting setting))
                return "No item " + item;

            TxSettingModel model = Model(setting);
            if (!int.TryParse(value, out int number) || number < model.IntMinValue || number > model.IntMaxValue)
                return "Out of range";
            mValues[setting] = number.ToString();
            return mMenuLabels[setting] + ": " + number;
        }

        /// <summary>
        /// Each item as "label: value", in number order.
        /// </summary>
        private string Page(SortedDictionary<string, Setting> items)
        {
            return string.Join("\r\n", items.Values.Select(setting => mMenuLabels[setting] + ": " + mValues[setting]));
        }

        private SortedDictionary<string, Setting> Commands(Func<string[], bool> match, int numberIndex)
        {
            var items = new SortedDictionary<string, Setting>(Comparer<string>.Create((a, b) => int.Parse(a).CompareTo(int.Parse(b))));
            foreach (KeyValuePair<string, TxSettingModel> pair in mMap.TxSettings)
            {
                if (pair.Value.LegacySerialCommands != null && match(pair.Value.LegacySerialCommands))
                    items.Add(pair.Value.LegacySerialCommands[numberIndex], (Setting)Enum.Parse(typeof(Setting), pair.Key));
            }
            return items;
        }
        #endregion

        #region Modbus
        private void AnswerFrame(List<byte> frame, Action<byte[]> send)
        {
            List<byte> reply;
            lock (mWriteLock)
            {
                reply = mSlave.Answer(frame);
                // A new ModbusAddress takes effect at once, as the program's next write expects.
                if (Fetch(Setting.ModbusAddress) != 0)
                    mSlave.Address = (byte)Fetch(Setting.ModbusAddress);
            }
            Log($"modbus {BitConverter.ToString(frame.ToArray())} -> {(reply == null ? "no reply" : BitConverter.ToString(reply.ToArray()))}");
            if (reply != null)
                send(reply.ToArray());
        }

        /// <summary>
        /// WriteToFlash keeps the coils and holding registers over a reset, EraseLog empties the
        /// log; both coils read 0 again once done.
        /// </summary>
        private void OnCoilWritten(int coil)
        {
            if (!mSlave.Coils[coil])
                return;
            if (coil == Model(Setting.WriteToFlash).RegisterAdd)
            {
                mSlave.Coils[coil] = false;
                Flash();
            }
            else if (coil == Model(Setting.EraseLog).RegisterAdd)
            {
                mSlave.Coils[coil] = false;
                int logSize = Model(Setting.LogSize).RegisterAdd;
                Array.Clear(mSlave.InputRegisters, logSize, mSlave.InputRegisters.Length - logSize);
            }
        }

        private void Flash()
        {
            mFlashCoils = (bool[])mSlave.Coils.Clone();
            mFlashCoils[Model(Setting.ConnectionStatus).RegisterAdd] = false;
            mFlashHolding = (ushort[])mSlave.HoldingRegisters.Clone();
        }

        /// <summary>
        /// Puts a data file value in its coil, register, register byte or string registers.
        /// </summary>
        private void Store(Setting setting, string value)
        {
            TxSettingModel model = Model(setting);
            if (model.RegisterType == RegisterType.Coil)
            {
                mSlave.Coils[model.RegisterAdd] = value == "1";
                return;
            }

            ushort[] table = model.RegisterType == RegisterType.InputRegister ? mSlave.InputRegisters : mSlave.HoldingRegisters;
            if (model.SettingType == SettingType.String)
            {
                string text = value.PadRight(model.MaxStringLength);
                for (int i = 0; i < model.MaxStringLength / 2; i++)
                    table[model.RegisterAdd + i] = (ushort)((text[2 * i] << 8) | text[2 * i + 1]);
            }
            else if (model.RegisterByte == RegisterByte.HighByte)
                table[model.RegisterAdd] = (ushort)((table[model.RegisterAdd] & 0x00FF) | (int.Parse(value) << 8));
            else if (model.RegisterByte == RegisterByte.LowByte)
                table[model.RegisterAdd] = (ushort)((table[model.RegisterAdd] & 0xFF00) | int.Parse(value));
            else
                table[model.RegisterAdd] = ushort.Parse(value);
        }

        private int Fetch(Setting setting)
        {
            TxSettingModel model = Model(setting);
            int register = mSlave.HoldingRegisters[model.RegisterAdd];
            return model.RegisterByte == RegisterByte.HighByte ? register >> 8 : model.RegisterByte == RegisterByte.LowByte ? register & 0xFF : register;
        }
        #endregion

        private bool Has(Setting setting)
        {
            return mMap.TxSettings.ContainsKey(setting.ToString());
        }

        private TxSettingModel Model(Setting setting)
        {
            return mMap.TxSettings[setting.ToString()];
        }
    }
}
