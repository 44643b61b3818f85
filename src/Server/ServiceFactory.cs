/*
 * Picks a service for each incoming connection. Plain HTTP requests are answered by an HttpService
 * rooted at the web root, websocket requests for "/print" get a PrintSocketService that shares the
 * printer form, and everything else gets a BadRequestService.
 */
using WebSockets.Server;
using WebSockets.Server.Http;
using NLog;

namespace WebPrintServer.Server
{
    public class ServiceFactory : IServiceFactory
    {
        Logger _logger;
        readonly string _webRoot;
        PrinterSelect _printerSelect;

        public ServiceFactory(string webRoot, Logger logger, PrinterSelect printerSelect)
        {
            _webRoot = webRoot;
            _logger = logger;
            _printerSelect = printerSelect;
        }
        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="connectionDetails">The connection details.</param>
        /// <returns></returns>
        public IService CreateInstance(ConnectionDetails connectionDetails)
        {
            switch (connectionDetails.ConnectionType)
            {
                case ConnectionType.Http:
                    return new HttpService(connectionDetails.Stream, connectionDetails.Path, _webRoot, _logger);
                case ConnectionType.WebSocket:
                    // The path match is exact and case-sensitive, so "/print/" or "/Print" falls
                    // through the break to the bad request reply.
                    switch (connectionDetails.Path)
                    {
                        case "/print":
                            return new PrintSocketService(connectionDetails.Stream, connectionDetails.TcpClient, connectionDetails.Header, _logger, _printerSelect);
                    }
                    break;
            }

            return new BadRequestService(connectionDetails.Stream, connectionDetails.Header);
        }
    }
}
