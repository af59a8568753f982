/*
 * Drives each door make's upload, download, clock sync and live-watch jobs end to end through
 * AttendanceService and MachineDoorFactory, against in-process device models on loopback
 * addresses. Every test first calls Open, which resets the test database, seeds 31 workers (30 on
 * site and one who has left) with the HardwareConfig rows, and returns a Door whose delegates read
 * and drive that make's device model. The assertions then compare what the device holds, or what
 * WorkerAttendance stores, with the seeded workers. A Door owns any UDP controller that Open
 * starts, so each test wraps it in using to release the port.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using AccessTcp;
using Com.FirstSolver.Splash;
using fuconginto;
using Stubs.UdpController;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor;
using SYNEVAN.Labor.MachineDoor.AopuConnector;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using SYNEVAN.Labor.MachineDoor.DoorWatch;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Labor.MgtService.HardwareService;
using WG3000_COMM.Core;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// The four door jobs of every make, through AttendanceService and MachineDoorFactory as the
    /// program joins them, against the stand-ins on 127.0.0.1. The door list comes from
    /// HardwareConfig rows: one worker-area door (serial 12345, "Gate A"); Hanvon adds its host.
    /// Uploads with a door that fails among them must report the failure.
    /// </summary>
    public class DoorTests
    {
        // BadSn/BadIp: a door off the network (WCommUdp: one that clears but takes no card)
        private const string Sn = "12345", Ip = "127.0.0.1", BadSn = "12399", BadIp = "127.0.0.2";
        /// <summary>
        /// Left (2001) is seeded as a worker who has left, and no test expects it on a door or in
        /// WorkerAttendance. Unknown (7777) has no WorkerMaster row, though the Hanvon host is
        /// given it as an employee.
        /// </summary>
        private const long Left = 2001, Unknown = 7777;
        // more than one Leisheng package of 25
        private static readonly List<long> OnSite = Enumerable.Range(1001, 30).Select(c => (long)c).ToList();

        /// <summary>
        /// Seven makes, so each theory over Makes runs seven times.
        /// </summary>
        public static IEnumerable<object[]> Makes = new[] { DoorType.WiegandDoor, DoorType.Aopu, DoorType.Wiegand2002, DoorType.WCommUdp,
            DoorType.Hanvon, DoorType.Leisheng, DoorType.FucongZJT100 }.Select(t => new object[] { t });

        /// <summary>
        /// Builds a factory for each make and keeps only the makes whose factory reports
        /// AllowDownloadRecord; only those run the download test.
        /// </summary>
        public static IEnumerable<object[]> Downloading = Makes.Where(m => new MachineDoorFactory((DoorType)m[0]).AllowDownloadRecord);

        /// <summary>
        /// One make's controller: the cards it holds, a swipe made on it, whether the read swipes
        /// are gone, its clock; Kept: a swipe made while the watch is stopped is stored once it runs again.
        /// </summary>
        private class Door : IDisposable
        {
            /// <summary>
            /// Extra milliseconds the watch test waits for this make's polling. Makes whose case
            /// leaves it at 0 get a plain 5000 ms timeout.
            /// </summary>
            public int Poll;
            public bool Kept;
            public Func<IEnumerable<long>> Cards;
            public Action<long, bool, DateTime> Swipe;
            /// <summary>
            /// Left null in the Aopu and Leisheng cases; only the download test calls it.
            /// </summary>
            public Func<bool> Cleared;
            public Func<DateTime> Clock;
            public Action Skew;
            /// <summary>
            /// Set only for the two UDP controllers that Open starts (Wiegand2002 and WCommUdp),
            /// and released by Dispose.
            /// </summary>
            public IDisposable Udp;

            public void Dispose() => Udp?.Dispose();
        }

        /// <summary>
        /// Seeds the database and the device model for one make, then fills in the Door delegates
        /// that reach that device.
        /// </summary>
        private static Door Open(DoorType type)
        {
            TestDatabase.Reset();
            // 31 workers: the 30 on-site ones and Left.
            foreach (long card in OnSite.Concat(new[] { Left }))
            {
                // Left gets CardStatus 1, CurrentStatus 2 and an ExitTime, while on-site workers
                // get 0, 1 and a null ExitTime.
                bool on = card != Left;
                TestDatabase.Execute("insert into WorkerMaster (WorkerName, IDCardType, IDCardNumber, CardNumber, CardStatus, CurrentStatus, Status, EntryTime, ExitTime) " +
                    "values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", "W" + card, 1, "ID" + card, card.ToString(), on ? 0 : 1, on ? 1 : 2, 1, "2024-01-01 08:00:00", on ? null : "2024-06-01 08:00:00");
                // Every worker, Left included, gets an enabled worker-area row (DoorAreaType 0)
                // with UploadFlag 0. Keeping Left off the door therefore cannot rest on these
                // rows.
                TestDatabase.Execute("insert into WorkerDoorArea (IDCardType, IDCardNumber, DoorAreaType, UploadFlag, Status) values (@p0, @p1, @p2, @p3, @p4)", 1, "ID" + card, 0, 0, 1);
            }
            const string config = "insert into HardwareConfig (HardwareType, HardwareSN, IsEnable, ConfigValue, InDate, IsHost) values (@p0, @p1, @p2, @p3, datetime('now'), @p4)";
            TestDatabase.Execute(config, (int)type, Sn, 1, "{\"IP\":\"" + Ip + "\",\"DeviceName\":\"Gate A\",\"DoorArea\":0}", 0);
            if (type == DoorType.Hanvon)
            {
                // The host row, serial 12346 at localhost with IsHost 1; the host-unreachable test
                // swaps it for an unreachable host.
                TestDatabase.Execute(config, (int)type, "12346", 1, "{\"IP\":\"localhost\",\"DeviceName\":\"Host\",\"DoorArea\":0}", 1);
            }

            var d = new Door();
            switch (type)
            {
                case DoorType.WiegandDoor:
                    var wg = WgDevice.Get(int.Parse(Sn));
                    lock (wg) wg.Swipes.Clear();
                    d.Cards = () => wg.Cards.Select(c => (long)c);
                    d.Swipe = (card, enter, t) => wg.Swipe((uint)card, enter);
                    d.Cleared = () => wg.Swipes.Count == 0;
                    d.Clock = () => wg.Clock;
                    d.Skew = () => wg.Clock = DateTime.Now.AddDays(-3);
                    break;
                case DoorType.Aopu:
                    var acs = AcsDevice.Get(Ip);
                    acs.SerialNo = Sn;
                    d.Cards = () => acs.Cards.Values.Select(c => (long)c.CardNo);
                    d.Swipe = (card, enter, t) => acs.Swipe((uint)card, enter);
                    d.Clock = () => acs.Clock;
                    d.Skew = () => acs.Clock = DateTime.Now.AddDays(-3);
                    break;
                case DoorType.Wiegand2002:
                    // The port comes from the Wiegand2002Port app setting of the test
                    // configuration.
                    var w2 = new Wiegand2002Controller(int.Parse(ConfigurationManager.AppSettings["Wiegand2002Port"]));
                    w2.Start();
                    d.Udp = w2;
                    // the controller has been read up to an earlier swipe
                    w2.AddSwipe(12345, Unknown, DateTime.Now.AddHours(-1));
                    new Wiegand2002Processor().SetReadRecord(1, GlobalData.DoorConfigs[0]);
                    // Serial 12399 is offline, so the extra door in the failing-upload test cannot
                    // be reached.
                    w2.SetOffline(long.Parse(BadSn));
                    d.Cards = () => w2.Cards(12345);
                    d.Swipe = (card, enter, t) => w2.AddSwipe(12345, card, t, enter);
                    // Counts as cleared once the read index has reached the number of swipes on
                    // serial 12345, including the earlier Unknown swipe.
                    d.Cleared = () => w2.ReadIndex(12345) == w2.Swipes(12345).Count;
                    d.Clock = () => w2.Clock(12345);
                    d.Skew = () => w2.SetClock(12345, DateTime.Now.AddDays(-3));
                    d.Poll = 2000;
                    break;
                case DoorType.WCommUdp:
                    // WCommUdpProcessor sends to port 60000
                    var wc = new WCommController(60000);
                    wc.Start();
                    d.Udp = wc;
                    wc.SetCapacity(long.Parse(BadSn), 0);
                    d.Swipe = (card, enter, t) => wc.AddSwipe(12345, card, t, enter);
                    d.Cards = () => wc.Cards(12345);
                    d.Cleared = () => wc.Swipes(12345).Count == 0;
                    d.Clock = () => wc.Clock(12345);
                    d.Skew = () => wc.SetClock(12345, DateTime.Now.AddDays(-3));
                    d.Poll = 4000;
                    break;
                case DoorType.Hanvon:
                    var face = FaceIdDevice.Get(Ip);
                    var host = FaceIdDevice.Get("localhost");
                    lock (face) face.Swipes.Clear();
                    // A record at 22:00 on the previous day (midnight minus two hours). Cleared
                    // requires every swipe before today to be gone, so a download must remove this
                    // record too.
                    face.AddRecord(1001, DateTime.Today.AddHours(-2));
                    // The host lists every card as an employee, Left and Unknown included.
                    foreach (long card in OnSite.Concat(new[] { Left, Unknown })) host.AddEmployee(card.ToString(), "W" + card);
                    // the terminal takes the first swipe of a day as entry
                    d.Swipe = (card, enter, t) => face.AddRecord(card, t);
                    d.Cards = () => face.Employees.Keys.Select(long.Parse);
                    d.Cleared = () => !face.Swipes.Any(s => s.Time < DateTime.Today);
                    d.Clock = () => face.Clock;
                    d.Skew = () => face.Clock = DateTime.Now.AddDays(-3);
                    d.Poll = 2000;
                    break;
                case DoorType.Leisheng:
                    var ls = TcpAcsDevice.Get(Ip);
                    d.Cards = () => ls.Cards.Keys;
                    d.Swipe = (card, enter, t) => ls.Swipe(card, enter);
                    d.Clock = () => ls.Clock;
                    d.Skew = () => ls.Clock = DateTime.Now.AddDays(-3);
                    break;
                case DoorType.FucongZJT100:
                    var fc = FcDevice.Get(Ip);
                    lock (fc) fc.Swipes.Clear();
                    new FCinfo().reset(Ip);
                    d.Cards = () => fc.Cards.Keys;
                    d.Swipe = (card, enter, t) => fc.Swipe(card, enter, t);
                    d.Cleared = () => fc.Swipes.Count == 0;
                    d.Clock = () => fc.Clock;
                    d.Skew = () => fc.Clock = DateTime.Now.AddDays(-3);
                    d.Poll = 2000;
                    // Only this make stores a swipe made while the watch was stopped, so the watch
                    // test expects one more row for it.
                    d.Kept = true;
                    break;
            }
            return d;
        }

        /// <summary>
        /// An extra door named Gate B, not a host unless asked; tests use it to add unreachable or
        /// second doors to a config list.
        /// </summary>
        private static HardwareConfig Config(string sn, string ip, YesOrNo host = YesOrNo.否) =>
            new HardwareConfig { HardwareSN = sn, IsHost = host, HardwareConfigValue = new HardwareConfigValue { IP = ip, DeviceName = "Gate B" } };

        /// <summary>
        /// Drops the fraction of a second: 08:00:05.750 becomes 08:00:05, so t and the swipes one
        /// second apart fall on whole seconds.
        /// </summary>
        private static DateTime Second(DateTime t) => t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond));

        private static long Stored(string where = "1=1", params object[] values) => (long)TestDatabase.Scalar("select count(*) from WorkerAttendance where " + where, values);

        [Theory, MemberData(nameof(Makes))]
        public void Door_UploadToDoorPutsExactlyTheOnSiteCards(DoorType type)
        {
            using (Door d = Open(type))
            {
                DoorUploadResult result = AttendanceService.UploadToDoor();

                // ErrorMsg is passed as the assertion message.
                Assert.True(result.Success, result.ErrorMsg);
                // Sorting makes the device's order irrelevant, while equality still fails on Left,
                // on a missing card or on a duplicate.
                Assert.Equal(OnSite, d.Cards().OrderBy(c => c));
            }
        }

        [Theory, MemberData(nameof(Makes))]
        public void Door_UploadFailsWhenAnEarlierDoorFailsThoughALaterSucceeds(DoorType type)
        {
            using (Door d = Open(type))
            {
                var configs = new[] { Config(BadSn, type == DoorType.WCommUdp ? Ip : BadIp) }.Concat(GlobalData.DoorConfigs).ToList();

                // Calls the factory directly with card 1001 only.
                DoorUploadResult result = new MachineDoorFactory(type).UploadFunction(configs, new List<long> { 1001 });

                Assert.False(result.Success);
                // The later, working door still received 1001, even though the overall result is
                // false.
                Assert.Equal(new[] { 1001L }, d.Cards());
            }
        }

        [Fact]
        public void Door_HanvonUploadFailsWhenItsHostIsUnreachable()
        {
            using (Open(DoorType.Hanvon))
            {
                AttendanceService.UploadToDoor(); // leaves an export of the host's employees
                var configs = GlobalData.DoorConfigs.Where(c => c.IsHost == YesOrNo.否).Concat(new[] { Config(BadSn, BadIp, YesOrNo.是) }).ToList();

                Assert.False(new MachineDoorFactory(DoorType.Hanvon).UploadFunction(configs, OnSite).Success);
            }
        }

        [Fact]
        public void Door_LeishengControllerUnreachableAtFirstTakesALaterUpload()
        {
            using (Open(DoorType.Leisheng))
            {
                var late = new List<HardwareConfig> { Config("12398", "127.0.0.3") };
                var factory = new MachineDoorFactory(DoorType.Leisheng);

                Assert.False(factory.UploadFunction(late, OnSite).Success);
                TcpAcsDevice.Get("127.0.0.3");
                Assert.True(factory.UploadFunction(late, OnSite).Success);
            }
        }

        [Fact]
        public void Door_Wiegand2002ReadsTheControllerItIsAskedFor()
        {
            using (Door d = Open(DoorType.Wiegand2002))
            {
                var p = new Wiegand2002Processor();
                // A second controller, serial 12346, on the same IP as the seeded door.
                HardwareConfig other = Config("12346", Ip);

                Assert.Empty(p.DownloadRecord(new List<HardwareConfig> { other })); // no swipes yet
                ((Wiegand2002Controller)d.Udp).AddSwipe(12346, 1002, DateTime.Now);
                // Reading the seeded door (serial 12345) in between must not divert the next read
                // of 12346 to 12345.
                p.GetLastIndex(GlobalData.DoorConfigs[0]);
                // Index 0 of controller 12346 is the swipe just added.
                Assert.Equal(1002, p.GetRecordByIndex(other, 0).f_CardNO);
            }
        }

        [Theory, MemberData(nameof(Downloading))]
        public void Door_DownloadFromDoorStoresValidSwipesOfKnownCardsAndClearsThem(DoorType type)
        {
            using (Door d = Open(type))
            {
                AttendanceService.UploadToDoor();
                // Thirty seconds back and truncated to a whole second, so all four swipes, one
                // second apart, stay in the past.
                DateTime t = Second(DateTime.Now.AddSeconds(-30));
                d.Swipe(1001, true, t);
                d.Swipe(1001, false, t.AddSeconds(1));
                // Left and Unknown each swipe in, and neither may be stored.
                d.Swipe(Left, true, t.AddSeconds(2));
                d.Swipe(Unknown, true, t.AddSeconds(3));

                List<WorkerAttendance> stored = AttendanceService.DownloadFromDoor();

                // Only 1001's two swipes survive: check-in first, then check-out.
                Assert.Equal(new[] { CheckType.CheckIn, CheckType.CheckOut }, stored.OrderBy(a => a.CheckTime).Select(a => a.CheckType).ToArray());
                Assert.All(stored, a => Assert.Equal(("W1001", "Gate A"), (a.WorkerName, a.CheckChannel)));
                // No other row was written.
                Assert.Equal(2, Stored());
                Assert.True(d.Cleared());
            }
        }

        [Theory, MemberData(nameof(Makes))]
        public void Door_SyncTimeSetsTheDeviceClockToNow(DoorType type)
        {
            using (Door d = Open(type))
            {
                // Sets the device clock three days back.
                d.Skew();

                Assert.True(new MachineDoorFactory(type).SyncTime(GlobalData.DoorConfigs.First(c => c.HardwareSN == Sn)));
                // Within three seconds of now, either way.
                Assert.InRange((d.Clock() - DateTime.Now).TotalSeconds, -3, 3);
            }
        }

        [Theory, MemberData(nameof(Makes))]
        public void Door_WatchStoresSwipesUntilStoppedAndAgainAfterRestart(DoorType type)
        {
            using (Door d = Open(type))
            {
                AttendanceService.UploadToDoor();
                var factory = new MachineDoorFactory(type);
                DateTime t = Second(DateTime.Now.AddSeconds(-10));
                // Waits up to Poll + 5000 ms for a condition to hold.
                Func<Func<bool>, bool> wait = done => SpinWait.SpinUntil(done, d.Poll + 5000);

                factory.StartWatch(GlobalData.WorkerAreaDoorConfigs, AttendanceService.RealTimeSave);
                bool watching = true;
                try
                {
                    // another subscriber leaving does not stop the watch
                    DoorWatchHelper.MachineDoorHandler other = rec => { };
                    factory.StartWatch(GlobalData.WorkerAreaDoorConfigs, other);
                    factory.StopWatch(other);
                    d.Swipe(1001, true, t);
                    Assert.True(wait(() => Stored() == 1), "a swipe while watching");

                    factory.StopWatch(AttendanceService.RealTimeSave);
                    watching = false;
                    Thread.Sleep(1500); // a poll already under way when the watch stops still finishes
                    d.Swipe(1002, true, t.AddSeconds(1));
                    // A full poll plus 1.5 s with the watch stopped; 1002's swipe must not be
                    // stored in that time.
                    Thread.Sleep(d.Poll + 1500);
                    Assert.Equal(1, Stored());

                    factory.StartWatch(GlobalData.WorkerAreaDoorConfigs, AttendanceService.RealTimeSave);
                    watching = true;
                    d.Swipe(1001, false, t.AddSeconds(2));
                    // For Kept makes the 1002 swipe is now stored as well, giving 3 rows;
                    // otherwise there are 2.
                    Assert.True(wait(() => Stored() == (d.Kept ? 3 : 2)), "a swipe after StartWatch again");
                    // Check-ins with a non-empty channel: 1001's, plus 1002's for Kept makes.
                    Assert.Equal(d.Kept ? 2 : 1, Stored("CheckType = @p0 and CheckChannel != @p1", (int)CheckType.CheckIn, ""));
                    Assert.Equal(1, Stored("CheckType = @p0", (int)CheckType.CheckOut));
                }
                finally
                {
                    // The watch is stopped only if it is still running, so a failed assert does
                    // not leave it polling.
                    if (watching) factory.StopWatch(AttendanceService.RealTimeSave);
                }
            }
        }
    }
}
