// Stand-in for the house-ad banner server that the game's banner code (PelteTra.Unity.Api) asks for
// banners: an ad service. A small HTTP listener on 127.0.0.1 (a free port), started by the tests or
// the host, that points the setting QUARITO_SERVER_URL at itself. It holds one blank placeholder
// banner: "load" names it, "image" gives its picture (a white PNG), "show" issues a token for a
// show of it, and "click" is accepted once per token that a show issued for that banner. Each
// request is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StbImageWriteSharp;
using UnityEngine;

namespace QuariToServer
{
    public sealed class BannerServer
    {
        public const string Setting = "QUARITO_SERVER_URL";
        const string BannerKey = "blank";
        const int Width = 192, Height = 108;

        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly byte[] image;

        /// <summary>The server's address, with a closing slash.</summary>
        public string Address { get; }

        public BannerServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var white = new byte[Width * Height * 4];
            Array.Fill(white, (byte)255);
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WritePng(white, Width, Height, ColorComponents.RedGreenBlueAlpha, ms);
                image = ms.ToArray();
            }

            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Environment.SetEnvironmentVariable(Setting, Address);
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string path = context.Request.Url.AbsolutePath.Trim('/');
            bool known = query["key"] == BannerKey;
            Debug.Log("Banner server: " + context.Request.Url.PathAndQuery);

            byte[] body = null;
            string type = "application/json";
            switch (path)
            {
                case "load":
                    body = Json("{\"success\":true,\"error\":0,\"v\":\"1\",\"result\":\"" + BannerKey + "\"}");
                    break;
                case "image":
                    if (known) { body = image; type = "image/png"; }
                    break;
                case "show":
                    if (known)
                    {
                        string token = Guid.NewGuid().ToString("N");
                        lock (tokens) tokens.Add(token);
                        body = Json("{\"success\":true,\"error\":\"\",\"v\":\"1\",\"token\":\"" + token + "\"}");
                    }
                    else body = Json("{\"success\":false,\"error\":\"unknown banner\",\"v\":\"1\"}");
                    break;
                case "click":
                    bool counted;
                    lock (tokens) counted = known && tokens.Remove(query["token"] ?? "");
                    body = Json(counted ? "{\"success\":true,\"error\":\"\",\"v\":\"1\"}" : "{\"success\":false,\"error\":\"unknown show\",\"v\":\"1\"}");
                    break;
            }

            var response = context.Response;
            if (body == null) response.StatusCode = 404;
            else
            {
                response.ContentType = type;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        static byte[] Json(string text) => Encoding.UTF8.GetBytes(text);
    }
}
