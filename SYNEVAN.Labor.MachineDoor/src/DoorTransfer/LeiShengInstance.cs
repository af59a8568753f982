using AccessTcp;
using System.Collections.Generic;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// 雷神 单例实例
    /// </summary>
    public class LeiShengInstance
    {
        /// <summary>
        /// A single lock guards both the lookup and the creation, so two callers with the same
        /// HardwareSN cannot each open a connection for it.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// 每次发送数量
        /// </summary>
        private static byte packageNum = 25;

        /// <summary>
        /// Returns one cached TCPAcs per HardwareSN. The key is the SN alone, so a later config
        /// with the same SN but a different IP still gets the first connection. Only an opened
        /// client is cached; one that could not connect is opened again on the next call.
        /// </summary>
        public static TCPAcs GetInstance(SYNEVAN.Labor.Entity.HardwareConfig config)
        {
            lock (obj)
            {
                string sn = config.HardwareSN;
                if (Clients.ContainsKey(sn))
                {
                    return Clients[sn];
                }
                TCPAcs client = new TCPAcs();
                client.IntControl(TControlType.TwoDoor, 1161, false, true, false, packageNum);
                if (client.Open(config.IP, "", 8000))
                    Clients.Add(sn, client);
                return client;
            }
        }

        public LeiShengInstance()
        {

        }

        /// <summary>
        /// 缓存客户端 key为sn
        /// </summary> 
        public static readonly System.Collections.Generic.Dictionary<string, AccessTcp.TCPAcs> Clients = new System.Collections.Generic.Dictionary<string, AccessTcp.TCPAcs>();
    }
}
