using OblaZa;
using ObmeZo;
using MimeNix.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MimeNix.Model
{
    /// <summary>
    /// Higher-level file operations built on the communicator. The bus calls rely on the
    /// communicator's own locking, except for the export, which locks Sync directly.
    /// </summary>
    public class NewDeviceCommandsModel
    {
        private readonly ICommunicatorModel communicatorModel;
        public NewDeviceCommandsModel(ICommunicatorModel communicatorModel)
        {
            this.communicatorModel = communicatorModel;
        }

        /// <summary>
        /// Retrieves from the node the count of the files stored onboard.
        /// </summary>
        /// <param name="node">The selected node.</param>
        public void GetFilesCount(NodeDataBase node)
        {
            uint filesCount = 0;
            var result = communicatorModel.SendGetFileRecordCountCmd(node.NodeId, OblaZa.AltaroBusProtocol.LibraryBlockingMode.BLOCKING, ref filesCount);
            // On failure the node keeps its previous FilesCount.
            if (result.eComunicationOpReturnCode == OblaZa.AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
            {
                node.FilesCount = filesCount;
            }
        }

        /// <summary>
        /// Retrieves from the node the information about the files stored onboard.
        /// </summary>
        /// <param name="nodeId">The selected node id.</param>
        /// <param name="filesCount">The count of the files stored onboard.</param>
        public IList<NewFileData> GetFilesInfo(uint nodeId, uint filesCount)
        {
            IList<NewFileData> result = new List<NewFileData>();
            // One struct is reused for every file, so each field is reset on each loop below,
            // which stops one file's values from carrying over to the next.
            var fileInfo = new AltaroBusAPI.CompactFileInfo { cStartTimeStamp = new AltaroBusAPI.SystemCalendar(), cStopTimeStamp = new AltaroBusAPI.SystemCalendar(), u64SampleCount = 0, cFileMarker = new AltaroBusAPI.FileMarkerInfo_t() };
            NewFileData aux;
            uint index = 0;
            try
            {
                for (index = 0; index < filesCount; index++)
                {
                    fileInfo.cStartTimeStamp.u16Milliseconds = 0;
                    fileInfo.cStartTimeStamp.u8Seconds = 0;
                    fileInfo.cStartTimeStamp.u8Minutes = 0;
                    fileInfo.cStartTimeStamp.u8Hours = 0;
                    fileInfo.cStartTimeStamp.u8Days = 0;
                    fileInfo.cStartTimeStamp.u8Weekday = 0;
                    fileInfo.cStartTimeStamp.u8Months = 0;
                    fileInfo.cStartTimeStamp.u8Years = 0;
                    fileInfo.cStopTimeStamp.u16Milliseconds = 0;
                    fileInfo.cStopTimeStamp.u8Seconds = 0;
                    fileInfo.cStopTimeStamp.u8Minutes = 0;
                    fileInfo.cStopTimeStamp.u8Hours = 0;
                    fileInfo.cStopTimeStamp.u8Days = 0;
                    fileInfo.cStopTimeStamp.u8Weekday = 0;
                    fileInfo.cStopTimeStamp.u8Months = 0;
                    fileInfo.cStopTimeStamp.u8Years = 0;
                    fileInfo.u64SampleCount = 0;
                    // The marker's multifile counter is not reset here, so it can keep a value
                    // from an earlier file.
                    fileInfo.cFileMarker.u32rawTimeStamp = 0;
                    fileInfo.cFileMarker.u32startNodeID = 0;
                    fileInfo.cFileMarker.u8Spare0 = 0;
                    fileInfo.cFileMarker.u8Spare1 = 0;
                    fileInfo.cFileMarker.u8Spare2 = 0;

                    var response = communicatorModel.SendGetFileRecordInfoCompactCmd(nodeId, index, OblaZa.AltaroBusProtocol.LibraryBlockingMode.BLOCKING, ref fileInfo);
                    // A new entry is made for each index. If the request fails with an error other
                    // than no file found, the entry is still added, with its index, default dates
                    // and counts, and thresholds.
                    aux = new NewFileData();
                    aux.FileIndex = index;
                    if (response.eComunicationOpReturnCode == OblaZa.AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
                    {
                        // The year is stored as an offset from 1900. Zero months or days from the
                        // node make the DateTime constructor throw, and that exception leaves the
                        // method.
                        aux.StartTimeStamp = new DateTime(
                            fileInfo.cStartTimeStamp.u8Years + 1900,
                            fileInfo.cStartTimeStamp.u8Months,
                            fileInfo.cStartTimeStamp.u8Days,
                            fileInfo.cStartTimeStamp.u8Hours,
                            fileInfo.cStartTimeStamp.u8Minutes,
                            fileInfo.cStartTimeStamp.u8Seconds);
                        aux.StopTimeStamp = new DateTime(
                            fileInfo.cStopTimeStamp.u8Years + 1900,
                            fileInfo.cStopTimeStamp.u8Months,
                            fileInfo.cStopTimeStamp.u8Days,
                            fileInfo.cStopTimeStamp.u8Hours,
                            fileInfo.cStopTimeStamp.u8Minutes,
                            fileInfo.cStopTimeStamp.u8Seconds);
                        aux.U64MarkerCount = 0;
                        aux.U64SampleCount = fileInfo.u64SampleCount;
                        // A start node id of uint.MaxValue marks a file that is not distributed.
                        // Any other value marks it as distributed.
                        aux.DistribuitedFile = fileInfo.cFileMarker.u32startNodeID == uint.MaxValue ? false : true;
                    }
                    else
                    {
                        // No file found ends the listing early and returns the entries gathered so
                        // far, without an entry for this index.
                        if (response.eGenericMsgResponseCode == OblaZa.AltaroBusAPI.GenericMsgResponseCode.RESP_FILE_NOT_FOUND)
                        {
                            Console.WriteLine("SendGetFileRecordInfoCmd -> ReturnCode:" + response.eGenericMsgResponseCode.ToString() + " ResponseCode:" + response.eComunicationOpReturnCode.ToString());
                            return result;
                        }
                        Console.WriteLine("SendGetFileRecordInfoCmd -> ReturnCode:" + response.eGenericMsgResponseCode.ToString() + " ResponseCode:" + response.eComunicationOpReturnCode.ToString());
                    }
                    IList<NewChannelThreshold> thresholds = new List<NewChannelThreshold>();
                    communicatorModel.GetChannelThresholdFromFile(nodeId, index, ref thresholds);
                    aux.Threshold = thresholds;

                    result.Add(aux);
                }
                return result;
            }
            catch (Exception exp)
            {
                // Rethrowing with "throw exp" resets the stack trace of the original exception.
                throw exp;
            }
        }

        /// <summary>
        /// Downloads the content of a file from the current node.
        /// </summary>
        /// <param name="node">The selected node.</param>
        /// <param name="fileIndex">The selected file index.</param>
        /// <param name="filePath">The path to save the file to.</param>
        /// <param name="distribuitedFile">Whether the file is a distributed file.</param>
        public void DownloadFile(NodeDataBase node, uint fileIndex, string filePath, bool distribuitedFile)
        {
            // Only files already listed in node.FilesInfo can be downloaded. For an unknown index
            // the method returns with nothing exported or loaded.
            NewFileData file = node.FilesInfo.FirstOrDefault(x => x.FileIndex == fileIndex);
            if (file == null)
            {
                return;
            }

            // The export makes direct library calls, so it takes the communicator's mutex to keep
            // other bus calls out while it runs.
            lock (communicatorModel.Sync)
            {
                // The path is passed as ASCII bytes, so non-ASCII characters in the path become
                // '?'. The native side reads a C string, so a terminating zero follows. The last
                // argument is 1 for a distributed file and 0 otherwise.
                FileUtility.ExportFileContentToFile_C(node.NodeId, fileIndex, Encoding.ASCII.GetBytes(filePath + "\0"), distribuitedFile ? (byte)1 : (byte)0);
            }
            // The file read back is the one the export has just written, so reading must come
            // after the export returns.
            using (var reader = new System.IO.StreamReader(filePath))
            {
                using (var csv = new CsvHelper.CsvReader(reader))
                {
                    csv.Configuration.RegisterClassMap<NewGraphChannelMap>();
                    // Rows with fewer fields than the map expects are accepted instead of
                    // throwing.
                    csv.Configuration.MissingFieldFound = null;
                    // The exported CSV uses semicolons as separators.
                    csv.Configuration.Delimiter = ";";
                    // The records are materialised before the header is read, because HeaderRecord
                    // is filled only once reading has begun.
                    IEnumerable<NewGraphChannelData> records = csv.GetRecords<NewGraphChannelData>().ToList();

                    file.CsvHeader = csv.Context.HeaderRecord.ToList();
                    file.Csv = records.ToList();
                }
            }
        }
    }
}
