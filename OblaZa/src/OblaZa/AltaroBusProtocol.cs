using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace OblaZa
{
    /// <summary>
    /// This class define the methods needed to initialize and
    /// run the AltaroBus protocol.
    /// It must be used in order to use this library.
    /// </summary>
    public static class AltaroBusProtocol
    {
        /// <summary>
        /// These numeric values cross into the native driver as the blockingMode argument of every
        /// Send...Cmd call, so 1 and 2 must stay as they are.
        /// </summary>
        public enum LibraryBlockingMode { BLOCKING = 1, NON_BLOCKING = 2 };
        /// <summary>
        /// Read by the worker loop on every pass. In NON_BLOCKING mode the worker pumps the native
        /// protocol; in BLOCKING mode it does not. The serial Init sets it to the mode asked for;
        /// the TCP init sets it back to NON_BLOCKING.
        /// </summary>
        static LibraryBlockingMode libraryBlockingMode = LibraryBlockingMode.NON_BLOCKING;

        //Thread variables
        static Thread altaroBusProtocolThread;
        /// <summary>
        /// Created on each successful init and cleared by Stop, so a later init always gets a
        /// fresh, uncancelled source.
        /// </summary>
        static CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// The worker loop polls this copy of the token, not the source field, so it keeps working
        /// after Stop sets the source to null.
        /// </summary>
        static CancellationToken cancellationToken;
        /// <summary>
        /// Stop creates this before cancelling so that the worker's Set at loop exit signals the
        /// same event Stop waits on.
        /// </summary>
        static ManualResetEvent stopWait;
        /// <summary>
        /// Guards against a second init. While it is true, both init methods return -2 and leave
        /// the running worker untouched.
        /// </summary>
        static bool boProtocolIsInitialized = false;

        /// <summary>
        /// A native library built for x86. The host process must have the same bitness to load it.
        /// </summary>
        [DllImport("OblaZa-x86.dll")]
        static extern short s16AltaroBusInit();

        /// <summary>
        /// Each call advances the native protocol by one step. It is called from the worker loop,
        /// not by library users.
        /// </summary>
        [DllImport("OblaZa-x86.dll")]
        static extern short s16AltaroBusRun();

        /// <summary>
        /// Close communication and stop the protocol.    
        /// Both Init and Run funtions must be called before starting to manage nodes.
        /// </summary>
        /// <param name="strCOMport">Serial port used for communication.
        /// Example: "COM1", /tty/s/</param>
        /// <returns>0 in case of success, otherwise an error from <see cref="FunctionResult"/></returns>
        public static short AltaroBusProtocolStop(string strCOMport)
        {
            //stop thread
            stopWait = new ManualResetEvent(false);
            // The null-conditional calls let Stop run before any init, or twice, without throwing.
            cancellationTokenSource?.Cancel();
            //wait for the thread. It should automatically exit in case of cancellation
            stopWait.WaitOne(1000);
            //If the application did not exited properly, abort by force the thread
            altaroBusProtocolThread?.Abort();

            //Close serial port
            try
            {
                // Any exception from closing the port is swallowed, so Stop always goes on to
                // reset the state and return 0.
                AltaroBusUart.s16CloseComPort(strCOMport);
            }
            catch (Exception e)
            {
            }

            // Clearing the flag is what allows a later init to start a new worker.
            boProtocolIsInitialized = false;
            stopWait.Dispose();
            stopWait = null;
            cancellationTokenSource = null;

            // Stop reports success in every case, including when the port close failed.
            return 0;
        }

        /// <summary>
        /// Initialize the AltaroBus Protocol and open the serial port.
        /// Both Init and Run funtions must be called before starting to manage nodes.
        /// </summary>
        /// <param name="strCOMport">Serial port used for communication.Example: "COM1".</param>
        /// <param name="blockingMode"><see cref="FunctionResult"/></param>
        /// <returns>0 in case of success, otherwise an error from <see cref="FunctionResult"/></returns>
        public static short AltaroBusProtocolInit(string strCOMport, LibraryBlockingMode blockingMode)
        {
            // Stays 0 unless the port open fails. The -2 result is set only when the library is
            // already initialized.
            short result = 0;

            // Check if protocol is not already initialized
            if (boProtocolIsInitialized == false)
            {
                // Initialize the AltaroBusApi Library
                s16AltaroBusInit();

                //Initialize serial driver
                AltaroBusUart.SerialDriverInit();

                //Open the serial port
                result = AltaroBusUart.s16OpenComPort(strCOMport);
                // The worker starts and the flag is set only after the port opens. On failure the
                // flag stays false, so init can be retried, and each retry calls both native init
                // routines again.
                if (result == 0)
                {
                    //Communication to serial port started
                    AltaroBusProtocol.libraryBlockingMode = blockingMode;

                    // start thread
                    cancellationTokenSource = new CancellationTokenSource();
                    // Capture the token before the thread starts, because the loop reads this
                    // field from its first pass.
                    cancellationToken = cancellationTokenSource.Token;
                    altaroBusProtocolThread = new Thread(AltaroBusProtocolRun);
                    // A background thread does not keep the process alive if the caller exits
                    // without calling Stop.
                    altaroBusProtocolThread.IsBackground = true;
                    altaroBusProtocolThread.Start();

                    boProtocolIsInitialized = true;
                }
            }
            else
            {
                // -2 means init was called again while the protocol is running. Nothing is
                // reinitialized.
                result = -2;
            }

            return result;
        }

        /// <summary>
        /// Initialize the AltaroBus Protocol without opening the serial port.
        /// Both Init and Run functions must be called before starting to manage nodes.
        /// </summary>
        /// <returns>0 in case of success, otherwise an error from <see cref="FunctionResult"/></returns>
        public static short AltaroBusProtocolInitTCP()
        {
            short result = 0;

            // Check if protocol is not already initialized
            if (boProtocolIsInitialized == false)
            {
                // Initialize the AltaroBusApi Library
                s16AltaroBusInit();
                //Initialize serial driver
                AltaroBusUart.SerialDriverInit();

                // Nothing assigns result before this check, so with no port to open the worker
                // always starts.
                if (result == 0)
                {
                    // A mode left from an earlier serial session does not carry over.
                    AltaroBusProtocol.libraryBlockingMode = LibraryBlockingMode.NON_BLOCKING;

                    // start thread
                    cancellationTokenSource = new CancellationTokenSource();
                    cancellationToken = cancellationTokenSource.Token;
                    altaroBusProtocolThread = new Thread(AltaroBusProtocolRun);
                    altaroBusProtocolThread.IsBackground = true;
                    altaroBusProtocolThread.Start();

                    // From here on, both init paths share the same Stop and the same
                    // already-initialized guard.
                    boProtocolIsInitialized = true;
                }
            }
            else
            {
                result = -2;
            }

            return result;
        }

        public static bool AltaroBusProtocolIsInitialized()
        {
            return boProtocolIsInitialized;
        }

        /// <summary>
        /// This is the worker body. It loops roughly once per millisecond until the token is
        /// cancelled, then signals Stop.
        /// </summary>
        public static void AltaroBusProtocolRun()
        {
            //Run thread until cancellation request is activated
            while (cancellationToken.IsCancellationRequested == false)
            {
                if (libraryBlockingMode == LibraryBlockingMode.NON_BLOCKING)
                {
                    // In BLOCKING mode the native protocol is not pumped here.
                    s16AltaroBusRun();
                }
                // The serial driver is pumped in both modes, whichever init started the worker.
                AltaroBusUart.SerialDriverRun(ref AltaroBusUart.uart);
                // Sleep(1) yields the CPU. On Windows the real delay depends on the system timer
                // resolution and can be much longer than 1 ms.
                Thread.Sleep(1);

            }
            // stopWait can already be null if Stop's 1000 ms wait ran out and Stop then cleared
            // the field, hence the null check.
            stopWait?.Set();
        }

    }
}
