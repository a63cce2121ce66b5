using System;
using System.Runtime.InteropServices;

namespace OblaZa
{
    /// <summary>
    /// Called once when the native serial driver starts.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void InitUartDelegate();

    /// <summary>
    /// Reads one waiting byte into data; returns 1 when a byte was read, 0 when none waits.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate byte UartGetByteDelegate(ref byte data);

    /// <summary>
    /// Copies the waiting bytes to bufferPtr (at least 255 bytes) and their count to length;
    /// returns 1 when bytes were read.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate byte UartGetBufferDelegate(IntPtr bufferPtr, ref byte length);

    /// <summary>
    /// Sends length bytes from bufferPtr (a buffer of at least 256 bytes).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UartSendDataDelegate(IntPtr bufferPtr, uint length);

    /// <summary>
    /// The callbacks through which the native serial driver reaches the serial port; passed by ref
    /// to SerialDriverRun, so the field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Uart
    {
        public InitUartDelegate InitUart;
        public UartGetByteDelegate UartGetByte;
        public UartGetBufferDelegate UartGetBuffer;
        public UartSendDataDelegate UARTSendData;
    }
}
