using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TELRELIN.Network
{
    /// <summary>Event data carrying one received message (protocol ID first, then its fields).</summary>
    public class BinaryReceivedEventArgs : EventArgs
    {
        public byte[] binary;

        public BinaryReceivedEventArgs(byte[] binary)
        {
            this.binary = binary;
        }
    }

    /// <summary>Event data carrying an exception raised by the connection.</summary>
    public class ExceptionEventArgs : EventArgs
    {
        public Exception exception;

        public ExceptionEventArgs(Exception exception)
        {
            this.exception = exception;
        }
    }

    /// <summary>
    /// Framing shared by both ends: every message on the stream is a u32 little-endian body
    /// length followed by the body (a packed protocol).
    /// </summary>
    public class TcpEndPointBase
    {
        public const int HeaderSize = 4;
        public const int MaxMessageSize = 16 * 1024 * 1024;

        /// <summary>Listener's id for an accepted endpoint (IPv4 address in the upper 32 bits); 0 on the client.</summary>
        public ulong EndPointID { get; protected set; }

        /// <summary>The IPv4 address packed into the upper 32 bits of a Listener endpoint id.</summary>
        public static string GetRemoteIPAddress(ulong id)
        {
            return new IPAddress(BitConverter.GetBytes((uint)(id >> 32))).ToString();
        }

        protected static byte[] Frame(byte[] body)
        {
            byte[] frame = new byte[HeaderSize + body.Length];
            frame[0] = (byte)body.Length;
            frame[1] = (byte)(body.Length >> 8);
            frame[2] = (byte)(body.Length >> 16);
            frame[3] = (byte)(body.Length >> 24);
            Buffer.BlockCopy(body, 0, frame, HeaderSize, body.Length);
            return frame;
        }

        /// <summary>Reads one message body; null at the end of the stream.</summary>
        protected static byte[] ReadFrame(Stream stream)
        {
            byte[] header = new byte[HeaderSize];
            if (!ReadAll(stream, header))
                return null;
            int length = header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
            if (length < 0 || length > MaxMessageSize)
                throw new InvalidDataException("message length " + (uint)length);
            byte[] body = new byte[length];
            if (!ReadAll(stream, body))
                throw new EndOfStreamException();
            return body;
        }

        private static bool ReadAll(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    if (read == 0) return false;
                    throw new EndOfStreamException();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// One TCP connection: StartConnect on the client, or one built by Listener for an accepted
    /// peer. Connecting, receiving and closing happen on background threads, and their events are
    /// queued; Think raises them on the calling (game) thread.
    /// </summary>
    public class TcpEndPoint : TcpEndPointBase
    {
        public event EventHandler<ConnectedEventArgs> Connected;
        public event EventHandler<BinaryReceivedEventArgs> BinaryReceived;
        public event EventHandler<ExceptionEventArgs> Excepted;
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>The address and port this endpoint connects (or is connected) to.</summary>
        public string m_RemoteConnectingIP = string.Empty;
        public ushort m_RemoteConnectingPort;

        private readonly ConcurrentQueue<Action> m_Events = new ConcurrentQueue<Action>();
        private readonly object m_SendLock = new object();
        private TcpClient m_Client;
        private NetworkStream m_Stream;
        private CancellationTokenSource m_Cancel;
        private int m_Closed;
        private volatile bool m_Done;

        public TcpEndPoint()
        {
        }

        /// <summary>Endpoint of a peer accepted by Listener; it is connected and receiving at once.</summary>
        public TcpEndPoint(TcpClient client, ulong id)
        {
            EndPointID = id;
            IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
            m_RemoteConnectingIP = remote.Address.ToString();
            m_RemoteConnectingPort = (ushort)remote.Port;
            Attach(client, null);
        }

        public bool IsConnected
        {
            get { return m_Stream != null && m_Closed == 0; }
        }

        /// <summary>
        /// Starts connecting; Think later raises Connected with Success, TimeOut (after timeoutMs)
        /// or Failure.
        /// </summary>
        public void StartConnect(string ip, ushort port, int timeoutMs)
        {
            m_RemoteConnectingIP = ip;
            m_RemoteConnectingPort = port;
            m_Cancel = new CancellationTokenSource();
            CancellationTokenSource cancel = m_Cancel;
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            System.Threading.Tasks.Task.Run(async () =>
            {
                ConnectedResult result = ConnectedResult.Success;
                using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token))
                {
                    timeout.CancelAfter(Math.Max(timeoutMs, 1));
                    try
                    {
                        await client.ConnectAsync(ip, port, timeout.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        result = ConnectedResult.TimeOut;
                    }
                    catch (Exception ex)
                    {
                        result = ConnectedResult.Failure;
                        Enqueue(ex);
                    }
                }
                if (cancel.IsCancellationRequested || m_Closed != 0)
                {
                    client.Close();
                    return;
                }
                if (result == ConnectedResult.Success)
                {
                    Attach(client, () => Connected?.Invoke(this, new ConnectedEventArgs(result, this)));
                    return;
                }
                client.Close();
                m_Events.Enqueue(() => Connected?.Invoke(this, new ConnectedEventArgs(result, this)));
                Close();
            });
        }

        /// <summary>Takes the connected client and starts receiving; connected is queued first.</summary>
        private void Attach(TcpClient client, Action connected)
        {
            m_Client = client;
            m_Stream = client.GetStream();
            if (connected != null)
                m_Events.Enqueue(connected);
            Thread receiver = new Thread(ReceiveLoop);
            receiver.IsBackground = true;
            receiver.Name = "TcpEndPoint " + m_RemoteConnectingIP + ":" + m_RemoteConnectingPort;
            receiver.Start();
        }

        private void ReceiveLoop()
        {
            try
            {
                byte[] frame;
                while ((frame = ReadFrame(m_Stream)) != null)
                {
                    byte[] body = frame;
                    m_Events.Enqueue(() => BinaryReceived?.Invoke(this, new BinaryReceivedEventArgs(body)));
                }
            }
            catch (Exception ex)
            {
                if (m_Closed == 0)
                    Enqueue(ex);
            }
            Close();
        }

        private void Enqueue(Exception ex)
        {
            m_Events.Enqueue(() => Excepted?.Invoke(this, new ExceptionEventArgs(ex)));
        }

        /// <summary>Closes the socket once; a connected endpoint then queues Disconnected.</summary>
        private void Close()
        {
            if (Interlocked.Exchange(ref m_Closed, 1) != 0)
                return;
            m_Cancel?.Cancel();
            if (m_Client != null)
            {
                m_Client.Close();
                m_Events.Enqueue(() => Disconnected?.Invoke(this, new DisconnectedEventArgs(this)));
            }
            m_Done = true;
        }

        /// <summary>Closes the connection (or stops connecting). Think raises Disconnected.</summary>
        public void CloseConnect()
        {
            Close();
        }

        /// <summary>
        /// Raises the queued events on the calling thread. Returns false once the endpoint is
        /// closed and its events are all delivered.
        /// </summary>
        public bool Think()
        {
            // An endpoint nobody listens to yet (just accepted) keeps its events for later.
            if (m_Closed == 0 && Connected == null && BinaryReceived == null && Disconnected == null)
                return true;
            bool done = m_Done;
            Action raise;
            while (m_Events.TryDequeue(out raise))
            {
                raise();
            }
            return !done;
        }

        /// <summary>
        /// Sends a protocol, packing it (with its ID) first when its Data is not set yet. Returns
        /// InvalidStatus when not connected and SocketError when the write fails (the connection
        /// is then closed).
        /// </summary>
        public NetworkError SendProtocol(ProtocolBase protocol)
        {
            byte[] frame;
            NetworkError error = Prepare(protocol, out frame);
            if (error != NetworkError.Success)
                return error;
            try
            {
                lock (m_SendLock)
                {
                    m_Stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex)
            {
                Enqueue(ex);
                Close();
                return NetworkError.SocketError;
            }
            return NetworkError.Success;
        }

        /// <summary>Like SendProtocol, but the write happens on a background thread.</summary>
        public NetworkError SendProtocolAsync(ProtocolBase protocol)
        {
            byte[] frame;
            NetworkError error = Prepare(protocol, out frame);
            if (error == NetworkError.Success)
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        lock (m_SendLock)
                        {
                            m_Stream.Write(frame, 0, frame.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        Enqueue(ex);
                        Close();
                    }
                });
            }
            return error;
        }

        private NetworkError Prepare(ProtocolBase protocol, out byte[] frame)
        {
            frame = null;
            if (protocol == null)
                return NetworkError.InvalidArguments;
            if (!IsConnected)
                return NetworkError.InvalidStatus;
            if (protocol.Data == null)
                protocol.Pack();
            if (protocol.Data == null)
                return NetworkError.InvalidArguments;
            if (protocol.Data.Length > MaxMessageSize)
                return NetworkError.Overflow;
            frame = Frame(protocol.Data);
            return NetworkError.Success;
        }
    }
}
