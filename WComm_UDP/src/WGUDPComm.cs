using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace WComm_UDP
{
    /// <summary>
    /// One UDP exchange with a controller, used by WComm_Operate.comm_get for every attempt.
    /// </summary>
    [ComVisible(false)]
    internal class WGUDPComm
    {
        /// <summary>
        /// The shortest wait in ms for any reply, whatever the caller passes. Shared by all instances.
        /// </summary>
        public static long minUDPWaitTimeout { get; set; } = 0L;

        /// <summary>
        /// Sends the hex command as bytes from a fresh socket and waits up to waitMs for a frame
        /// (7E ... checksum 0D, 34 or 524 bytes) with the same serial and function code, which it
        /// returns as hex with 0. Commands that mdlGlobalComm.isWaitBack names get no reply: 0 and ""
        /// once sent. Otherwise WGCOMM_FAIL when nothing came, or WGCOMM_FRAMEINVALID when only
        /// frames that failed the check came.
        /// </summary>
        public long udp_get(string cmdHex, int waitMs, int tcpClientIndex, ref string replyHex, string ip, int port)
        {
            replyHex = "";
            long rtn = mdlGlobalComm.WGCOMM_FAIL;
            byte[] cmd = WComm_Tools.ConvertStringToByteArrayHex(cmdHex);
            using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                sock.EnableBroadcast = true;
                sock.Bind(new IPEndPoint(IPAddress.Any, 0));
                sock.SendTo(cmd, new IPEndPoint(IPAddress.Parse(ip), port));
                if (!mdlGlobalComm.isWaitBack(cmdHex))
                {
                    return mdlGlobalComm.WGCOMM_OK;
                }
                DateTime end = DateTime.Now.AddMilliseconds(Math.Max(waitMs, minUDPWaitTimeout));
                byte[] buf = new byte[4096];
                while (true)
                {
                    long left = (long)(end - DateTime.Now).TotalMilliseconds;
                    if (left <= 0)
                    {
                        return rtn;
                    }
                    // Poll can end early with nothing to read (Mono, when a signal interrupts it),
                    // so the time left decides the end, not its result.
                    if (!sock.Poll((int)(left * 1000), SelectMode.SelectRead))
                    {
                        continue;
                    }
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n = sock.ReceiveFrom(buf, ref from);
                    if (n != mdlGlobalComm.FRAME_SIZE && (n == 0 || n % 524 != 0) || buf[0] != mdlGlobalComm.conFrameStart || buf[n - 1] != mdlGlobalComm.conFrameEnd)
                    {
                        rtn = mdlGlobalComm.WGCOMM_FRAMEINVALID;
                        continue;
                    }
                    // The 16-bit sum of the bytes between 7E and the checksum, stored low byte first.
                    long sum = 0;
                    for (int i = 1; i <= n - 4; i++)
                    {
                        sum += buf[i];
                    }
                    if ((sum % 0x10000) != buf[n - 3] + buf[n - 2] * 256)
                    {
                        rtn = mdlGlobalComm.WGCOMM_FRAMEINVALID;
                        continue;
                    }
                    // Bytes 1-4 are the serial and the function code; a reply to another command is skipped.
                    if (buf[1] == cmd[1] && buf[2] == cmd[2] && buf[3] == cmd[3] && buf[4] == cmd[4])
                    {
                        StringBuilder sb = new StringBuilder(n * 2);
                        for (int i = 0; i < n; i++)
                        {
                            sb.Append(buf[i].ToString("X2"));
                        }
                        replyHex = sb.ToString();
                        return mdlGlobalComm.WGCOMM_OK;
                    }
                }
            }
        }
    }
}
