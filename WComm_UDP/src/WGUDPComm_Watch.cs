/*
 * Runs a background thread that binds a UDP port, sends a two-byte greeting and then queues the
 * hex text of valid frames it receives. Datagrams of 34 or 38 bytes are kept if the start and end
 * markers and the 16-bit sum of bytes 1-30 match. Datagrams whose length is a multiple of 524 are
 * kept if the sum of bytes 1-520 matches, with no marker check. Callers take frames in arrival
 * order through getdata, and the listener thread and getdata share the queue under a lock on the
 * queue object. stopWatch ends the listener by interrupting its thread and closing the socket.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WComm_UDP
{
    [ComVisible(false)]
    internal class WGUDPComm_Watch
    {
        private int UDPListenPort;
        public bool bUDPListenStop = false;

        /// <summary>
        /// Longer datagrams that are exact multiples, such as 1048 bytes, are also accepted, but
        /// only their first 524 bytes are encoded and checked.
        /// </summary>
        private const long LARGEFRAME_SIZE = 524L;
        private long tmax = 0L;
        /// <summary>
        /// This unbound client is only a placeholder; the listener thread closes it and binds a new
        /// one.
        /// </summary>
        private UdpClient udpListenServer = new UdpClient();
        private Thread UDPListenThread;
        /// <summary>
        /// Holds frames as uppercase hex strings. It is locked on itself by both the listener
        /// thread and getdata.
        /// </summary>
        public Queue UDPQueue;
        public long watchTryInterval;
        /// <summary>
        /// A normal return only means the thread has started. Binding the port happens later on
        /// that thread.
        /// </summary>
        public WGUDPComm_Watch(int ipPort)
        {
            try
            {
                this.UDPListenPort = ipPort;
                this.UDPQueue = new Queue();
                this.UDPListenThread = new Thread(new ThreadStart(this.UDPListenProc));
                this.UDPListenThread.IsBackground = true;
                this.UDPListenThread.Start();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns 0 with the oldest queued frame, or -3 with "" when nothing is queued.
        /// </summary>
        public long getdata(ref string recString)
        {
            lock (this.UDPQueue)
            {
                if (this.UDPQueue.Count > 0)
                {
                    recString = Conversions.ToString(this.UDPQueue.Dequeue());
                    return 0L;
                }
            }
            recString = "";
            return -3L;
        }

        /// <summary>
        /// A tick is 100 ns, so 1 ms is 10,000 ticks. For example 100 ms gives 1,000,000.
        /// </summary>
        private long msToTicks(long ms)
        {
            return ((ms * 1000L) * 10L);
        }

        /// <summary>
        /// Closing the socket makes a Receive that is blocked on the listener thread throw. The
        /// thread's final catch absorbs that, which ends it.
        /// </summary>
        public void stopWatch()
        {
            try
            {
                if (this.UDPListenThread != null)
                {
                    this.UDPListenThread.Interrupt();
                }
                this.UDPListenThread = null;
                if (this.udpListenServer != null)
                {
                    this.udpListenServer.Close();
                }
                this.udpListenServer = null;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        private void UDPListenProc()
        {
            try
            {
                long calcSum;
                byte[] buffer = new byte[2];
                buffer[0] = 13;
                buffer[1] = 13;
                try
                {
                    try
                    {
                        // Receive replaces this endpoint with each sender's address; received
                        // frames are not filtered by sender.
                        IPEndPoint senderEP = new IPEndPoint(IPAddress.Parse("127.0.0.1"), this.UDPListenPort);
                        IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(WComm_Watch.greetIP), 60000);
                        // Binds the listen port on all interfaces. If the port is in use, the
                        // exception ends the thread and the outer catch swallows it, so no caller
                        // sees it. The constructor's unbound client is closed first, and a client
                        // bound after close asked to stop is closed at once, ending the thread.
                        if (this.udpListenServer != null)
                        {
                            this.udpListenServer.Close();
                        }
                        this.udpListenServer = new UdpClient(this.UDPListenPort);
                        if (this.bUDPListenStop)
                        {
                            this.udpListenServer.Close();
                        }
                        this.udpListenServer.Send(buffer, buffer.Length, remoteEP);

                        do
                        {
                            byte[] received;
                            string largeFrameHex;
                            string frameHex;
                            // Receive blocks until a datagram arrives, so the stop flag is seen
                            // only after the next datagram, or the loop ends when close makes
                            // Receive throw.
                            received = this.udpListenServer.Receive(ref senderEP);
                            int length = received.Length;
                            switch (length)
                            {
                                case 34:
                                case 38:
                                    frameHex = "";
                                    // For 38-byte datagrams only the first 34 bytes are encoded
                                    // and checked, and the last four are ignored.
                                    for (int i = 0; i <= 33; i++)
                                    {
                                        frameHex = frameHex + Conversion.Hex(received[i]).PadLeft(2, '0');
                                    }
                                    if ((received[33] == mdlGlobalComm.conFrameEnd) && (received[0] == mdlGlobalComm.conFrameStart))
                                    {
                                        calcSum = 0L;
                                        // The sum of bytes 1-30 is at most 30 * 255 = 7650, so it
                                        // needs no modulo. It is compared with byte 32 * 256 +
                                        // byte 31, low byte first, the layout CreateBstrCommand
                                        // builds.
                                        for (int j = 1; j <= 30; j++)
                                        {
                                            calcSum = received[j] + calcSum;
                                        }
                                        if (calcSum == (((received[32] * 256) + received[31])))
                                        {
                                            lock (this.UDPQueue)
                                            {
                                                this.UDPQueue.Enqueue(frameHex);
                                                // When an enqueue brings the count to 4097, the
                                                // whole queue is cleared, the new frame included.
                                                if (this.UDPQueue.Count > 4096)
                                                {
                                                    this.UDPQueue.Clear();
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                            // This check runs for every datagram, whatever the switch did. 34 and
                            // 38 are never multiples of 524, so a datagram is queued by at most
                            // one of the two branches.
                            if (((length > 0) && ((length % LARGEFRAME_SIZE) == 0L)))
                            {
                                largeFrameHex = "";
                                for (int i = 0; i <= 523; i++)
                                {
                                    largeFrameHex = largeFrameHex + Conversion.Hex(received[i]).PadLeft(2, '0');
                                }
                                long largeSum = 0L;
                                for (int j = 1; j <= 520; j++)
                                {
                                    largeSum = received[j] + largeSum;
                                }
                                // The sum of 520 bytes can reach 132600, so it is reduced modulo
                                // 0x10000 before it is compared with byte 522 * 256 + byte 521.
                                if ((largeSum % 0x10000) == ((received[522] * 256) + received[521]))
                                {
                                    lock (this.UDPQueue)
                                    {
                                        this.UDPQueue.Enqueue(largeFrameHex);
                                        if (this.UDPQueue.Count > 4096)
                                        {
                                            this.UDPQueue.Clear();
                                        }
                                    }
                                }
                            }
                        }
                        while (!this.bUDPListenStop);
                        this.udpListenServer.Close();
                    }
                    catch (Exception exception)
                    {
                        throw exception;
                    }
                }
                finally
                {
                    // Closes again on every exit. After stopWatch the field is null, and the
                    // resulting exception is ignored.
                    try
                    {
                        this.udpListenServer.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (ThreadInterruptedException exception)
            {
                throw exception;
            }
            catch (Exception)
            {
            }
        }
    }
}
