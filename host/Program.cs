// The start program. Unity is the host that loads the game's scripts; this program does Unity's part
// and no more: it builds the game scene from the game's own components, runs the frame loop, and
// takes the player's input as typed lines (from a file, or from standard input).
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Game.Start(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"));
            Console.WriteLine(Commands.Help);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.Write(Commands.Execute(line));
            }
            Game.Quit();
            return 0;
        }
    }
}
