/*
 * Transport that ModbusApi sends framed requests through and reads replies from; a null reply
 * counts as a timeout.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HelperLibrary
{
    public interface IModbusHardwareIO
    {
        Task<bool> SendMessageAsync(List<byte> message);
        Task<List<byte>> GetResponseAsync(int length, int timeout_ms);
    }
}
