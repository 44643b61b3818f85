// Stand-in for the WebSockets server library that src/ uses (no registry serves it): a TCP listener that
// reads each request's header and lets the service that the IServiceFactory gives for it respond.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using NLog;
using WebSockets.Server;

namespace WebSockets
{
    public class WebServer
    {
        readonly IServiceFactory _serviceFactory;
        readonly Logger _logger;
        TcpListener _listener;

        public WebServer(IServiceFactory serviceFactory, Logger logger)
        {
            _serviceFactory = serviceFactory;
            _logger = logger;
        }

        /// <summary>
        /// Starts listening on the port and returns at once; each client is served on a background thread.
        /// </summary>
        public void Listen(int port)
        {
            try
            {
                _listener = new TcpListener(IPAddress.Any, port);
                _listener.Start();
                new Thread(AcceptClients) { IsBackground = true }.Start();
                _logger.Info("Listening on port {0}", port);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Cannot listen on port {0}", port);
            }
        }

        void AcceptClients()
        {
            while (true)
            {
                TcpClient tcpClient = _listener.AcceptTcpClient();
                new Thread(() => Serve(tcpClient)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient tcpClient)
        {
            try
            {
                using (tcpClient)
                using (IService service = _serviceFactory.CreateInstance(ReadConnectionDetails(tcpClient)))
                {
                    service.Respond();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error while serving a client");
            }
        }

        static ConnectionDetails ReadConnectionDetails(TcpClient tcpClient)
        {
            NetworkStream stream = tcpClient.GetStream();
            var header = new StringBuilder();
            int b;
            while (!header.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0)
            {
                header.Append((char)b);
            }
            string text = header.ToString();
            Match get = Regex.Match(text, @"^GET (\S+)");
            ConnectionType connectionType = !get.Success ? ConnectionType.Unknown
                : Regex.IsMatch(text, @"^Upgrade:\s*websocket", RegexOptions.IgnoreCase | RegexOptions.Multiline) ? ConnectionType.WebSocket
                : ConnectionType.Http;
            return new ConnectionDetails(stream, tcpClient, get.Groups[1].Value, connectionType, text);
        }
    }
}
