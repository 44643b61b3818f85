// Stand-in for the WebSockets server library that src/ uses: plain HTTP 1.1 answers.
using System.Collections.Generic;
using System.IO;
using System.Text;
using NLog;

namespace WebSockets.Server.Http
{
    /// <summary>
    /// Answers a GET with the file at the path under the web root, or 404.
    /// </summary>
    public class HttpService : IService
    {
        static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            { ".htm", "text/html" }, { ".html", "text/html" }, { ".txt", "text/plain" }, { ".css", "text/css" },
            { ".js", "application/javascript" }, { ".json", "application/json" }, { ".png", "image/png" },
            { ".jpg", "image/jpeg" }, { ".gif", "image/gif" }, { ".ico", "image/x-icon" }
        };

        readonly Stream _stream;
        readonly string _path;
        readonly string _webRoot;
        readonly Logger _logger;

        public HttpService(Stream stream, string path, string webRoot, Logger logger)
        {
            _stream = stream;
            _path = path;
            _webRoot = webRoot;
            _logger = logger;
        }

        public void Respond()
        {
            string file = Path.Combine(_webRoot, System.Uri.UnescapeDataString(_path.Split('?')[0]).TrimStart('/'));
            if (_path.Contains("..") || !File.Exists(file))
            {
                _logger.Info("404 for {0}", _path);
                Write(_stream, "404 Not Found");
                return;
            }
            string contentType;
            if (!ContentTypes.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out contentType))
            {
                contentType = "application/octet-stream";
            }
            Write(_stream, "200 OK", contentType, File.ReadAllBytes(file));
        }

        internal static void Write(Stream stream, string status, string contentType = "text/plain", byte[] body = null)
        {
            body = body ?? Encoding.ASCII.GetBytes(status);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + contentType
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Answers a request that no service serves.
    /// </summary>
    public class BadRequestService : IService
    {
        readonly Stream _stream;

        public BadRequestService(Stream stream, string header)
        {
            _stream = stream;
        }

        public void Respond()
        {
            HttpService.Write(_stream, "400 Bad Request");
        }

        public void Dispose()
        {
        }
    }
}
