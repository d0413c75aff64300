/*
 * Event-argument types for TCP connection events. One carries the connection result together with
 * the remote endpoint, and the other carries only the endpoint that disconnected. Both simply
 * store what their constructors receive.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

namespace TELRELIN.Network
{
    //链接事件参数
    public class ConnectedEventArgs : EventArgs
    {
        //结果
        public ConnectedResult result;
        //远程端点
        public TcpEndPoint remoteEndPoint;

        //初始化
        public ConnectedEventArgs(ConnectedResult result, TcpEndPoint remoteEndPoint)
        {
            this.result = result;
            this.remoteEndPoint = remoteEndPoint;
        }
    }

    //断开事件参数
    public class DisconnectedEventArgs : EventArgs
    {
        //远程端点
        public TcpEndPoint remoteEndPoint;

        //初始化
        public DisconnectedEventArgs(TcpEndPoint remoteEndPoint)
        {
            this.remoteEndPoint = remoteEndPoint;
        }
    }
}
