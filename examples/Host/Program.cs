using System;

namespace Host
{
    /// <summary>Starts the Menu scene, then reads one command a line and prints the screen after each.</summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            host.Start();
            Console.Write(host.Screen());
            string line;
            while (!host.Ended && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.Write(host.Execute(line));
                if (!host.Ended) Console.Write(host.Screen());
            }
        }
    }
}
