// Command-line start of the WComm controller stand-in (WCommController.cs) on 127.0.0.1, for runs of
// the application outside the tests:
//   mono Stubs.UdpController.exe [--port 60000] [--card SN:CARD] ... [--swipe SN:CARD] ...
// Each --card gives the controller with serial SN a privilege for CARD (a card table uploaded earlier);
// then each --swipe records an entry swipe of CARD, now, refused when SN holds no privilege for it. Runs until killed.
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
            foreach (string option in new[] { "--card", "--swipe" })
            {
                for (int i = 0; i + 1 < args.Length; i++)
                {
                    if (args[i] == option)
                    {
                        string[] parts = args[i + 1].Split(':');
                        if (option == "--card") controller.AddCard(long.Parse(parts[0]), long.Parse(parts[1]));
                        else controller.AddSwipe(long.Parse(parts[0]), long.Parse(parts[1]), DateTime.Now);
                    }
                }
            }
            controller.Start();
            Console.WriteLine("WComm controller stand-in on 127.0.0.1:" + controller.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
