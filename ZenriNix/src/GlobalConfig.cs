/*
 * Holds process-wide state for a transmitter link: which transmitter and serial protocol objects
 * are in use, whether the link is up, the app mode and the connection interface. ConnectedTx and
 * SerialProtocol start as legacy EMTx20 and legacy protocol objects, and they go back to those
 * whenever TxIsConnected is set false. ConnectedTxProtocol and ConnectedTxType derive enum values
 * from the runtime types of those two objects. The setters raise static events with a null sender,
 * and the call moves onto a Control's thread when the handler's target is a Control.
 */
using System;
using System.Windows.Forms;
using HelperLibrary;
using HelperLibrary.EventArg;
using ZenriNix.Transmitters;
using ZenriNix.Interfaces;
using ZenriNix.Protocols;

namespace ZenriNix
{
    public static class GlobalConfig
    {
        #region Fields
        private static bool _txIsConnected = false;
        private static AppMode mAppMode = AppMode.None;
        private static ConnectionType mConnectionInterface = ConnectionType.None;

        #endregion
        #region Propertyes

        public static ITransmitter ConnectedTx { get; set; } = new LegacyEMTx20();
        public static IProtocol SerialProtocol { get; set; } = new LegacyProtocol();
        public static bool Connecting { get; set; } = false;
        public static bool TxIsConnected
        {
            get { return _txIsConnected; }
            // There is no equality check here, so every assignment raises TxConnected, even
            // setting false twice.
            set
            {
                _txIsConnected = value;
                // Disconnecting restores the default legacy transmitter and protocol, so
                // ConnectedTxProtocol then reports Legacy and ConnectedTxType reports EMTx20
                // rather than None.
                if (!_txIsConnected)
                {
                    ConnectedTx = new LegacyEMTx20();
                    SerialProtocol = new LegacyProtocol();
                }
                // The event is raised after the reset, so handlers already see the defaults in
                // place.
                OnTxConnected(new BoolEventArgs(_txIsConnected)); 
            }
        }
        public static AppMode AppMode
        {
            get { return mAppMode; }
            set
            {
                // Assigning the current value is ignored and raises no AppModeChanged.
                if(value != mAppMode)
                {
                    mAppMode = value;
                    OnAppModeChanged(new EventArgs()); 
                }
            }
        }
        public static ConnectionType ConnectionInterface
        {
            get { return mConnectionInterface; }
            set
            {
                // The same rule as AppMode applies: only a real change raises
                // ConnectionInterfaceChanged.
                if(value != mConnectionInterface)
                {
                    mConnectionInterface = value; 
                    OnConnectionInterfaceChanged(new EventArgs()); 
                }
            }
        }

        public static ProtocolType ConnectedTxProtocol
        {
            get
            {
                // Matches on runtime type; a null protocol or any other implementation falls to
                // default and yields None.
                switch (SerialProtocol)
                {
                    case LegacyProtocol _:
                        return ProtocolType.Legacy;
                    case Legacy2Protocol _:
                        return ProtocolType.Legacy2;
                    case ModbusProtocol _:
                        return ProtocolType.Modbus;
                    default:
                        return ProtocolType.None;
                }
            }
        }
        public static EMTxType ConnectedTxType 
        {
            get
            {
                // Several transmitter classes share one model value, e.g. LegacyEMTx20,
                // Legacy2EMTx20, MB_EMTx20 and MB2_EMTx20 all give EMTx20; null or any unlisted
                // type gives None.
                switch (ConnectedTx)
                {
                    case LegacyEMTx20 _:
                        return EMTxType.EMTx20;
                    case Legacy2EMTx20 _:
                        return EMTxType.EMTx20;
                    case MB_EMTx20 _:
                        return EMTxType.EMTx20;
                    case MB2_EMTx20 _:
                        return EMTxType.EMTx20;
                    case MB_EMTx30 _:
                        return EMTxType.EMTx30;
                    case MB2_EMTx30 _:
                        return EMTxType.EMTx30;
                    case MB2_EMTx40 _:
                        return EMTxType.EMTx40;
                    case MB_EMTx50 _:
                        return EMTxType.EMTx50;
                    case MB2_EMTx50 _:
                        return EMTxType.EMTx50;
                    default:
                        return EMTxType.None;
                }
            }
        }
        /// <summary>
        /// Nothing else in this class reads or writes it, so it keeps its value across connect and
        /// disconnect.
        /// </summary>
        public static EMTxType NewBleTxType { get; set; } = EMTxType.None;

        #endregion
        #region Events
        /// <summary>
        /// Va si entro alteração no app mode
        /// </summary>
        public static event EventHandler<EventArgs> AppModeChanged;
        private static void OnAppModeChanged(EventArgs e)
        {
            var handle = AppModeChanged;
            if (handle != null)
            {
                // For a multicast delegate, Target is the target of the last subscribed method.
                // When that is a Control, the whole invocation list runs synchronously on that
                // control's UI thread through Invoke; otherwise handlers run on the caller's
                // thread.
                if (AppModeChanged.Target is Control)
                {
                    var target = AppModeChanged.Target as Control;
                    // The sender is passed as null because the class is static, so handlers can
                    // rely only on the event args.
                    target.Invoke(AppModeChanged, new object[] { null, e });
                }
                else
                    handle(null, e);
            }
        }

        /// <summary>
        /// Va si entro alteração no Connection Interface
        /// </summary>
        public static event EventHandler<EventArgs> ConnectionInterfaceChanged;
        private static void OnConnectionInterfaceChanged(EventArgs e)
        {
            var handle = ConnectionInterfaceChanged;
            if (handle != null)
            {
                // Uses the same marshalling rule as OnAppModeChanged.
                if (ConnectionInterfaceChanged.Target is Control)
                {
                    var target = ConnectionInterfaceChanged.Target as Control;
                    target.Invoke(ConnectionInterfaceChanged, new object[] { null, e });
                }
                else
                    handle(null, e);
            }
        }

        /// <summary>
        /// Informa o sistema que esta comunicado com o Transmitter
        /// </summary>
        public static event EventHandler<BoolEventArgs> TxConnected;

        private static void OnTxConnected(BoolEventArgs e)
        {
            var handle = TxConnected;
            if (handle != null)
            {
                // Uses the same marshalling rule; the BoolEventArgs carries the value just stored
                // in _txIsConnected.
                if (TxConnected.Target is Control)
                {
                    var target = TxConnected.Target as Control;
                    target.Invoke(TxConnected, new object[] { null, e });
                }
                else
                    handle(null, e);
            }
        }
        #endregion
    }
}
