/*
 * Drives a whole play session. Initialize asks for a name, builds a dungeon with a target of 30 to
 * 50 rooms, puts the player in the entrance and creates the CombatManager; GameLoop must run after
 * it because it reads the player and current room. Each loop pass draws the room, reads one
 * command, then moves, backtracks, fights or manages items. currentRoom, player.CurrentRoom and
 * the path tracker are kept in step on every move, retreat and backtrack, and the loop ends when
 * the player dies, the boss falls as the last monster in its room, or the player quits.
 */
namespace ObvoTra
{
    public class GameManager
    {
        private Player player;
        private Room currentRoom;
        private PathTracker pathTracker;
        private CombatManager combatManager;
        private SpawnManager spawnManager;
        private DungeonGenerator dungeonGenerator;
        /// <summary>
        /// Starts as Exploring. Only a room cleared by a boss kill sets Victory, and GameOver is
        /// set after the loop when the player has died.
        /// </summary>
        private GameState gameState;

        public GameManager()
        {
            spawnManager = new SpawnManager();
            dungeonGenerator = new DungeonGenerator(spawnManager);
            player = null;
            currentRoom = null;
            pathTracker = new PathTracker();
            combatManager = null;
            gameState = GameState.Exploring;
        }

        public void Initialize()
        {
            Utility.DisplayHeader("DUNGEON CRAWLER");
            Console.WriteLine("Welcome to the Dungeon Crawler!");
            Console.WriteLine("Navigate through a procedurally generated dungeon,");
            Console.WriteLine("collect equipment, defeat monsters, and face the boss!\n");

            string playerName = Utility.GetStringInput("Enter your character name");
            player = new Player(playerName);
            Console.WriteLine("\nGenerating dungeon...");
            // GenerateDungeon returns the entrance room, which is recorded as the first path entry
            // before the player is placed in it.
            currentRoom = dungeonGenerator.GenerateDungeon(30, 50);
            pathTracker.AddRoom(currentRoom);
            player.CurrentRoom = currentRoom;
            // CombatManager keeps this Player reference for the whole session, so it must be built
            // after the player exists.
            combatManager = new CombatManager(player);

            Console.WriteLine($"Dungeon generated with {dungeonGenerator.GetTotalRooms()} rooms!");
            Utility.PressAnyKeyToContinue();
        }

        public void GameLoop()
        {
            // Any state other than Exploring, or a dead player, ends the loop; Victory is set
            // inside HandleRoomWithMonsters during a move.
            while (gameState == GameState.Exploring && player.IsAlive)
            {
                currentRoom.DisplayRoom();
                DisplayPlayerHealth();

                Console.WriteLine("\n[M] View Character Stats  [I] View Inventory  [P] View Path  [Q] Quit Game");

                List<string> options = new List<string>();

                if (currentRoom.NorthRoom != null) options.Add("N) North");
                if (currentRoom.SouthRoom != null) options.Add("S) South");
                if (currentRoom.EastRoom != null) options.Add("E) East");
                if (currentRoom.WestRoom != null) options.Add("W) West");
                // Back is listed only when the path tracker reports an earlier room.
                if (pathTracker.CanGoBack()) options.Add("B) Back");

                // Allow taking equipment/pickups only when no monsters are present
                if (currentRoom.Monsters.Count == 0)
                {
                    if (currentRoom.Equipment.Count > 0) options.Add("T) Take Equipment");
                    if (currentRoom.Pickups.Count > 0) options.Add("G) Grab Items");
                }

                foreach (string opt in options)
                    Console.Write($"[{opt}] ");
                Console.WriteLine();

                // A closed input stream makes ReadLine return null, the null-conditional chain
                // keeps it null, and the switch falls to the invalid-input branch.
                string input = Console.ReadLine()?.ToUpper().Trim();

                switch (input)
                {
                    case "N":
                        // Each direction key re-checks the link because the menu is only printed,
                        // not enforced. MoveToRoom's bool result is not needed here, since it
                        // restores the room itself on failure.
                        if (currentRoom.NorthRoom != null)
                            MoveToRoom(currentRoom.NorthRoom);
                        else
                        {
                            Console.WriteLine("Can't go that way!");
                            Utility.PressAnyKey();
                        }
                        break;
                    case "S":
                        if (currentRoom.SouthRoom != null)
                            MoveToRoom(currentRoom.SouthRoom);
                        else
                        {
                            Console.WriteLine("Can't go that way!");
                            Utility.PressAnyKey();
                        }
                        break;
                    case "E":
                        if (currentRoom.EastRoom != null)
                            MoveToRoom(currentRoom.EastRoom);
                        else
                        {
                            Console.WriteLine("Can't go that way!");
                            Utility.PressAnyKey();
                        }
                        break;
                    case "W":
                        if (currentRoom.WestRoom != null)
                            MoveToRoom(currentRoom.WestRoom);
                        else
                        {
                            Console.WriteLine("Can't go that way!");
                            Utility.PressAnyKey();
                        }
                        break;
                    case "B":
                        // Backtracking bypasses MoveToRoom, so it never spends keys or starts
                        // fights.
                        Backtrack();
                        break;
                    case "M":
                        player.DisplayStats();
                        Utility.PressAnyKey();
                        break;
                    case "I":
                        DisplayInventory();
                        break;
                    case "P":
                        pathTracker.DisplayPath();
                        Utility.PressAnyKey();
                        break;
                    // T and G are accepted even when the menu did not list them; each handler
                    // checks only whether its list is empty and prints a message if so.
                    case "T":
                        InteractWithEquipment();
                        break;
                    case "G":
                        HandlePickupInteraction();
                        break;
                    case "Q":
                        if (Utility.GetYesNoInput("\nAre you sure you want to quit?"))
                        {
                            Console.WriteLine("\nThanks for playing!");
                            // Quitting returns at once, skipping the game-over and victory screens
                            // below.
                            return;
                        }
                        break;
                    default:
                        Console.WriteLine("Invalid input!");
                        Utility.PressAnyKey();
                        break;
                }
            }

            // Death is checked first, and this is the only place GameOver is set.
            if (!player.IsAlive)
            {
                gameState = GameState.GameOver;
                DisplayGameOver();
            }
            else if (gameState == GameState.Victory)
            {
                DisplayVictory();
            }
        }

        /// <summary>
        /// Returns true when the player ends up in nextRoom, and false when a lock, a retreat or a
        /// flee keeps them where they were; GameLoop ignores the result.
        /// </summary>
        private bool MoveToRoom(Room nextRoom)
        {
            // Check if entering a locked room
            if (nextRoom.IsLocked)
            {
                // The boss room needs the boss key, which is kept after use, while every other
                // locked door spends one regular key.
                if (nextRoom.RequiresBossKey)
                {
                    // Boss room needs special key
                    if (player.HasBossKey)
                    {
                        Console.WriteLine("\nYou use the Boss Key to unlock the door!");
                        nextRoom.Unlock();
                        Utility.PressAnyKey();
                    }
                    else
                    {
                        Console.WriteLine("\nThis door is locked! You need the Boss Key to enter.");
                        Utility.PressAnyKey();
                        return false;
                    }
                }
                else
                {
                    // Regular lock
                    if (player.RegularKeys > 0)
                    {
                        Console.WriteLine($"\nYou use a key to unlock the door! (Keys remaining: {player.RegularKeys - 1})");
                        player.RegularKeys--;
                        // Unlocking is permanent: the door stays open even if the player then
                        // retreats from monsters inside, and the spent key is not returned.
                        nextRoom.Unlock();
                        Utility.PressAnyKey();
                    }
                    else
                    {
                        Console.WriteLine("\nThis door is locked! You need a key to enter.");
                        Utility.PressAnyKey();
                        return false;
                    }
                }
            }

            // Store previous room before moving
            Room previousRoom = currentRoom;
            currentRoom = nextRoom;
            // The move is recorded before any fight, so a retreat can step the path back with
            // GoBack.
            pathTracker.AddRoom(currentRoom);
            player.CurrentRoom = currentRoom;

            // Mark room as visited
            if (!currentRoom.HasBeenVisited)
            {
                currentRoom.HasBeenVisited = true;
            }

            // Respawn monsters in combat rooms occasionally
            if (currentRoom.HasBeenVisited && currentRoom.Type == RoomType.Combat &&
                currentRoom.Monsters.Count == 0 && Utility.GetRandomInt(0, 100) < 25)
            {
                // A combat room whose monsters are all gone gets one or two fresh ones from
                // SpawnManager on entries where GetRandomInt(0, 100) came out below 25.
                int count = Utility.GetRandomIntInclusive(1, 2);
                currentRoom.Monsters.AddRange(spawnManager.SpawnMonsters(count));
                Console.WriteLine("\nNew enemies have wandered into this room!");
                Utility.PressAnyKey();
            }

            // Handle room content with monsters - returns false if player cannot enter due to combat
            if (currentRoom.Monsters.Count > 0)
            {
                // HandleRoomWithMonsters runs the room's fights. False means the player retreated
                // or fled and must be put back in the room they came from.
                bool combatResult = HandleRoomWithMonsters(previousRoom);
                // If player retreated or fled, don't advance the game
                if (combatResult == false)
                {
                    // Restore previous room
                    currentRoom = previousRoom;
                    // Paired with the AddRoom call made on entry, keeping the path tracker in step
                    // with the restored currentRoom.
                    pathTracker.GoBack();
                    player.CurrentRoom = currentRoom;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lets the player pick monsters one at a time until the room is empty, or the player dies,
        /// retreats or flees. It returns false only for a retreat or a flee, and true when the room
        /// is cleared or the player died, so a dead player stays in the room and GameLoop then
        /// ends.
        /// </summary>
        private bool HandleRoomWithMonsters(Room previousRoom)
        {
            Console.Clear();
            Console.WriteLine("╔════════════════════════════════════════════╗");
            Console.WriteLine("║        ⚔ ENEMIES BLOCK YOUR PATH ⚔       ║");
            Console.WriteLine("╚════════════════════════════════════════════╝\n");

            while (currentRoom.Monsters.Count > 0 && player.IsAlive)
            {
                // Display number of enemies
                Console.WriteLine($"Room #{currentRoom.RoomId} - Enemies Present:\n");

                // Display enemies with numbers
                for (int i = 0; i < currentRoom.Monsters.Count; i++)
                {
                    Monster m = currentRoom.Monsters[i];
                    Console.WriteLine($"{i + 1}. {m.Name} (HP: {m.Health}, ATK: {m.AttackPower}, DEF: {m.Defense})");
                }

                Console.WriteLine($"\n{currentRoom.Monsters.Count} enemies remain in this room.");
                Console.WriteLine("\nWhat will you do?");
                Console.WriteLine($"[1-{currentRoom.Monsters.Count}] Choose enemy to fight");
                Console.WriteLine($"[0] Retreat to previous room");

                // 0 retreats, and 1 to Count picks the monster at index choice - 1, so the range
                // shrinks as monsters are removed.
                int choice = Utility.GetIntInput("Your choice", 0, currentRoom.Monsters.Count);

                // Handle retreat option
                if (choice == 0)
                {
                    Console.WriteLine("\nYou carefully retreat to the previous room...");
                    Utility.PressAnyKey();
                    return false; // Signal retreat - don't advance game
                }

                // Handle fighting an enemy
                Monster selectedEnemy = currentRoom.Monsters[choice - 1];
                combatManager.StartCombat(selectedEnemy);
                // won is false both after a flee and after a death, so the flee flag is read first
                // to tell them apart.
                bool won = combatManager.CombatLoop();

                // Check if player fled
                if (combatManager.DidPlayerFlee())
                {
                    Console.WriteLine("\nYou fled back to the previous room!");
                    Utility.PressAnyKey();
                    return false; // Player fled - don't advance game
                }

                // Handle victory
                if (won)
                {
                    // Only a defeated monster leaves the list; a monster the player fled from
                    // keeps its reduced health for the next attempt.
                    currentRoom.Monsters.Remove(selectedEnemy);

                    if (currentRoom.Monsters.Count == 0)
                    {
                        currentRoom.IsCleared = true;
                        Console.WriteLine("\n✨ All enemies defeated! The room is clear!");

                        // The game is won when the kill that empties the room is a boss; GameLoop
                        // sees the new state and leaves its loop.
                        if (selectedEnemy.Type == EntityType.Boss)
                            gameState = GameState.Victory;

                        Utility.PressAnyKey();
                        return true; // Room cleared successfully
                    }
                    else
                    {
                        Console.WriteLine($"\n{currentRoom.Monsters.Count} enemies remain!");
                        Utility.PressAnyKey();
                        // The screen is cleared so the next pass redraws the shrinking enemy list.
                        Console.Clear();
                    }
                }
                else if (!player.IsAlive)
                {
                    // Player died in combat
                    return true; // Game over will be handled in main loop
                }
            }

            return true; // Room handled successfully
        }

        /// <summary>
        /// Steps back one room on the tracked path. When GoBack returns null nothing changes and no
        /// message is shown.
        /// </summary>
        private void Backtrack()
        {
            Room previousRoom = pathTracker.GoBack();
            if (previousRoom != null)
            {
                currentRoom = previousRoom;
                player.CurrentRoom = currentRoom;
                Console.WriteLine($"You backtracked to room #{previousRoom.RoomId}");
                Utility.PressAnyKeyToContinue();
            }
        }

        private void InteractWithEquipment()
        {
            if (currentRoom.Equipment.Count == 0)
            {
                Console.WriteLine("No equipment in this room!");
                Utility.PressAnyKey();
                return;
            }

            Console.WriteLine("\n--- Available Equipment ---");
            for (int i = 0; i < currentRoom.Equipment.Count; i++)
            {
                Console.WriteLine($"{i + 1}. {currentRoom.Equipment[i].Name}");
            }

            int choice = Utility.GetIntInput("Select equipment to take (0 to skip)", 0, currentRoom.Equipment.Count);

            if (choice > 0)
            {
                Equipment equipment = currentRoom.Equipment[choice - 1];
                // Equip replaces whatever sat in that slot, and the replaced item is not put back
                // in the room.
                player.Equip(equipment);
                currentRoom.Equipment.RemoveAt(choice - 1);
            }
        }

        private void HandlePickupInteraction()
        {
            if (currentRoom.Pickups.Count == 0)
            {
                Console.WriteLine("No items here!");
                Utility.PressAnyKey();
                return;
            }

            Console.WriteLine("\n--- Pickups in Room ---");
            for (int i = 0; i < currentRoom.Pickups.Count; i++)
            {
                Console.WriteLine($"{i + 1}. {currentRoom.Pickups[i].Name}");
            }

            int choice = Utility.GetIntInput("Select item to take (0 to Skip)", 0, currentRoom.Pickups.Count);

            if (choice > 0)
            {
                Pickup pickup = currentRoom.Pickups[choice - 1];

                // Keys are automatically collected when found
                if (pickup.ItemType == PickupType.Key || pickup.ItemType == PickupType.BossKey)
                {
                    // Keys take effect on pickup and never enter the inventory: Use raises
                    // RegularKeys or sets HasBossKey.
                    pickup.Use(player);
                    currentRoom.Pickups.RemoveAt(choice - 1);
                }
                else
                {
                    // Other pickups, traps included, go to the inventory unused and act only when
                    // chosen in DisplayInventory or during combat.
                    player.Inventory.Add(pickup);
                    currentRoom.Pickups.RemoveAt(choice - 1);
                    Console.WriteLine($"You picked up {pickup.Name}!");
                }
                Utility.PressAnyKey();
            }
        }

        private void DisplayInventory()
        {
            Console.Clear();
            Console.WriteLine("╔════════════════════════════════════════════╗");
            Console.WriteLine("║          YOUR INVENTORY                    ║");
            Console.WriteLine("╚════════════════════════════════════════════╝");

            if (player.Inventory.Count == 0)
            {
                Console.WriteLine("\nYour inventory is empty");
                Utility.PressAnyKey();
                return;
            }

            for (int i = 0; i < player.Inventory.Count; i++)
            {
                Console.WriteLine($"{i + 1}.  {player.Inventory[i].Name}");
            }

            int choice = Utility.GetIntInput("\nSelect item to use (0 to skip)", 0, player.Inventory.Count);
            if (choice > 0)
            {
                // Using an item consumes it whatever its effect, and the use-then-remove order
                // keeps the index valid during Use.
                player.Inventory[choice - 1].Use(player);
                player.Inventory.RemoveAt(choice - 1);
                Utility.PressAnyKey();
            }
        }

        private void DisplayPlayerHealth()
        {
            Console.WriteLine($"\n--- {player.Name}'s Health: {player.Health}/{player.MaxHealth} ---");
        }

        private void DisplayGameOver()
        {
            Utility.DisplayHeader("GAME OVER");
            Console.WriteLine("You have fallen in the dungeon...\n");
            Console.WriteLine($"Rooms Explored: {pathTracker.GetDepth()}");
        }

        private void DisplayVictory()
        {
            Utility.DisplayHeader("VICTORY!");
            Console.WriteLine("You have defeated the Dark Lord and escaped the dungeon!\n");
            Console.WriteLine($"Rooms Explored: {pathTracker.GetDepth()}");
            Console.WriteLine($"Final Health: {player.Health}/{player.MaxHealth}");
        }
    }
}
