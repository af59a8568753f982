// Part of the UDP controller stand-ins (WCommController, Wiegand2002Controller): a socket on 127.0.0.1 that
// hands each request to the controller's Answer and sends back its reply, and the state of each controller
// serial, kept in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs.UdpController
{
    /// <summary>What every controller keeps: its clock, as an offset from this machine's clock.</summary>
    public class ControllerState
    {
        public TimeSpan ClockOffset;
    }

    public abstract class ControllerHost<TDevice> : IDisposable where TDevice : ControllerState, new()
    {
        protected readonly Dictionary<long, TDevice> devices = new Dictionary<long, TDevice>();
        private UdpClient udp;
        private int port;

        /// <summary>Port 0 takes a free port; read Port after Start.</summary>
        protected ControllerHost(int port) { this.port = port; }

        public int Port => port;

        public void Start()
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose() => udp?.Close();

        /// <summary>The controller's clock now: this machine's clock until its set-clock request (or SetClock) sets it.</summary>
        public DateTime Clock(long sn) { lock (devices) return DateTime.Now + Get(sn).ClockOffset; }
        public void SetClock(long sn, DateTime time) { lock (devices) Get(sn).ClockOffset = time - DateTime.Now; }

        protected TDevice Get(long sn)
        {
            if (!devices.TryGetValue(sn, out TDevice d)) devices[sn] = d = new TDevice();
            return d;
        }

        /// <summary>Checks the request, applies it to the serial's state and builds the reply; null for no reply.</summary>
        protected abstract byte[] Answer(byte[] request);

        private void Listen()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = udp.Receive(ref from);
                    byte[] reply = null;
                    try { lock (devices) reply = Answer(request); }
                    catch (ArgumentException) { } // a date or clock that is no date: no reply
                    if (reply != null) udp.Send(reply, reply.Length, from);
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }
    }
}
