/*
 * NUnit tests that run LeiShengProcess against a real controller on the local network, so they
 * pass only when that device is reachable. SyncTime asserts that the clock update succeeded;
 * AddCards uploads a small card list and times it.
 */
using System.Collections.Generic;
using NUnit.Framework;

using System.Diagnostics;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;

namespace SYNEVAN.Labor.MachineDoor
{
    [TestFixture]
    public class Test
    {
        [Test]
        public void SyncTime()
        {
            // Opens a fixed folder in Windows Explorer before the test proceeds; it does not
            // affect the assertion.
            Process.Start("explorer.exe", @"C:\work\src\MELLETRO\LaoWu\03_Code\01_SourceCode\LaborProjectMgt\Output\debug\Application");

            #region MyRegion

            LeiShengProcess leiSheng = new LeiShengProcess();

            HardwareConfig hardware = new HardwareConfig
            {
                HardwareSN = "N16118",
                HardwareConfigValue = new HardwareConfigValue
                {
                    IP = "192.168.0.118"
                }
            };

            bool  b = leiSheng.SyncTime(hardware);
            Assert.IsTrue(b);
            #endregion
        }

        [Test]
        public void AddCards()
        {
            LeiShengProcess leiSheng = new LeiShengProcess();

            HardwareConfig hardware = new HardwareConfig
            {
                HardwareSN = "N16118",
                HardwareConfigValue = new HardwareConfigValue
                {
                    IP = "192.168.0.118"
                }
            };

            var lstHardware = new List<HardwareConfig>()
            {
                hardware
            };
            List<long> lstCards = new List<long>();
            int cards = 1340;
            // Adds three consecutive numbers: 1340, 1341 and 1342.
            for (int i = 0; i < 3; i++)
            {
                lstCards.Add(cards);
                cards++;
            }

            // 批量上传人员
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Nothing is asserted, so this test fails only if UploadFunction throws; the elapsed
            // milliseconds are read but not checked.
            var result = leiSheng.UploadFunction(lstHardware, lstCards);
            sw.Stop();
            var time = sw.ElapsedMilliseconds;
        }
    }
}
