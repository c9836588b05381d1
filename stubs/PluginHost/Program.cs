// Stand-in for the browser plug-in's start: runs the app for a page URL and reads the user's commands from standard input.
using System;

namespace PluginHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PluginDriver driver = new PluginDriver { Echo = Console.WriteLine };
            driver.Start(args.Length > 0 ? args[0] : null);
            driver.Run("show");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                    driver.Run(line);
                }
            }
            driver.Stop();
            return 0;
        }
    }
}
