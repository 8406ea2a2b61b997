// Stand-in for the news site, which can't be had here: a web server on a loopback address that serves the
// files of its www folder by the path of the URL asked for, whatever its host, and answers 404 for the rest.
// The app reaches it as its HTTP proxy, so its URLs stay as they are.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public static class Site
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "www");

        static void Main(string[] args)
        {
            Console.WriteLine($"site on 127.0.0.1:{Start(int.Parse(args[0]))}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves on the loopback port given, or on a free one for 0, and returns the port.
        /// </summary>
        public static int Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = Serve(listener);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static async Task Serve(TcpListener listener)
        {
            while (true)
                _ = Answer(await listener.AcceptTcpClientAsync());
        }

        static async Task Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream);
                var target = (await reader.ReadLineAsync()).Split(' ')[1];
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                }
                var path = Path.Combine(root, new Uri(new Uri("http://site/"), target).AbsolutePath.Trim('/'));
                if (Directory.Exists(path))
                    path = Path.Combine(path, "index.html");
                var found = File.Exists(path);
                var body = found ? File.ReadAllBytes(path) : Encoding.ASCII.GetBytes("not found");
                var head = $"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                await stream.WriteAsync(body);
            }
        }
    }
}
