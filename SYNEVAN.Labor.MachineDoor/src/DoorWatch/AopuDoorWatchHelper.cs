/*
 * Turns push events from each configured controller into swipe records. StartWatch attaches one
 * handler per controller connection, and that handler filters card-swipe events, builds a
 * SwipeRecord and passes it to DoMachineDoorChanged. For controllers with anti-passback, a
 * card-status change reported by one controller is copied to the client of every configured
 * controller. StartWatch fills the list field that StopService later walks, so StopService does
 * nothing before StartWatch has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Common;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.AopuConnector;

namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    /// <summary>
    /// Push-based watcher: controllers raise events, so there is no timer; StopService detaches
    /// the event handler once no handler is subscribed.
    /// </summary>
    public class AopuDoorWatchHelper : DoorWatchHelper
    {
        public override void StopService()
        {
            // Detaching happens only when no handler remains on the base class's change event, so
            // another subscriber keeps the push feed alive.
            if (list == null || HasEventMachineDoorChanged()) return;
            foreach (var hardwareConfig in list)
                AopuInstance.GetOpenedTcpipObject(hardwareConfig).OnEventHandler -= AopuDoorWatchHelper_OnEventHandler;
        }

        private List<HardwareConfig> list;
        private static AcsTcpClass tcpipObj;

        public const byte EventType_InvalidCard = 1;//无效卡 
        public const byte EType_InvalidTimeZone = 3; //无效时间段
        public const byte EventType_In = 10;//进门         
        public const byte EventType_Out = 11; //出门

        protected override void StartWatch()
        {
            list = HardwareConfigs;
            if (!list.Any())
            {
                return;
            }
            foreach (var hardwareConfig in list)
            {
                tcpipObj = AopuInstance.GetOpenedTcpipObject(hardwareConfig);
                // Removing before adding keeps one subscription per connection when StartWatch
                // runs again on a reused opened object, because removing a handler that is not
                // attached does nothing.
                tcpipObj.OnEventHandler -= AopuDoorWatchHelper_OnEventHandler;
                tcpipObj.OnEventHandler += AopuDoorWatchHelper_OnEventHandler;

                if (hardwareConfig.AntiPassback)
                {
                    // The status is written back to every configured controller, including the one
                    // that reported it, so all of them hold the same status for that card index.
                    tcpipObj.CardStateChanged += (data) =>
                    {
                        foreach (var config in list.AsParallel())
                        {
                            var client = AopuInstance.GetOpenedTcpipObject(config);
                            client.SetCardStatus(data.CardIndex, data.CardStatus);
                        }
                    };
                }
            }
        }

        private void AopuDoorWatchHelper_OnEventHandler(
         byte EType, DateTime Datetime, byte Second, byte Minute, byte Hour, byte Day, byte Month, int Year,
         byte DoorStatus, byte Ver, byte FuntionByte, bool Online, byte CardsofPackage, uint CardNo,
         byte Door, byte EventType, UInt16 CardIndex, byte CardStatus, byte reader, string SerialNo,
         out bool OpenDoor, out bool Ack, string ControllerSN)
        {
            // Both out values are set before any early return, so the event is always acknowledged
            // and this handler never asks the controller to open the door.
            OpenDoor = false;
            Ack = true;

            if (EType != 1)//事件类型是否为刷卡事件
            {
                return;
            }
            // Only invalid-card, in and out events become records; other event types, including
            // the invalid-time-zone code 3, are dropped.
            if (EventType == EventType_InvalidCard
    || EventType == EventType_In ||
    EventType == EventType_Out)
            {
                Entity.SwipeRecord item = new Entity.SwipeRecord
                {
                    f_IsInvalidCard = (EventType == EventType_InvalidCard),
                    f_CardNO = CardNo,
                    f_ControllerSN = ControllerSN,
                    f_DoorNO = Door,
                    f_ReadDate = Datetime
                };
                dynamic jsonConfig = JsonConfig.GetConfig();
                // InOutConvert flips the direction flag. By default In (10) gives 1, and Out (11)
                // or an invalid card gives 0; with InOutConvert true, In gives 0 and the others
                // give 1. A null config takes the default branch.
                if (jsonConfig != null && jsonConfig.InOutConvert == true)
                {
                    item.f_InOut = EventType == EventType_In ? 0 : 1;
                }
                else
                {
                    item.f_InOut = EventType == EventType_In ? 1 : 0;
                }
              
                DoMachineDoorChanged(item);
            }
        }
    }
}
