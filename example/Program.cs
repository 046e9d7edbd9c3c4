using System;
using UnityHost;

namespace Example
{
    /// <summary>
    /// The start: does the engine host's part — loads the game's scene, runs its frames and passes
    /// on what a person types.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scene.Build();
            Host.Run(1f);
            Console.WriteLine("The game is running; type help for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line, Console.WriteLine))
                {
                    return;
                }
            }
            Host.Quit();
        }
    }
}
