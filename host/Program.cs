// The start: `dotnet run --project host` loads 00Title and takes one command a line (see README).
using System;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Runs each line of standard input as a command until the input ends.
        /// </summary>
        public static void Main(string[] args)
        {
            Shell shell = new Shell(Console.WriteLine);
            shell.Start();
            string line;
            while ((line = Console.ReadLine()) != null) shell.Execute(line);
        }
    }
}
