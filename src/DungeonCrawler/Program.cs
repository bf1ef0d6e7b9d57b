/*
 * Entry point that creates the game and runs Initialize before GameLoop, because the loop needs
 * the player and dungeon it sets up, then waits for a key before exiting.
 */
using System;

namespace DungeonCrawler
{
    class Program
    {
        static void Main(string[] args)
        {
            ObvoTra.GameManager gameManager = new ObvoTra.GameManager();
            gameManager.Initialize();
            gameManager.GameLoop();

            Console.WriteLine("\nThanks for playing Dungeon Crawler!");
            Console.WriteLine("Press any key to exit...");
            Console.ReadKey();
        }
    }
}
