// Stands in for the access controller that WComm_UDP (WComm_Operate.udp_comm) and MachineDoor's
// WCommUdpProcessor talk to over UDP in 34-byte frames, which cannot be had here. It listens on
// 127.0.0.1, keeps privileges (cards), swipe records and clock per controller serial in memory,
// and answers 9310 (clear privileges), 9B10 (add privilege), 8110 (run info with the record at an
// index), 8E10 (delete the oldest records) and 8B10 (set clock). It can also push frames to a
// listening port, as a controller does to WComm_Watch. A controller whose privilege table is full
// (SetCapacity) gives no reply to 9B10. Frame layout as the callers build it:
// 7E, serial (2 bytes, low first), function code (2), data (26), sum of bytes 1-30 (2, low first), 0D.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Stubs.UdpController
{
    public class WCommController : ControllerHost<WCommController.Device>
    {
        public class Privilege { public int Index; public long Card; public int Door; public DateTime Begin, End; public long Pin; }
        public class Swipe { public long Card; public DateTime Time; public int Status; }

        public class Device : ControllerState
        {
            public readonly List<Privilege> Privileges = new List<Privilege>();
            public readonly List<Swipe> Swipes = new List<Swipe>();
            public int Capacity = int.MaxValue;
        }

        public WCommController(int port = 60000) : base(port) { }

        /// <summary>
        /// A swipe stored by the controller. status: 0 in, 1 out (as WCommUdpProcessor reads it) when a privilege
        /// holds the card on that day; else refused, 4 in, 5 out.
        /// </summary>
        public void AddSwipe(long sn, long card, DateTime time, bool enter = true)
        {
            lock (devices)
            {
                Device dev = Get(sn);
                bool valid = dev.Privileges.Any(p => p.Card == card && p.Begin <= time.Date && time.Date <= p.End);
                dev.Swipes.Add(new Swipe { Card = card, Time = time, Status = (enter ? 0 : 1) + (valid ? 0 : 4) });
            }
        }

        /// <summary>A privilege for the card at door 1 with no date limits, as a card table already on the controller.</summary>
        public void AddCard(long sn, long card)
        {
            lock (devices) Get(sn).Privileges.Add(new Privilege { Index = Get(sn).Privileges.Count + 1, Card = card, Door = 1, Begin = DateTime.MinValue, End = DateTime.MaxValue });
        }

        /// <summary>How many privileges the controller holds at most.</summary>
        public void SetCapacity(long sn, int capacity) { lock (devices) Get(sn).Capacity = capacity; }

        public List<Privilege> Privileges(long sn) { lock (devices) return Get(sn).Privileges.ToList(); }
        public List<long> Cards(long sn) => Privileges(sn).Select(p => p.Card).Distinct().ToList();
        public List<Swipe> Swipes(long sn) { lock (devices) return Get(sn).Swipes.ToList(); }

        /// <summary>Sends one frame from this controller to 127.0.0.1:toPort (data up to 26 bytes).</summary>
        public void SendFrame(int toPort, long sn, int function, byte[] data)
        {
            byte[] f = Frame(sn, function, data);
            using (UdpClient c = new UdpClient()) c.Send(f, f.Length, new IPEndPoint(IPAddress.Loopback, toPort));
        }

        /// <summary>Checks the frame, applies it to the serial's state and builds the reply; null for no reply.</summary>
        protected override byte[] Answer(byte[] f)
        {
            if (f.Length != 34 || f[0] != 0x7E || f[33] != 0x0D) return null;
            int sum = 0;
            for (int i = 1; i <= 30; i++) sum += f[i];
            if (sum != f[31] + f[32] * 256) return null;
            long sn = f[1] + f[2] * 256;
            int function = f[3] * 256 + f[4];
            byte[] d = f.Skip(5).Take(26).ToArray();
            Device dev = Get(sn);
            byte[] r = new byte[26];
            switch (function)
            {
                case 0x9310:
                    dev.Privileges.Clear();
                    break;
                case 0x9B10:
                    // index(2) card(3) door(1) begin(2) end(2) privilege(1) pin(3) status(4)
                    int index = d[0] + d[1] * 256;
                    if (dev.Privileges.Count(p => p.Index != index) >= dev.Capacity) return null;
                    dev.Privileges.RemoveAll(p => p.Index == index);
                    dev.Privileges.Add(new Privilege { Index = index, Card = Card(d, 2), Door = d[5], Begin = Ymd(d[6], d[7]), End = Ymd(d[8], d[9]), Pin = d[11] + (d[12] << 8) + (d[13] << 16) });
                    break;
                case 0x8110:
                    r = RunInfo(dev, d[0] + (d[1] << 8) + (d[2] << 16));
                    break;
                case 0x8E10:
                    long n = BitConverter.ToUInt32(d, 0);
                    dev.Swipes.RemoveRange(0, (int)Math.Min(n, dev.Swipes.Count));
                    break;
                case 0x8B10:
                    // yy MM dd weekday HH mm ss, each as two decimal digits in a byte
                    DateTime t = new DateTime(2000 + Dec(d[0]), Dec(d[1]), Dec(d[2]), Dec(d[4]), Dec(d[5]), Dec(d[6]));
                    dev.ClockOffset = t - DateTime.Now;
                    break;
                default:
                    return null;
            }
            return Frame(sn, function, r);
        }

        /// <summary>
        /// clock(7) at 0, record count (20 bits) at 7, privilege count (bits 16-19 in the high half
        /// of byte 9, low 16 at 10), the record at 12 (FF when index is past the end),
        /// door status (high half) and button status (low half) at 21, error number at 23.
        /// </summary>
        private byte[] RunInfo(Device dev, int index)
        {
            byte[] r = new byte[26];
            DateTime now = DateTime.Now + dev.ClockOffset;
            int[] clock = { now.Year % 100, now.Month, now.Day, (int)now.DayOfWeek, now.Hour, now.Minute, now.Second };
            for (int i = 0; i < 7; i++) r[i] = (byte)(clock[i] / 10 * 16 + clock[i] % 10);
            int count = dev.Swipes.Count, privileges = dev.Privileges.Count;
            r[7] = (byte)count; r[8] = (byte)(count >> 8); r[9] = (byte)(((count >> 16) & 0xF) | ((privileges >> 16) & 0xF) << 4);
            r[10] = (byte)privileges; r[11] = (byte)(privileges >> 8);
            if (index < count)
            {
                Swipe s = dev.Swipes[index];
                long low = s.Card % 100000;
                r[12] = (byte)low; r[13] = (byte)(low >> 8); r[14] = (byte)(s.Card / 100000); r[15] = (byte)s.Status;
                // date YMDL, YMDH (odd second in bit 7), time HMSL, HMSH
                DateTime t = s.Time;
                r[16] = (byte)(t.Month % 8 * 32 + t.Day);
                r[17] = (byte)(t.Year % 100 * 2 + t.Month / 8 + (t.Second % 2) * 128);
                r[18] = (byte)(t.Minute % 8 * 32 + t.Second / 2);
                r[19] = (byte)(t.Hour * 8 + t.Minute / 8);
            }
            else
            {
                for (int i = 12; i < 20; i++) r[i] = 0xFF;
            }
            return r;
        }

        private static byte[] Frame(long sn, int function, byte[] data)
        {
            byte[] f = new byte[34];
            f[0] = 0x7E; f[1] = (byte)sn; f[2] = (byte)(sn >> 8); f[3] = (byte)(function >> 8); f[4] = (byte)function;
            Array.Copy(data, 0, f, 5, Math.Min(data.Length, 26));
            int sum = 0;
            for (int i = 1; i <= 30; i++) sum += f[i];
            f[31] = (byte)sum; f[32] = (byte)(sum >> 8); f[33] = 0x0D;
            return f;
        }

        /// <summary>Low 16 bits little-endian plus the next byte times 100000.</summary>
        private static long Card(byte[] d, int at) => d[at] + d[at + 1] * 256 + d[at + 2] * 100000L;

        /// <summary>YMDL, YMDH: year*2 + month/8, month%8*32 + day.</summary>
        private static DateTime Ymd(byte ymdl, byte ymdh) => new DateTime(2000 + (ymdh & 127) / 2, (ymdh & 1) * 8 + ymdl / 32, ymdl % 32);

        private static int Dec(byte b) => b / 16 * 10 + b % 16;
    }
}
