/*
 * Builds a 64-byte request from FunctionId, DevSn and Data, sends it over UDP, and waits up to one
 * second for a matching reply, which is copied into Recv. Callers set FunctionId and Data, call
 * Run, and read the reply bytes from Recv, decoding little-endian fields with ByteToLong. Reset
 * clears FunctionId, Data and Recv between requests and keeps DevSn. The destination address and
 * port are read from the settings once, when the type is first used.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace SYNEVAN.Labor.MachineDoor.Wiegand2002
{
    /// <summary>
    /// Wiegand2002 控制器的 64 字节 UDP 短报文（Wiegand2002Processor 使用）。
    /// 报文：类型 0x17(1) 功能号(1) 保留(2) 序列号 DevSn(4，低位在前) 数据 Data(56)；应答同样格式，数据自 Recv[8] 起。
    /// 控制器只按序列号应答，所以目标地址不随设备配置：appSettings "Wiegand2002IP" / "Wiegand2002Port"，
    /// 未设置时广播到 255.255.255.255:60000。
    /// </summary>
    public class WgPacketShort
    {
        /// <summary>
        /// 清除权限、设置读取索引时随数据发送的确认标志
        /// </summary>
        public const long SpecialFlag = 0x55AAAA55;

        /// <summary>
        /// 目标地址（appSettings "Wiegand2002IP"，默认广播）
        /// </summary>
        public static string IP { get; } = ConfigurationManager.AppSettings["Wiegand2002IP"] ?? "255.255.255.255";

        /// <summary>
        /// 目标端口（appSettings "Wiegand2002Port"，默认 60000）
        /// </summary>
        public static int Port { get; } = int.TryParse(ConfigurationManager.AppSettings["Wiegand2002Port"], out int port) ? port : 60000;

        /// <summary>
        /// 等待应答的毫秒数
        /// </summary>
        private const int Timeout = 1000;

        /// <summary>
        /// Only the low byte is sent, in send[1].
        /// </summary>
        public int FunctionId;
        public long DevSn;
        /// <summary>
        /// Data must stay 56 bytes long, because Run copies exactly 56 bytes from it and throws on
        /// a shorter array.
        /// </summary>
        public byte[] Data = new byte[56];
        public byte[] Recv = new byte[64];

        /// <summary>
        /// 清空功能号、数据和应答；DevSn 保留
        /// </summary>
        public void Reset()
        {
            FunctionId = 0;
            Array.Clear(Data, 0, Data.Length);
            Array.Clear(Recv, 0, Recv.Length);
        }

        /// <summary>
        /// 发送报文并等待同一功能号、同一序列号的应答，放入 Recv。1 = 收到应答，-1 = 无应答
        /// </summary>
        public int Run()
        {
            byte[] send = new byte[64];
            send[0] = 0x17;
            send[1] = (byte)FunctionId;
            for (int i = 0; i < 4; i++)
            {
                // Writes the low four bytes of DevSn, lowest first: DevSn 0x11223344 puts 44 33 22
                // 11 into bytes 4 to 7.
                send[4 + i] = (byte)(DevSn >> (8 * i));
            }
            Array.Copy(Data, 0, send, 8, 56);
            try
            {
                using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    sock.EnableBroadcast = true;
                    // Binding to an ephemeral port before SendTo gives ReceiveFrom a fixed local
                    // endpoint on which replies arrive.
                    sock.Bind(new IPEndPoint(IPAddress.Any, 0));
                    sock.SendTo(send, new IPEndPoint(IPAddress.Parse(IP), Port));
                    DateTime end = DateTime.Now.AddMilliseconds(Timeout);
                    byte[] buf = new byte[1024];
                    while (true)
                    {
                        // The remaining time is recomputed on each pass, so non-matching packets
                        // do not stretch the one-second wait. Poll takes microseconds, hence the
                        // factor of 1000.
                        long left = (long)(end - DateTime.Now).TotalMilliseconds;
                        if (left <= 0 || !sock.Poll((int)(left * 1000), SelectMode.SelectRead))
                        {
                            return -1;
                        }
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int n = sock.ReceiveFrom(buf, ref from);
                        // 只接受对本报文的应答
                        if (n == 64 && buf[0] == send[0] && buf[1] == send[1] && ByteToLong(buf, 4, 4) == ByteToLong(send, 4, 4))
                        {
                            Array.Copy(buf, Recv, 64);
                            return 1;
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // Socket errors are reported the same way as a timeout, as -1.
                return -1;
            }
        }

        /// <summary>
        /// 从 start 起 len 个字节（低位在前）组成的数
        /// </summary>
        public long ByteToLong(byte[] bytes, int start, int len)
        {
            long val = 0;
            for (int i = len - 1; i >= 0; i--)
            {
                // Folds the bytes from the highest one down: bytes 44 33 22 11 at start give
                // 0x11223344 after four shifts.
                val = (val << 8) | bytes[start + i];
            }
            return val;
        }
    }
}
