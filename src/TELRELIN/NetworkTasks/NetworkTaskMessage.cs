namespace TELRELIN.NetworkTasks
{
    /// <summary>
    /// Names of the NetworkTask message ids that screens post.
    /// </summary>
    public static class NetworkTaskMessage
    {
        /// <summary>Param: MessageObject_ConnectServer.</summary>
        public const int ConnectServer = NetworkTask.MessageHandle_Reconnect;

        /// <summary>Param: the ProtocolBase to send on the current connection.</summary>
        public const int SendMessage = NetworkTask.MessageHandle_SendPacketAccount;
    }
}
