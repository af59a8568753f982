/*
 * Tests the controller communication library WComm_UDP in three parts: frame building and field
 * encoding in WComm_Operate, the request and reply exchange of udp_comm against a stub controller
 * on loopback, and the WComm_Watch listener that queues frames pushed to it. Frames travel as hex
 * strings. CreateBstrCommand builds them and the Get...FromRunInfo readers decode them field by
 * field, so a test can build a reply locally and parse it back. WComm_Watch.greetIP and
 * WComm_Tools.isSqlServer are static, so the tests that depend on them set them before use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Stubs.UdpController;
using WComm_UDP;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    public class WCommUdpTests
    {
        /// <summary>
        /// Asks the OS for a free loopback port by binding to port 0. It reads back the port
        /// chosen, then releases the socket so the listener under test can bind there.
        /// </summary>
        private static int FreePort()
        {
            using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        [Fact]
        public void WCommUdp_BuildsAndDecodesFrames()
        {
            // A frame is 7E, two serial bytes, two command bytes, data zero-padded to 26 bytes (52
            // hex digits), a two-byte checksum and 0D, all written as uppercase hex.
            WComm_Operate op = new WComm_Operate();
            // serial 0x1A2B goes low byte first; checksum 2B+1A+93+10 = 0xE8, low byte first
            Assert.Equal("7E2B1A9310" + new string('0', 52) + "E800" + "0D", op.CreateBstrCommand(0x1A2B, "9310"));
            // a serial below 0x1000 still fills its two bytes: 100 = 0x0064; checksum 64+00+93+10 = 0x107
            Assert.Equal("7E64009310" + new string('0', 52) + "0701" + "0D", op.CreateBstrCommand(100, "9310"));
            Assert.Equal("393001", op.CardToStrHex(112345));            // 1 * 0x10000 + 12345
            // 123456 = 0x01E240, written low byte first in three bytes: 40 E2 01.
            Assert.Equal("40E201", op.NumToStrHex(123456, 3));
            // StrHexToNum reads the same low-byte-first order back.
            Assert.Equal(123456, op.StrHexToNum("40E201"));
            Assert.Equal("9F3B", op.MSDateYmdToWCDateYmd("2029-12-31"));  // YMDL 4*32+31, YMDH 29*2+1
            Assert.Equal("AF6D", op.MSDateHmsToWCDateHms("13:45:30"));    // HMSL 5*32+15, HMSH 13*8+5
            // The four bytes are the date pair followed by the time pair, each decoded the way the
            // two calls above encode it.
            Assert.Equal("2029-12-31 13:45:30", op.WCDateToMSDate("9F3BAF6D"));

            // run info: clock 25-06-15 (wd 00) 09:30:05, 3 records, 8 privileges, record card 112345
            // status 2 at 2024-03-10 08:15:20, door status 5 / button 2, error 7
            string info = op.CreateBstrCommand(0x1A2B, "8110" + "25061500093005" + "030000" + "0800" + "393001026A30EA41" + "00520007");
            // The serial is read from the frame header, not from the data.
            Assert.Equal(0x1A2B, op.GetSNFromRunInfo(info));
            Assert.Equal("2025-06-15 09:30:05", op.GetClockTimeFromRunInfo(info));
            Assert.Equal(3, op.GetCardRecordCountFromRunInfo(info));
            Assert.Equal(8, op.GetPrivilegeNumFromRunInfo(info));
            long card = 0, status = 0;
            // Returns the swipe time and fills card and status through the ref arguments.
            Assert.Equal("2024-03-10 08:15:20", op.GetSwipeDateFromRunInfo(info, ref card, ref status));
            Assert.Equal((112345L, 2L), (card, status));
            // Door status 5 is binary 101, so doors 1 and 3 read 1 and door 2 reads 0.
            Assert.Equal(new long[] { 1, 0, 1 }, new[] { op.GetDoorStatusFromRunInfo(info, 1), op.GetDoorStatusFromRunInfo(info, 2), op.GetDoorStatusFromRunInfo(info, 3) });
            // Button status 2 is binary 010, so button 2 reads 1.
            Assert.Equal(1, op.GetButtonStatusFromRunInfo(info, 2));
            Assert.Equal(7, op.GetErrorNoFromRunInfo(info));
        }

        [Fact]
        public void WCommUdp_UdpCommExchangesWithController()
        {
            const long sn = 0x1A2B;
            WComm_Operate op = new WComm_Operate();
            int port;
            // WCommController is a stub controller; port 0 lets it pick a free port, which is read
            // back through Port.
            using (WCommController c = new WCommController(0))
            {
                c.Start();
                port = c.Port;
                c.AddSwipe(sn, 112345, new DateTime(2024, 3, 10, 8, 15, 21), false); // no privilege: refused exit, status 5
                // udp_comm sends the frame and returns the reply frame as hex, setting ErrCode to
                // 0 on success.
                string reply = op.udp_comm(op.CreateBstrCommand(sn, "8110" + op.NumToStrHex(0, 3)), "127.0.0.1", port);
                Assert.Equal(0, op.ErrCode);
                long card = 0, status = 0;
                Assert.Equal("2024-03-10 08:15:21", op.GetSwipeDateFromRunInfo(reply, ref card, ref status));
                // The stub answers with its own serial and a record count of 1 for the one swipe
                // added.
                Assert.Equal((112345L, 5L, sn, 1L), (card, status, op.GetSNFromRunInfo(reply), op.GetCardRecordCountFromRunInfo(reply)));
            }

            // No controller: four attempts of 1 s each, then the failure code.
            Stopwatch sw = Stopwatch.StartNew();
            // The port still belongs to the disposed stub, so nothing replies and the result is an
            // empty string.
            Assert.Equal("", op.udp_comm(op.CreateBstrCommand(sn, "8110" + op.NumToStrHex(0, 3)), "127.0.0.1", port));
            Assert.Equal(-53, op.ErrCode);
            // 3900 ms leaves 100 ms of slack below four full one-second waits.
            Assert.True(sw.ElapsedMilliseconds >= 3900, sw.ElapsedMilliseconds.ToString());

            // A command that awaits no reply (isWaitBack) succeeds once sent.
            sw.Restart();
            Assert.Equal("", op.udp_comm(op.CreateBstrCommand(sn, "0D11"), "127.0.0.1", port));
            Assert.Equal(0, op.ErrCode);
            // Well under one wait period, which shows no reply was awaited.
            Assert.True(sw.ElapsedMilliseconds < 900);
        }

        [Fact]
        public void WCommUdp_WatchQueuesPushedFramesInOrder()
        {
            // greetIP is static, so each listener test sets it before starting a watch.
            WComm_Watch.greetIP = "127.0.0.1";
            WComm_Operate op = new WComm_Operate();
            int port = FreePort();
            WComm_Watch watch = new WComm_Watch();
            using (WCommController c = new WCommController(0))
            {
                // start returns 0 on success.
                Assert.Equal(0, watch.start(port));
                Thread.Sleep(500); // the listener binds on its own thread
                c.Start();
                // Both frames go to the watch port from the stub's socket, each with its own
                // serial and command.
                c.SendFrame(port, 0x1A2B, 0x8110, new byte[] { 0x25, 0x06, 0x15 });
                c.SendFrame(port, 0x1A2C, 0x9310, new byte[0]);
                // Gives the listener time to queue both frames before the stub is disposed.
                Thread.Sleep(500);
            }
            // getdata hands back whole frames, oldest first, as the same hex strings that
            // CreateBstrCommand builds.
            Assert.Equal(op.CreateBstrCommand(0x1A2B, "8110250615"), watch.getdata());
            Assert.Equal(op.CreateBstrCommand(0x1A2C, "9310"), watch.getdata());
            // With the queue empty, getdata returns an empty string and sets ErrCode to -3.
            Assert.Equal("", watch.getdata());
            Assert.Equal(-3, watch.ErrCode);
            Assert.Equal(0, watch.close());
        }

        [Fact]
        public void WCommUdp_WatchKeepsEveryFrameWhilePolled()
        {
            // A controller pushes frames from its one socket while this thread reads them with
            // getdata, staying 25 to 50 frames behind so that reading and queueing overlap.
            const int frames = 20000;
            WComm_Watch.greetIP = "127.0.0.1";
            WComm_Operate op = new WComm_Operate();
            List<string> sent = new List<string>();
            // Each frame carries its index in four data bytes, so every frame differs and any
            // reordering shows in the final comparison.
            for (int i = 0; i < frames; i++) sent.Add(op.CreateBstrCommand(0x1A2B, "8110" + op.NumToStrHex(i, 4)));
            List<string> got = new List<string>();
            int read = 0, pushed = 0;
            // One socket sends everything, as one controller would.
            using (UdpClient controller = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = FreePort();
                WComm_Watch watch = new WComm_Watch();
                Assert.Equal(0, watch.start(port));
                Thread.Sleep(500); // the listener binds on its own thread
                Thread push = new Thread(() =>
                {
                    for (int i = 0; i < frames; i++)
                    {
                        while (i - Volatile.Read(ref read) > 50) Thread.Sleep(0);
                        byte[] f = WComm_Tools.ConvertStringToByteArrayHex(sent[i]);
                        controller.Send(f, f.Length, new IPEndPoint(IPAddress.Loopback, port));
                        // read and pushed are shared between the two threads only through Volatile
                        // reads and writes.
                        Volatile.Write(ref pushed, i + 1);
                    }
                }) { IsBackground = true };
                push.Start();
                Stopwatch sw = Stopwatch.StartNew();
                // The 15 s limit ends the loop if frames go missing, so the final comparison
                // reports the gap instead of the test hanging.
                while (got.Count < frames && sw.ElapsedMilliseconds < 15000)
                {
                    int ahead = Volatile.Read(ref pushed);
                    // Until the last frame is pushed, reading pauses while fewer than 25 unread
                    // frames are outstanding.
                    if (ahead < frames && got.Count > ahead - 25) continue;
                    string frame = watch.getdata();
                    // A poll of an empty queue sets a nonzero ErrCode and is not counted.
                    if (watch.ErrCode == 0)
                    {
                        got.Add(frame);
                        Volatile.Write(ref read, got.Count);
                    }
                }
                Assert.Equal(0, watch.close());
            }
            // Comparing the whole list checks that no frame was lost, duplicated or reordered.
            Assert.Equal(sent, got);
        }

        [Fact]
        public void WCommUdp_PrepareStrQuotesDateText()
        {
            // With isSqlServer set, PrepareStr wraps date text in CONVERT( datetime, ...) and
            // doubles the apostrophe inside the quotes. The finally block resets the static flag
            // so other tests keep the default.
            WComm_Tools.isSqlServer = true;
            try
            {
                // date text as typed, with the year shortened by an apostrophe
                Assert.Equal("CONVERT( datetime, '1 May ''24')", WComm_Tools.PrepareStr("1 May '24", true));
            }
            finally
            {
                WComm_Tools.isSqlServer = false;
            }
        }
    }
}
