// Command-line start of the WComm controller stand-in (WCommController.cs) on 127.0.0.1, for runs of
// the application outside the tests:
//   mono Stubs.UdpController.exe [--port 60000] [--swipe SN:CARD] ...
// Each --swipe records an entry swipe of CARD, now, on the controller with serial SN. Runs until killed.
using System;
using System.Threading;

namespace Stubs.UdpController
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int portAt = Array.IndexOf(args, "--port");
            var controller = new WCommController(portAt >= 0 ? int.Parse(args[portAt + 1]) : 60000);
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--swipe")
                {
                    string[] parts = args[i + 1].Split(':');
                    controller.AddSwipe(long.Parse(parts[0]), long.Parse(parts[1]), DateTime.Now);
                }
            }
            controller.Start();
            Console.WriteLine("WComm controller stand-in on 127.0.0.1:" + controller.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
