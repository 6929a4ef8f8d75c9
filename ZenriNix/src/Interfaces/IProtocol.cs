/*
 * Defines what a transmitter link must offer: raw legacy and Modbus sends, plus async handshake,
 * settings read, save, disconnect and battery-voltage read. The async operations report success as
 * a bool, except the voltage read, which returns a string.
 */
using System.Threading.Tasks;

namespace ZenriNix.Interfaces
{
    public interface IProtocol
    {
        string SendLegacySerialData(string data, int delayCapture = 0);
        void SendModbusSerialData(byte[] data);

        Task<bool> HandshakeWithTxAsync();
        Task<bool> GetTxSettingsAsync();
        Task<bool> SaveTxSettingsAsync();
        Task<bool> DisconnectTxAsync();
        Task<string> ReadVBatAsync();
    }
}
