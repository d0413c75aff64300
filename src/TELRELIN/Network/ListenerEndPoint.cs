using System.Net.Sockets;

namespace TELRELIN.Network
{
    public partial class Listener
    {
        /// <summary>Wraps an accepted client; the endpoint starts receiving at once.</summary>
        private TcpEndPoint CreateTcpEndPoint(TcpClient tcpClient, ulong id)
        {
            return new TcpEndPoint(tcpClient, id);
        }
    }
}
