/*
 * Polls node status in the background about once a second and copies each reply into the shared
 * node list. Start launches Run as a task with a fresh cancellation source, and Stop cancels it
 * and waits up to 2000 ms for Run's exit signal. Run loops until cancelled, sleeping 1 ms a turn,
 * and whenever the stopwatch passes the timeout it queries each INodeState node through the
 * communicator, choosing the AS4 or TM1 command by the node's data type. A failed query sets the
 * node's status to undefined instead of keeping the last reading.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static OblaZa.AltaroBusAPI;
using MimeNix.Data;
using MimeNix.Interfaces.Node;
using MimeNix.Model.DataSource;
using NLog;
using static OblaZa.AltaroBusProtocol;

namespace MimeNix.Model
{
    public class BackgroudCommunicatorModel : IBackgroudCommunicatorModel
    {
        private readonly ICommunicatorModel communicatorModel;
        private readonly ILogger logger;
        private readonly IDeviceDataSource deviceDataSource;
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Milliseconds, compared with Stopwatch.ElapsedMilliseconds using a strict greater-than,
        /// so a pass begins once more than 1000 ms have passed since the last restart.
        /// </summary>
        private long timeout = 1000;
        /// <summary>
        /// Created inside Run and set in its finally block, so it stays null until the task first
        /// runs, and Stop can wait on it for the loop to finish.
        /// </summary>
        private ManualResetEventSlim exited;



        public BackgroudCommunicatorModel(ICommunicatorModel communicatorModel, IDeviceDataSource deviceDataSource, ILogger logger)
        {
            this.communicatorModel = communicatorModel;
            this.logger = logger;
            this.deviceDataSource = deviceDataSource;
        }



        public void Start()
        {
            // A new source on each Start; the token given to StartNew keeps the task from starting
            // if it is cancelled first, and Run reads this same field to leave its loop.
            cancellationTokenSource = new CancellationTokenSource();
            Task.Factory.StartNew(Run, cancellationTokenSource.Token);
        }



        public void Stop()
        {
            cancellationTokenSource?.Cancel();
            // Returns after at most 2000 ms even if a pass is still running; when Start was never
            // called, both null-conditionals make this do nothing.
            exited?.Wait(2000);
        }



        private void Run()
        {
            // Measures the time since the last pass; because it is restarted only after a pass
            // ends, a 300 ms pass puts the next one about 1300 ms after this one began.
            var timer = new System.Diagnostics.Stopwatch();


            try
            {
                exited = new ManualResetEventSlim(false);
                timer.Start();

                // Checked once per turn and not inside the node loop, so a cancel takes effect
                // only after the current pass over the nodes completes.
                while(!cancellationTokenSource.IsCancellationRequested == true)
                {
                    if(timer.ElapsedMilliseconds > timeout)
                    {
                        timer.Stop();


                        // Nodes that are neither As4NodeData nor Tm1NodeData pass through this
                        // loop unchanged.
                        foreach(var node in deviceDataSource.NodeList.Where(x => x is INodeState))
                        {
                            if(node is As4NodeData)
                            {
                                // Pre-filled with zeros and the undefined state so the struct
                                // holds known values before the call fills it by reference.
                                var status = new NodeStatus_AS4_t();
                                status.eNodeStatus = NodeStatus_t.NODE_STATUS_UNDEFINED;
                                status.u8InternalBatteryPercentage = 0;
                                status.cMemoryInfo.u32FreeMemory = 0;
                                status.cMemoryInfo.u32TotalMemorySize = 0;
                                status.cMemoryInfo.u32UsedMemory = 0;
                                status.cMemoryInfo.u8ErasingPercentage = 0;
                                status.cMemoryInfo.u32UsedFileRecordCount = 0;
                                status.cMemoryInfo.u32MaxFileRecordCount = 0;



                                // Only the generic response code is checked here; on RESP_OK the
                                // battery and memory fields are copied first and the node status
                                // last.
                                if(communicatorModel.SendGetNodeStatusAS4Cmd(node.NodeId, LibraryBlockingMode.NON_BLOCKING, ref status).eGenericMsgResponseCode == GenericMsgResponseCode.RESP_OK)
                                {
                                    node.StatusInfo.U8InternalBatteryPercentage = status.u8InternalBatteryPercentage;
                                    node.StatusInfo.CMemoryInfo.U32FreeMemory = status.cMemoryInfo.u32FreeMemory;
                                    node.StatusInfo.CMemoryInfo.U32TotalMemorySize = status.cMemoryInfo.u32TotalMemorySize;
                                    node.StatusInfo.CMemoryInfo.U32UsedMemory = status.cMemoryInfo.u32UsedMemory;
                                    node.StatusInfo.CMemoryInfo.U8ErasingPercentage = status.cMemoryInfo.u8ErasingPercentage;
                                    node.StatusInfo.CMemoryInfo.U32UsedFileRecordCount = status.cMemoryInfo.u32UsedFileRecordCount;
                                    node.StatusInfo.CMemoryInfo.U32MaxFileRecordCount = status.cMemoryInfo.u32MaxFileRecordCount;

                                    node.StatusInfo.ENodeStatus = status.eNodeStatus;
                                }
                                else
                                {
                                    // The battery and memory fields keep their previous values;
                                    // only the status becomes undefined.
                                    node.StatusInfo.eNodeStatus = NodeStatus_t.NODE_STATUS_UNDEFINED;
                                }
                            }
                            else if(node is Tm1NodeData)
                            {
                                var status = new NodeStatus_TM1_t();
                                status.eNodeStatus = NodeStatus_t.NODE_STATUS_UNDEFINED;
                                status.u8InternalBatteryPercentage = 0;


                                // Success needs both the communication return code and, as in the
                                // AS4 branch, the generic message response code.
                                var response = communicatorModel.SendGetNodeStatusTM1Cmd(node.NodeId, LibraryBlockingMode.NON_BLOCKING, ref status);
                                if(response.eComunicationOpReturnCode == OpComunicationReturnCode.OP_EXE_OK && response.eGenericMsgResponseCode == GenericMsgResponseCode.RESP_OK)
                                {
                                    node.StatusInfo.U8InternalBatteryPercentage = status.u8InternalBatteryPercentage;

                                    node.StatusInfo.ENodeStatus = status.eNodeStatus;
                                }
                                else
                                {
                                    node.StatusInfo.eNodeStatus = NodeStatus_t.NODE_STATUS_UNDEFINED;
                                }
                            }
                        }

                        // Resets the count to zero and starts timing again, so the interval is
                        // measured from the end of this pass.
                        timer.Restart();
                    }

                    // The 1 ms sleep keeps the loop from spinning a core while it waits for the
                    // next pass.
                    Thread.Sleep(1);


                }
            }
            catch(Exception ex)
            {
                // Any exception ends the loop for good; polling stays stopped until Start is
                // called again.
                logger.Error(ex);
            }
            finally
            {
                // Runs whether the loop ended through cancellation or an exception, so Stop's wait
                // is released in both cases.
                exited.Set();
                timer.Stop();
            }
        }

    }
}
