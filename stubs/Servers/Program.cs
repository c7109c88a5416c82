// Stand-in for the outside devices of the program: runs the configuration server or the button deck
// from the command line.
using System;

namespace StandIns
{
    public static class Program
    {
        private const string Usage = "usage: config <folder> [port=8085] | deck [devicePort=9001] [appPort=9000]";

        public static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "config")
                return RunConfig(args[1], args.Length > 2 ? int.Parse(args[2]) : 8085);
            if (args.Length >= 1 && args[0] == "deck")
                return RunDeck(args.Length > 1 ? int.Parse(args[1]) : 9001, args.Length > 2 ? int.Parse(args[2]) : 9000);
            Console.WriteLine(Usage);
            return 1;
        }

        private static int RunConfig(string folder, int port)
        {
            using var server = new ConfigServer(folder, port);
            server.Start();
            Console.WriteLine("Config server at " + server.Url + " serving " + folder + " (Enter ends)");
            Console.ReadLine();
            return 0;
        }

        /// <summary>
        /// Presses typed one a line: view N, hold, speed N, media N, display, live (indices from 0).
        /// </summary>
        private static int RunDeck(int devicePort, int appPort)
        {
            using var deck = new DeckDevice(devicePort, appPort);
            Console.WriteLine("Deck on port " + devicePort + ", presses to port " + appPort +
                              ": view N | hold | speed N | media N | display | live");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                int index = words.Length > 1 && int.TryParse(words[1], out int i) ? i : -1;
                switch (words[0])
                {
                    case "view" when index >= 0:
                        deck.Press("/press/viewpoint", index);
                        break;
                    case "hold":
                        deck.Press("/press/hold");
                        break;
                    case "speed" when index >= 0:
                        deck.Press("/press/speed", index);
                        break;
                    case "media" when index >= 0:
                        deck.Press("/press/media", index);
                        break;
                    case "display":
                        deck.Press("/press/display");
                        break;
                    case "live":
                        deck.Press("/press/live");
                        break;
                    default:
                        Console.WriteLine("unknown: " + line);
                        break;
                }
            }
            return 0;
        }
    }
}
