using ObmeZo.TCP;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace OblaZa
{
    /// <summary>
    /// Serial port listener class.
    /// </summary>
    public static class AltaroBusUart
    {
        [DllImport("OblaZa-x86.dll")]
        public static extern short SerialDriverInit();

        [DllImport("OblaZa-x86.dll")]
        public static extern short SerialDriverRun(ref Uart uart);

        [DllImport("OblaZa-x86.dll")]
        public static extern short SerialDriverSetTCPmode(ref TCP_interface cTCP_interface_new);


        private static SerialPort serialPort;
        public static Uart uart;

        public static short s16OpenComPort(string strCOMport)
        {
            const int BAUDRATE = 256000;

            serialPort = new SerialPort(strCOMport, BAUDRATE, Parity.None, 8, StopBits.One);
            // The delegates live in the static uart field, which keeps them reachable while the
            // native driver holds them as callbacks.
            uart.InitUart = SerialPortInit;
            uart.UartGetByte = SerialPortGetByte;
            uart.UartGetBuffer = SerialPortGetBuffer;
            uart.UARTSendData = SerialPortSendData;

            short result = 0;

            try
            {
                // Reopening a port that is already open would throw, so an open port is closed
                // first.
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                serialPort.Open();
            }
            catch (System.Exception)
            {
                result = -1;
            }

            return result;
        }

        public static short s16CloseComPort(string strCOMport)
        {
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();
            serialPort.Dispose();
            serialPort.Close();

            return 0;
        }

        private static byte SerialPortGetByte(ref byte data)
        {
            byte u8_return_val = 0;

            data = 0;

            try
            {
                // Checking first means the call returns 0 at once when nothing is waiting, instead
                // of blocking in ReadByte.
                if (serialPort.BytesToRead != 0)
                {
                    data = (byte)serialPort.ReadByte();
                    u8_return_val = 1;
                }
            }
            catch (System.Exception)
            {
                //do nothing
            }

            return u8_return_val;
        }

        private static byte SerialPortGetBuffer(System.IntPtr bufferPtr, ref byte length)
        {
            var u8_return_val = (byte)0;

            var u8_read_buffer = new byte[255];

            try
            {
                if (serialPort.BytesToRead != 0)
                {
                    byte num;
                    // The count must fit the byte-sized length out-parameter, so at most 255 bytes
                    // are taken per call and the rest stay queued for the next call.
                    if (serialPort.BytesToRead > 255)
                    {
                        num = 255;
                    }
                    else
                    {
                        num = (byte)serialPort.BytesToRead;
                    }
                    // Read may return fewer bytes than were counted, so only what it read is handed on.
                    num = (byte)serialPort.Read(u8_read_buffer, 0, num);

                    // Always copies the full 255-byte array to the native buffer, whatever count
                    // was read, so the buffer behind bufferPtr must hold at least 255 bytes; only
                    // the first length bytes hold fresh data.
                    Marshal.Copy(u8_read_buffer, 0, bufferPtr, 255);

                    length = num;
                    u8_return_val = 1;
                }
            }
            catch (System.Exception)
            {
                //do nothing
            }

            return u8_return_val;
        }

        private static void SerialPortInit()
        {
        }

        private static void SerialPortSendData(System.IntPtr bufferPtr, uint length)
        {
            var u8_data = new byte[256];

            // Always reads 256 bytes from bufferPtr, whatever length is, so the native side must
            // pass a buffer of at least 256 bytes. A length above 256 makes Write throw, and the
            // send is dropped.
            Marshal.Copy(bufferPtr, u8_data, 0, 256);

            try
            {
                serialPort.Write(u8_data, 0, (int)length);
            }
            catch (System.Exception)
            {
                //do nothing
            }
        }
    }
}
