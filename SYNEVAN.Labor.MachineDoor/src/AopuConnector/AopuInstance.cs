/*
 * Gives each controller a single open AcsTcpClass, keyed by HardwareSN and connected to the
 * configured IP on port 8000. Only a client whose Open succeeds is cached. A failed client is
 * still returned to the caller, and the next call for that SN builds and opens a new one.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.AopuConnector
{
    /// <summary>
    /// 傲普 单例实例
    /// </summary>
    public class AopuInstance
    {
        /// <summary>
        /// Guards Clients so two threads asking for the same SN cannot both open a client and both
        /// call Add, which would throw on the duplicate key.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// 控制器端口（配置只带IP）
        /// </summary>
        private const int port = 8000;

        /// <summary>
        /// 缓存客户端 key为sn
        /// </summary>
        private static readonly Dictionary<string, AcsTcpClass> Clients = new Dictionary<string, AcsTcpClass>();

        /// <summary>
        /// 返回按 HardwareSN 缓存的已打开客户端；未连接上的客户端不缓存，下次再打开
        /// </summary>
        public static AcsTcpClass GetOpenedTcpipObject(HardwareConfig config)
        {
            lock (obj)
            {
                string sn = config.HardwareSN;
                if (Clients.ContainsKey(sn))
                {
                    return Clients[sn];
                }
                AcsTcpClass client = new AcsTcpClass(config.IP, port);
                if (client.Open())
                {
                    Clients.Add(sn, client);
                }
                return client;
            }
        }
    }
}
