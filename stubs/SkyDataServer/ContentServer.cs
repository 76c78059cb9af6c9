// Stand-in for the game's content servers: serves the files under data/ to the game's proxied GETs, over plain HTTP/1.1 on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SkyDataServer
{
    public class ContentServer
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public int Port { get; private set; }
        public string DataFolder { get; private set; }

        public static ContentServer Start()
        {
            var server = new ContentServer();
            server.DataFolder = Path.Combine(AppContext.BaseDirectory, "SkyDataServer", "data");
            server.listener.Start();
            server.Port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
            _ = server.AcceptLoop();
            return server;
        }

        // Sends HttpClient requests (the game's WWW) to this server; the game names only the host name.
        public void UseAsProxy()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Port);
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.Latin1);
                    string requestLine = reader.ReadLine();
                    string ifModifiedSince = null;
                    for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("If-Modified-Since", StringComparison.OrdinalIgnoreCase))
                            ifModifiedSince = line.Substring(colon + 1).Trim();
                    }
                    if (requestLine != null)
                        Respond(stream, requestLine, ifModifiedSince);
                }
                catch (IOException) { }
                catch (SocketException) { }
            }
        }

        void Respond(Stream stream, string requestLine, string ifModifiedSince)
        {
            // A proxied GET names the whole URL: "GET http://content.sky-data.example/<path> HTTP/1.1".
            string file = Path.Combine(DataFolder, new Uri(requestLine.Split(' ')[1]).AbsolutePath.TrimStart('/'));
            if (!File.Exists(file))
            {
                Send(stream, 404, "Not Found", null, null);
                return;
            }
            DateTime modified = File.GetLastWriteTimeUtc(file);
            modified = modified.AddTicks(-(modified.Ticks % TimeSpan.TicksPerSecond));
            string lastModified = "Last-Modified: " + modified.ToString("r", CultureInfo.InvariantCulture) + "\r\n";
            DateTime since;
            if (ifModifiedSince != null &&
                DateTime.TryParseExact(ifModifiedSince, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out since) &&
                since >= modified)
            {
                Send(stream, 304, "Not Modified", lastModified, null);
                return;
            }
            Send(stream, 200, "OK", lastModified, File.ReadAllBytes(file));
        }

        static void Send(Stream stream, int status, string reason, string headers, byte[] body)
        {
            if (body == null && status != 304)
                body = Encoding.ASCII.GetBytes(status + " " + reason + "\n");
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(status).Append(' ').Append(reason).Append("\r\n");
            head.Append("Date: ").Append(DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture)).Append("\r\n");
            head.Append(headers);
            if (body != null)
                head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            head.Append("Connection: close\r\n\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(bytes, 0, bytes.Length);
            if (body != null)
                stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
