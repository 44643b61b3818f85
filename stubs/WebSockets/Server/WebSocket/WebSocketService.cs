// Stand-in for the WebSockets server library that src/ uses: the server side of RFC 6455.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using NLog;

namespace WebSockets.Server.WebSocket
{
    /// <summary>
    /// Completes the handshake, then reads the client's frames and hands each text message to OnTextFrame.
    /// </summary>
    public class WebSocketService : IService
    {
        readonly Stream _stream;
        readonly string _header;
        readonly Logger _logger;

        public WebSocketService(Stream stream, TcpClient tcpClient, string header, bool noDelay, Logger logger)
        {
            _stream = stream;
            _header = header;
            _logger = logger;
            tcpClient.NoDelay = noDelay;
        }

        public void Respond()
        {
            string key = Regex.Match(_header, @"^Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase | RegexOptions.Multiline).Groups[1].Value;
            string accept;
            using (SHA1 sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            }
            byte[] handshake = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            _stream.Write(handshake, 0, handshake.Length);

            var message = new MemoryStream();
            bool isText = false;
            while (true)
            {
                byte[] head = Read(2);
                int opcode = head[0] & 0x0F;
                long length = head[1] & 0x7F;
                if (length >= 126)
                {
                    byte[] extended = Read(length == 126 ? 2 : 8);
                    length = 0;
                    foreach (byte b in extended)
                    {
                        length = (length << 8) | b;
                    }
                }
                byte[] mask = (head[1] & 0x80) != 0 ? Read(4) : new byte[4];
                byte[] payload = Read((int)length);
                for (int i = 0; i < payload.Length; i++)
                {
                    payload[i] ^= mask[i % 4];
                }

                switch (opcode)
                {
                    case 0x1: // text
                    case 0x2: // binary
                        isText = opcode == 0x1;
                        message.SetLength(0);
                        goto case 0x0;
                    case 0x0: // continuation
                        message.Write(payload, 0, payload.Length);
                        if ((head[0] & 0x80) != 0 && isText)
                        {
                            OnTextFrame(Encoding.UTF8.GetString(message.ToArray()));
                        }
                        break;
                    case 0x8: // close
                        SendFrame(0x8, payload);
                        _logger.Debug("WebSocket closed by the client");
                        return;
                    case 0x9: // ping
                        SendFrame(0xA, payload);
                        break;
                }
            }
        }

        /// <summary>
        /// Called for each text message that the client sends.
        /// </summary>
        protected virtual void OnTextFrame(string text)
        {
        }

        /// <summary>
        /// Sends a text message to the client.
        /// </summary>
        public void Send(string text)
        {
            SendFrame(0x1, Encoding.UTF8.GetBytes(text));
        }

        void SendFrame(int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            int lengthBytes = payload.Length < 126 ? 0 : payload.Length <= ushort.MaxValue ? 2 : 8;
            frame.WriteByte((byte)(lengthBytes == 0 ? payload.Length : lengthBytes == 2 ? 126 : 127));
            for (int i = lengthBytes - 1; i >= 0; i--)
            {
                frame.WriteByte((byte)((long)payload.Length >> (8 * i)));
            }
            frame.Write(payload, 0, payload.Length);
            frame.WriteTo(_stream);
        }

        byte[] Read(int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = _stream.Read(buffer, read, count - read)) == 0)
                {
                    throw new EndOfStreamException("The client closed the connection");
                }
            }
            return buffer;
        }

        public void Dispose()
        {
        }
    }
}
