// Stand-in for a network time server: a small SNTP server answering on a loopback UDP port with this machine's clock.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class NtpServer
{
    static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Usage: NtpServer PORT; runs until killed.
    public static void Main(string[] args)
    {
        Run(int.Parse(args[0]), CancellationToken.None);
    }

    // Answers each 48-byte request until the token is cancelled.
    public static void Run(int port, CancellationToken token)
    {
        using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
        using (token.Register(() => udp.Close()))
        {
            while (!token.IsCancellationRequested)
            {
                IPEndPoint from = null;
                byte[] req;
                try { req = udp.Receive(ref from); }
                catch (Exception) when (token.IsCancellationRequested) { return; }
                if (req.Length < 48) continue;
                byte[] reply = new byte[48];
                reply[0] = (byte)((req[0] & 0x38) | 4); // LI 0, VN of the request, mode 4 (server)
                reply[1] = 1;                           // stratum 1
                Array.Copy(req, 40, reply, 24, 8);      // originate = request's transmit
                DateTime now = DateTime.UtcNow;
                Write(reply, 32, now);                  // receive
                Write(reply, 40, now);                  // transmit
                udp.Send(reply, reply.Length, from);
            }
        }
    }

    static void Write(byte[] b, int at, DateTime utc)
    {
        long ticks = (utc - Epoch).Ticks;
        BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(at), (uint)(ticks / TimeSpan.TicksPerSecond));
        BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(at + 4), (uint)(((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond));
    }
}
