using System.Runtime.InteropServices;
using OblaZa;

namespace ObmeZo.TCP
{
    /// <summary>
    /// The TCP counterpart of <see cref="Uart"/>: the same four callbacks, handed to the native
    /// driver by SerialDriverSetTCPmode so that it reads and writes through a TCP link instead.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TCP_interface
    {
        public InitUartDelegate InitTCP;
        public UartGetByteDelegate TCPGetByte;
        public UartGetBufferDelegate TCPGetBuffer;
        public UartSendDataDelegate TCPSendData;
    }
}
