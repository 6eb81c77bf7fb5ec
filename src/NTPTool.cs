using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// 网络时间: asks the SNTP server named by NTP_SERVER ("host[:port]") once, then carries that time
/// forward on a monotonic clock. Without an answer within 1 s the device clock is used.
/// </summary>
public static class NTPTool
{
    private static DateTime baseTime;
    private static System.Diagnostics.Stopwatch watch;

    public static DateTime SysTime
    {
        get
        {
            if (watch == null)
            {
                baseTime = GetNetTime();
                watch = System.Diagnostics.Stopwatch.StartNew();
            }
            return baseTime + watch.Elapsed;
        }
    }
    private static DateTime GetNetTime()
    {
        string server = Environment.GetEnvironmentVariable("NTP_SERVER");
        try
        {
            if (string.IsNullOrEmpty(server))
            {
                throw new Exception("NTP_SERVER is not set");
            }
            Uri uri = new Uri("ntp://" + server);
            using (UdpClient udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 1000;
                udp.Connect(uri.DnsSafeHost, uri.Port < 0 ? 123 : uri.Port);
                byte[] data = new byte[48];
                data[0] = 0x1B;//LI 0, VN 3, mode 3 (client)
                udp.Send(data, data.Length);
                IPEndPoint ep = null;
                data = udp.Receive(ref ep);
                // Transmit timestamp: seconds since 1900-01-01 UTC, then a 32-bit fraction.
                ulong sec = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(40));
                ulong frac = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(44));
                long ticks = (long)(sec * TimeSpan.TicksPerSecond + ((frac * TimeSpan.TicksPerSecond) >> 32));
                return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(ticks).ToLocalTime();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("获取网络时间失败, 使用本机时间: " + server + " " + e.Message);
            return DateTime.Now;
        }
    }
}
