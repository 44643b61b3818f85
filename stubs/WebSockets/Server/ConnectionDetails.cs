// Stand-in for the WebSockets server library that src/ uses: what WebServer hands to an IServiceFactory.
using System;
using System.IO;
using System.Net.Sockets;

namespace WebSockets.Server
{
    public enum ConnectionType { Http, WebSocket, Unknown }

    public class ConnectionDetails
    {
        public Stream Stream { get; }
        public TcpClient TcpClient { get; }
        public string Path { get; }
        public ConnectionType ConnectionType { get; }
        public string Header { get; }

        public ConnectionDetails(Stream stream, TcpClient tcpClient, string path, ConnectionType connectionType, string header)
        {
            Stream = stream;
            TcpClient = tcpClient;
            Path = path;
            ConnectionType = connectionType;
            Header = header;
        }
    }

    public interface IService : IDisposable
    {
        void Respond();
    }

    public interface IServiceFactory
    {
        IService CreateInstance(ConnectionDetails connectionDetails);
    }
}
