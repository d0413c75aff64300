/*
 * Lists the states of a network connection. IDLE is 0, so it is the default value.
 */
using System.Net.Sockets;

using TELRELIN.Tasks.Base;
using Oblefen.Tasks;

namespace TELRELIN.NetworkTasks
{
    public enum ConnectStatus
    {
		IDLE,
        Connecting,
        Connected,
        FailedConnect,
        DisConnected,
    }
 
}
