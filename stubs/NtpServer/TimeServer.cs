// Stand-in for the public NTP time servers that the game's network clock (NISTDate) asks: a network
// time service. A small UDP responder on 127.0.0.1 (a free port), started by the host or the tests,
// that points the setting NTP_SERVER at itself ("127.0.0.1:port"). It answers each 48-byte request
// with this machine's clock as the transmit time, as a stratum-1 server in NTP version 3 does.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace NtpServer
{
    public sealed class TimeServer
    {
        public const string Setting = "NTP_SERVER";
        static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        readonly UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        /// <summary>The server's address as the setting holds it: "127.0.0.1:port".</summary>
        public string Address { get; }

        public TimeServer()
        {
            Address = "127.0.0.1:" + ((IPEndPoint)socket.Client.LocalEndPoint).Port;
            Environment.SetEnvironmentVariable(Setting, Address);
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                UdpReceiveResult request;
                try { request = await socket.ReceiveAsync(); }
                catch (Exception) { return; }
                if (request.Buffer.Length < 48) continue;
                byte[] answer = new byte[48];
                answer[0] = 0x1C; // no leap warning, version 3, server mode
                answer[1] = 1;    // stratum 1
                Array.Copy(request.Buffer, 40, answer, 24, 8); // the request's transmit time as the originate time
                Write(answer, 40, DateTime.UtcNow);
                try { await socket.SendAsync(answer, answer.Length, request.RemoteEndPoint); }
                catch (Exception) { return; }
            }
        }

        /// <summary>Big-endian seconds since 1900, then the fraction of a second in 1/2^32 units.</summary>
        static void Write(byte[] data, int at, DateTime time)
        {
            TimeSpan since = time - Epoch;
            ulong seconds = (ulong)since.TotalSeconds;
            ulong fraction = (ulong)((since.Ticks % TimeSpan.TicksPerSecond) * 0x100000000L / TimeSpan.TicksPerSecond);
            for (int i = 0; i < 4; i++)
            {
                data[at + i] = (byte)(seconds >> (24 - 8 * i));
                data[at + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}
