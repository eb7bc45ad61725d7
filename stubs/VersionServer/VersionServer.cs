// Replacement for the version server that NewItchioVersionDetection asks: a small HTTP server on
// loopback that keeps the latest version of each game and channel and answers
// GET .../latest?game_id=<game>&channel_name=<channel> with {"latest":"<version>"}.
// Its data: arguments "<game>/<channel>=<version>", or a file of such lines given as "--data <file>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace VersionServer
{
    public class VersionServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> latest = new Dictionary<string, string>();

        public VersionServer(int port, IEnumerable<string> entries)
        {
            foreach (string entry in entries)
            {
                int eq = entry.IndexOf('=');
                if (eq > 0)
                    latest[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                string key = context.Request.QueryString["game_id"] + "/" + context.Request.QueryString["channel_name"];
                string version;
                string body;
                if (context.Request.Url.AbsolutePath.EndsWith("/latest") && latest.TryGetValue(key, out version))
                {
                    body = "{\"latest\":\"" + version + "\"}";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = "{\"error\":\"unknown game or channel: " + key + "\"}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public static void Main(string[] args)
        {
            int port = 8765;
            List<string> entries = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i]);
                else if (args[i] == "--data")
                    entries.AddRange(File.ReadAllLines(args[++i]));
                else
                    entries.Add(args[i]);
            }
            VersionServer server = new VersionServer(port, entries);
            server.Start();
            Console.WriteLine("Version server on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
