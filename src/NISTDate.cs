/*
 * Asks public NTP servers (or the one server that the setting NTP_SERVER names) for the time
 * over UDP, trying each server in turn and returning the first answer. 1 January 1900 UTC, the NTP epoch, also serves as the failure value: every error
 * path returns it, and IsNetworkTime reports whether a result differs from it. The context menu
 * entry runs the same query from the editor.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Net;

public class NISTDate : MonoBehaviour
{
	public static DateTime UTC_TIME = new DateTime(1900, 01, 01, 0, 0, 0, DateTimeKind.Utc);

	static string[] servers = {
		"ntp1.stratum2.ru",
		"ntp2.stratum2.ru",
		"ntp3.stratum2.ru",
		"ntp4.stratum2.ru",
		"ntp5.stratum2.ru"};

    [ContextMenu("PrintTime")]
    public void PrintTime()
    {
        DateTime time = GetNetworkTime();
        bool isNetworkTime = IsNetworkTime(time);

        Debug.Log("NetworkTime "+isNetworkTime+" "+time);
    }

	public static DateTime GetNetworkTime()
	{
        // The setting NTP_SERVER ("host" or "host:port") takes the place of the public servers.
        string setting = Environment.GetEnvironmentVariable("NTP_SERVER");
        string[] servers = string.IsNullOrEmpty(setting) ? NISTDate.servers : new[] { setting };
        // Servers are tried in order and each try blocks, so if every server fails the caller
        // waits through each lookup and timeout before getting the failure value.
        for (int i = 0; i < servers.Length; i++)
        {
            string server = servers[i];
            DateTime t = GetNetworkTimeFromServer(server);
            Debug.Log(server + " " + t);
            if (t != UTC_TIME)
            {
                return t;
            }
        }
        return UTC_TIME;
    }

    public static DateTime GetNetworkTimeFromServer(string ntpServer)
    {
        try
        {
            byte[] ntpData = new byte[48]; // RFC 2030 
            ntpData[0] = 0x1B; // LI, Version, Mode
            // Only the first address from the DNS lookup is used.
            int colon = ntpServer.LastIndexOf(':');
            IPAddress[] addresses = Dns.GetHostEntry(colon < 0 ? ntpServer : ntpServer.Substring(0, colon)).AddressList;
            IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], colon < 0 ? 123 : int.Parse(ntpServer.Substring(colon + 1)));
            using Socket socket = new Socket(ipEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect(ipEndPoint);
            // A receive waits at most 3000 ms; a timeout throws and ends in the catch below.
            socket.ReceiveTimeout = 3000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
            // Bytes 40 to 47 of the reply hold the transmit timestamp: big-endian whole seconds
            // since 1900, then a 32-bit fraction.
            ulong intPart = System.BitConverter.ToUInt32(ntpData, 40);
            ulong fractPart = System.BitConverter.ToUInt32(ntpData, 44);
            intPart = SwapEndianness(intPart);
            fractPart = SwapEndianness(fractPart);
            // The fraction becomes milliseconds by scaling by 1000 and dividing by 2^32, so
            // 0x80000000 gives 500 ms.
            ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
            var networkDateTime = UTC_TIME.AddMilliseconds((long)milliseconds);
            // The result is converted to local time before it is returned.
            return networkDateTime.ToLocalTime();
        }
        catch
        {
            // Any exception, such as a DNS failure or a timeout, returns the failure value.
            return UTC_TIME;
        }
    }

    /// <summary>
    /// Reverses the order of the four low bytes: 0x11223344 becomes 0x44332211.
    /// </summary>
    static uint SwapEndianness(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }

    public static bool IsNetworkTime(DateTime time)
    {
        return time != UTC_TIME;
    }
}
