/*
 * Accepts TCP connections asynchronously, gives each client a 64-bit id and keeps the endpoints in
 * EndPointList until their own Think reports they are finished. StartListen opens the socket and
 * arms the first accept, and every accept callback registers the client, raises Accepted and
 * re-arms the next accept; Close stops the listener. The owner must call Think repeatedly to drive
 * and prune endpoints. Both Think and the callback hold the static syncClients lock, which every
 * Listener instance shares.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Collections.Generic;

using TELRELIN.Debug.Loggers;
namespace TELRELIN.Network
{
   public partial class Listener
   {
      public int MaxClientCount
      {
         get;
         set;
      }

      public Listener()
      {
         MaxClientCount = 65535;
      }

      public TcpEndPoint[] GetEndPointList()
      {
         lock( syncClients )
         {
            return EndPointList.Values.ToArray();
         }
      }

      public SortedList<ulong, TcpEndPoint> EndPointList = new SortedList<ulong, TcpEndPoint>();
      private static readonly object syncClients = new object();
      public event EventHandler<AcceptedEventArgs> Accepted;
      private TcpListener tcpListener;
      public int MaxClientCountPerIP = 65535;
      private ushort m_EndpointSequence;

      private void OnAccepted( AcceptedEventArgs e )
      {
         if( Accepted != null )
         {
            Accepted( this, e );
         }
      }

      private void DoAcceptTcpClientCallback( IAsyncResult result )
      {
         lock( syncClients )
         {
            TcpClient tcpClient = null;
            Listener listener = result.AsyncState as Listener;

            try
            {
               //引数のIResultからTCPクライアントを取得
               tcpClient = listener.tcpListener.EndAcceptTcpClient( result );
               ulong id = (ulong)BitConverter.ToUInt32( ( tcpClient.Client.RemoteEndPoint as IPEndPoint ).Address.GetAddressBytes(), 0 ) * 65536 * 65536;
               id += m_EndpointSequence;
               m_EndpointSequence++;

               TcpEndPoint client = CreateTcpEndPoint( tcpClient, id );
               EndPointList.Add( id, client );

               OnAccepted( new AcceptedEventArgs( client ) );

               Logger.Instance.Notice( "Auth EndPoint Start " + TcpEndPointBase.GetRemoteIPAddress( id ) + ", " + EndPointList.Count );
            }
            catch( Exception ex )
            {
               Logger.Instance.Error( "DoAcceptTcpClientCallback " + ex.ToString() );
            }
            finally
            {
               //再びクライアントからの接続の受け入れを開始
               // Close may stop the listener while this callback runs; then no accept follows.
               try { tcpListener.BeginAcceptTcpClient( DoAcceptTcpClientCallback, this ); }
               catch( Exception ex ) when ( ex is ObjectDisposedException || ex is InvalidOperationException ) { }
            }
         }
      }

      public NetworkError StartListen( string ipaddr, ushort port )
      {
         Logger.Instance.Notice( "StartListen({0},{1})", ipaddr, port );
         tcpListener = new System.Net.Sockets.TcpListener( IPAddress.Parse( ipaddr ), port );

         // Address reuse lets the port be bound again while sockets from an earlier run still
         // linger.
         tcpListener.ExclusiveAddressUse = false;
         tcpListener.Server.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1 );

         try
         {
            tcpListener.Start();
            tcpListener.BeginAcceptTcpClient( DoAcceptTcpClientCallback, this );
         }
         catch( SocketException ex )
         {
            Logger.Instance.Error( ex.ToString() );
            return NetworkError.SocketError;
         }

         return NetworkError.Success;
      }

      public void Think()
      {
         // Returns early without taking the lock when nothing is connected, and a client accepted
         // at that moment is picked up on the next call.
         if( EndPointList.Count <= 0 ) return;

         // Think reads and removes from EndPointList under syncClients, as accepts add under it.
         lock( syncClients )
         for( int i = 0 ; i < EndPointList.Count ; ++i )
         {
            if( EndPointList.Values.ElementAt( i ) == null || !EndPointList.Values.ElementAt( i ).Think() )
            {
               // Decrementing i makes the loop look again at the index that now holds the next
               // endpoint, so no endpoint is skipped after a removal.
               EndPointList.RemoveAt( i-- );
               continue;
            }
         }
      }

      public void Close()
      {
         tcpListener.Stop();
      }

      public TcpEndPoint FindEndPoint( ulong id )
      {
         TcpEndPoint client;
         if( EndPointList.TryGetValue( id, out client ) ) return client;
         return null;
      }
   }
}
