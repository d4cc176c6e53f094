// The start: loads the Login scene and replays typed commands from standard input, one a line.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(Console.Out);
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!session.Run(line)) break;
        }
    }
}
