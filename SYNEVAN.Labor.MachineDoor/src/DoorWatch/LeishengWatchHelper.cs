/*
 * Receives push events from TCPAcs clients. StartWatch hooks OnEvent on the cached client of every
 * configured device, and OnEvent turns swipe events into SwipeRecord objects for
 * DoMachineDoorChanged. The clients live in the static LeiShengInstance.Clients cache, which
 * StartWatch fills through GetInstance and StopService empties.
 */
using System;
using System.Linq;
using AccessTcp;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using SYNEVAN.Labor.MachineDoor.Wiegand2002;


namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class LeishengWatchHelper : DoorWatchHelper
    {
        /// <summary>
        /// Here In is event code 11 and Out is code 10; OnEvent ignores any other code except 1,
        /// which marks an invalid card.
        /// </summary>
        private const byte EventTypeInvalidCard = 1; //无效卡 
        private const byte EventTypeIn = 11;         //进门  03
        private const byte EventTypeOut = 10;        //出门 02

        /// <summary>
        /// Closes every open client connection and drops it from the cache; with no clients, or
        /// while any handler is still subscribed, nothing happens.
        /// </summary>
        public override void StopService()
        {
            if (LeiShengInstance.Clients.Any() && !HasEventMachineDoorChanged())
            {
                foreach (var client in LeiShengInstance.Clients)
                {
                    client.Value.Close();
                }
                // 关闭的客户端不再缓存，下次 GetInstance 重新打开
                LeiShengInstance.Clients.Clear();
            }
        }

        /// <summary>
        /// 每个设备的客户端订阅刷卡事件
        /// </summary>
        protected override void StartWatch()
        {
            foreach (var hardwareConfig in HardwareConfigs)
            {
                TCPAcs client = LeiShengInstance.GetInstance(hardwareConfig);
                // Remove-then-add keeps a single OnEvent subscription when GetInstance returns a
                // client that an earlier StartWatch already hooked.
                client.OnEvent -= OnEvent;
                client.OnEvent += OnEvent;
            }
        }


        private void OnEvent(byte EType, byte second, byte minute, byte hour, byte day,
                byte Month, int Year, byte DoorStatus, byte Ver,
                byte FuntionByte, bool Online, byte CardsofPackage,
                long CardNo, byte Door, byte EventType, int CardIndex, byte CardStatus, byte Reader, 
                out bool Ack, out bool OpenDoor)
        {
            // The out values are assigned first, so every event, filtered or not, is acknowledged
            // without opening the door.
            Ack = true;
            OpenDoor = false;
            if (EType != 1)
            {
                return;
            }
            if (EventType == EventTypeInvalidCard
                || EventType == EventTypeIn ||
                EventType == EventTypeOut)
            {
                Entity.SwipeRecord item = new Entity.SwipeRecord
                {
                    f_IsInvalidCard = (EventType == EventTypeInvalidCard),
                    f_CardNO = CardNo,
                    f_DoorNO = Door,
                    f_ReadDate = System.Convert.ToDateTime(String.Format("{0}-{1}-{2} {3}:{4}:{5}",
                        Year, Month, day, hour, minute, second)),
                    f_InOut = EventType == EventTypeIn ? 1 : 0
                };
              
                DoMachineDoorChanged(item);
            }
        }
    }
}
