// Stands in for the Wiegand2002 access controller that MachineDoor's Wiegand2002Processor (through its
// WgPacketShort) talks to over UDP in 64-byte packets, which cannot be had here. It listens on
// 127.0.0.1, keeps privileges (cards), swipe records, the read index, door settings, anti-passback
// and clock per controller serial in memory, and answers 0x54 (clear privileges), 0x56 (add a
// privilege by position), 0x20 (latest record), 0xB0 (record by index), 0xB4 / 0xB2 (get / set the
// index of the last record read), 0x30 (set clock), 0x80 (door control), 0x84 / 0x86 (set / get
// anti-passback); a controller set off the network (SetOffline) answers nothing. Packet layout of the
// controller's short packets: type 0x17, function (1 byte), 2 reserved, serial (4, low first), data
// (56); the reply echoes the first 8 bytes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.UdpController
{
    public class Wiegand2002Controller : ControllerHost<Wiegand2002Controller.Device>
    {
        public class Privilege { public long Card; public DateTime Begin, End; public byte[] Doors; }
        /// <summary>A stored swipe. Index counts from 1; InOut 1 in, 2 out; Valid when a privilege let the card through.</summary>
        public class Swipe { public int Index; public long Card; public DateTime Time; public int Door; public int InOut; public bool Valid; public int Reason; }

        private const long SpecialFlag = 0x55AAAA55;

        public class Device : ControllerState
        {
            public List<Privilege> Privileges = new List<Privilege>();
            public List<Privilege> Pending;
            public int PendingTotal;
            public readonly List<Swipe> Swipes = new List<Swipe>();
            public long ReadIndex;
            public readonly Dictionary<int, byte[]> DoorControl = new Dictionary<int, byte[]>();
            public byte AntiPassback;
            public bool Offline;
        }

        public Wiegand2002Controller(int port = 60000) : base(port) { }

        /// <summary>
        /// A card read at a door (1-4) as the controller logs it: it passes when the card holds a privilege for
        /// that door on that day (reason 1), else it is refused (reason 2). Returns the record's index.
        /// </summary>
        public int AddSwipe(long sn, long card, DateTime time, bool enter = true, int door = 1)
        {
            lock (devices)
            {
                Device dev = Get(sn);
                bool valid = dev.Privileges.Any(p => p.Card == card && p.Begin <= time.Date && time.Date <= p.End && door >= 1 && door <= 4 && p.Doors[door - 1] != 0);
                Swipe s = new Swipe { Index = dev.Swipes.Count + 1, Card = card, Time = time, Door = door, InOut = enter ? 1 : 2, Valid = valid, Reason = valid ? 1 : 2 };
                dev.Swipes.Add(s);
                return s.Index;
            }
        }

        public void SetOffline(long sn) { lock (devices) Get(sn).Offline = true; }

        public List<Privilege> Privileges(long sn) { lock (devices) return Get(sn).Privileges.ToList(); }
        public List<long> Cards(long sn) => Privileges(sn).Select(p => p.Card).ToList();
        public List<Swipe> Swipes(long sn) { lock (devices) return Get(sn).Swipes.ToList(); }
        /// <summary>Index of the last record marked read (0: none).</summary>
        public long ReadIndex(long sn) { lock (devices) return Get(sn).ReadIndex; }

        /// <summary>Applies the packet to the serial's state and builds the reply; null for no reply.</summary>
        protected override byte[] Answer(byte[] p)
        {
            if (p.Length != 64 || p[0] != 0x17) return null;
            int function = p[1];
            long sn = Num(p, 4, 4);
            Device dev = Get(sn);
            if (dev.Offline) return null;
            byte[] r = new byte[64];
            Array.Copy(p, r, 8);
            const int d = 8; // data offset in request and reply
            switch (function)
            {
                case 0x54:
                    if (Num(p, d, 4) != SpecialFlag) break;
                    dev.Privileges.Clear();
                    r[d] = 1;
                    break;
                case 0x56:
                    // card(4) begin(4 BCD) end(4 BCD) doors 1-4 (4), total(3) at 24, position(3) at 27.
                    // Position 1 starts a new table, which replaces the old one once position reaches total.
                    int total = (int)Num(p, d + 24, 3), pos = (int)Num(p, d + 27, 3);
                    if (pos == 1) { dev.Pending = new List<Privilege>(); dev.PendingTotal = total; }
                    if (dev.Pending == null || pos != dev.Pending.Count + 1 || total != dev.PendingTotal || pos > total)
                    {
                        dev.Pending = null;
                        r[d] = 0xE1;
                        break;
                    }
                    dev.Pending.Add(new Privilege { Card = Num(p, d, 4), Begin = Bcd(p, d + 4, false), End = Bcd(p, d + 8, false), Doors = p.Skip(d + 12).Take(4).ToArray() });
                    if (pos == total) { dev.Privileges = dev.Pending; dev.Pending = null; }
                    r[d] = 1;
                    break;
                case 0x20:
                    if (dev.Swipes.Count > 0) Record(r, dev.Swipes[dev.Swipes.Count - 1]);
                    break;
                case 0xB0:
                    long index = Num(p, d, 4);
                    if (index >= 1 && index <= dev.Swipes.Count) Record(r, dev.Swipes[(int)index - 1]);
                    break;
                case 0xB4:
                    Put(r, d, 4, dev.ReadIndex);
                    break;
                case 0xB2:
                    if (Num(p, d + 4, 4) != SpecialFlag) break;
                    dev.ReadIndex = Num(p, d, 4);
                    r[d] = 1;
                    break;
                case 0x30:
                    // century, year, month, day, hour, minute, second as BCD; the reply reads the clock back
                    DateTime t = Bcd(p, d, true);
                    dev.ClockOffset = t - DateTime.Now;
                    PutBcd(r, d, t);
                    break;
                case 0x80:
                    // door, control mode, open delay
                    dev.DoorControl[p[d]] = new[] { p[d + 1], p[d + 2] };
                    r[d] = p[d];
                    Array.Copy(dev.DoorControl[p[d]], 0, r, d + 1, 2);
                    break;
                case 0x84:
                    dev.AntiPassback = p[d];
                    r[d] = 1;
                    break;
                case 0x86:
                    r[d] = dev.AntiPassback;
                    break;
                default:
                    return null;
            }
            return r;
        }

        /// <summary>index(4) type(1 = card) passed(1) door(1) in 1 / out 2 (1) card(4) time(7 BCD) reason(1), from offset 8.</summary>
        private static void Record(byte[] r, Swipe s)
        {
            Put(r, 8, 4, s.Index);
            r[12] = 1;
            r[13] = (byte)(s.Valid ? 1 : 0);
            r[14] = (byte)s.Door;
            r[15] = (byte)s.InOut;
            Put(r, 16, 4, s.Card);
            PutBcd(r, 20, s.Time);
            r[27] = (byte)s.Reason;
        }

        private static long Num(byte[] b, int at, int len)
        {
            long v = 0;
            for (int i = len - 1; i >= 0; i--) v = v * 256 + b[at + i];
            return v;
        }

        private static void Put(byte[] b, int at, int len, long v)
        {
            for (int i = 0; i < len; i++) b[at + i] = (byte)(v >> (8 * i));
        }

        private static int Dec(byte b) => b / 16 * 10 + b % 16;

        private static byte ToBcd(int v) => (byte)(v / 10 % 10 * 16 + v % 10);

        /// <summary>BCD century, year, month, day (and hour, minute, second when withTime).</summary>
        private static DateTime Bcd(byte[] b, int at, bool withTime)
        {
            int year = Dec(b[at]) * 100 + Dec(b[at + 1]);
            return withTime
                ? new DateTime(year, Dec(b[at + 2]), Dec(b[at + 3]), Dec(b[at + 4]), Dec(b[at + 5]), Dec(b[at + 6]))
                : new DateTime(year, Dec(b[at + 2]), Dec(b[at + 3]));
        }

        private static void PutBcd(byte[] b, int at, DateTime t)
        {
            int[] v = { t.Year / 100, t.Year % 100, t.Month, t.Day, t.Hour, t.Minute, t.Second };
            for (int i = 0; i < 7; i++) b[at + i] = ToBcd(v[i]);
        }
    }
}
