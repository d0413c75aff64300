/*
 * Passes the TcpEndPoint of an accepted connection to event handlers.
 */
using System;
using System.Net.Sockets;

namespace TELRELIN.Network
{
    public class AcceptedEventArgs : EventArgs
    {
		public TcpEndPoint Endpoint;
		
		public AcceptedEventArgs(TcpEndPoint endpoint)
		{
			this.Endpoint = endpoint;
		}
    }
}
