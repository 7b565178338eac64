// The host's part: the program. It reads player actions from standard input, one a line, and prints the screen after
// each. The saves folder is the first argument (default ./saves); the game data is the Resources/ folder of the
// repository, found beside the solution above the program's folder.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session();
            session.Start(args.Length > 0 ? args[0] : "saves", ResourcesRoot());
            Console.WriteLine(session.Screen());
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                string problem = session.Do(line);
                if (problem != null)
                {
                    Console.WriteLine(problem);
                }
                if (!session.Quit)
                {
                    Console.WriteLine(session.Screen());
                }
            }
            if (!session.Quit)
            {
                session.Do("quit");
            }
        }

        private static string ResourcesRoot()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
                {
                    return Path.Combine(dir.FullName, "Resources");
                }
            }
            throw new DirectoryNotFoundException("Resources/ beside Game.slnx, above " + AppContext.BaseDirectory);
        }
    }
}
