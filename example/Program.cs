// Starts HopIn in a terminal: the example does the engine's part, one typed command a line.
using System;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            Console.WriteLine("commands: space | d | tap | wait S | enter NAME [N] | hit NAME [N] | click BUTTON [ENTRY]");
            var game = new Game("playerprefs.txt");
            Console.WriteLine(game.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
                game.Run(line);
        }
    }
}
