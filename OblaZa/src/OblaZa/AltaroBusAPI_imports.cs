using System.Runtime.InteropServices;

namespace OblaZa
{
    public static partial class AltaroBusAPI
    {
        #region AltaroBus communication protocol imports
        /// <summary>
        /// Get the user configuration of the selected AS4 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcNodeCfg"><see cref="NodeUserConfigurationParameters_AS4_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeConfigurationAS4Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref NodeUserConfigurationParameters_AS4_t pcNodeCfg);

        /// <summary>
        /// Set the user configuration of the selected AS4 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="cNodeCfg"><see cref="NodeUserConfigurationParameters_AS4_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetNodeConfigurationAS4Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            NodeUserConfigurationParameters_AS4_t cNodeCfg);

        /// <summary>
        /// Get the status of the selected AS4 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcNodeStatusInfo"><see cref="NodeStatus_AS4_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeStatusAS4Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref NodeStatus_AS4_t pcNodeStatusInfo);

        /// <summary>
        /// Start the upload of the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendStartUploadCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Stop the upload of the selected node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="blokingMode"><see cref="FunctionResult"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendStopUploadCmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode blokingMode);

        /// <summary>
        /// Get the user configuration of the selected TM1 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcNodeCfg"><see cref="NodeUserConfigurationParameters_TM1_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeConfigurationTM1Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref NodeUserConfigurationParameters_TM1_t pcNodeCfg);

        /// <summary>
        /// Set the user configuration of the selected TM1 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="cNodeCfg"><see cref="NodeUserConfigurationParameters_TM1_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendSetNodeConfigurationTM1Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            NodeUserConfigurationParameters_TM1_t cNodeCfg);

        /// <summary>
        /// Get the status of the selected TM1 node.
        /// </summary>
        /// <param name="u32NodeIndex"><see cref="NodeStatus_t"/></param>
        /// <param name="eBlockingMode"><see cref="FunctionResult"/></param>
        /// <param name="pcNodeStatusInfo"><see cref="NodeStatus_TM1_t"/></param>
        /// <returns><see cref="FunctionResult"/></returns>
        [DllImport("OblaZa-x86.dll")]
        public static extern OperationResult_t SendGetNodeStatusTM1Cmd(uint u32NodeIndex,
            AltaroBusProtocol.LibraryBlockingMode eBlockingMode,
            ref NodeStatus_TM1_t pcNodeStatusInfo);
        #endregion
    }
}
