using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvoTra
{
    /// <summary>
    /// Builds the room graph. The entrance is always RoomId 0, ordinary rooms grow out from it,
    /// then one boss room, locked rooms and keys are added. Every room is kept in allRooms and also
    /// in generatedRooms by id for GetRoom.
    /// </summary>
    public class DungeonGenerator
    {
        private Dictionary<int, Room> generatedRooms;
        private int roomCounter;
        private SpawnManager spawnManager;
        private List<Room> allRooms;
        private HashSet<Room> roomsWithKeys;  // Track which rooms have keys

        public DungeonGenerator(SpawnManager spawnManager)
        {
            this.spawnManager = spawnManager;
            generatedRooms = new Dictionary<int, Room>();
            allRooms = new List<Room>();
            roomsWithKeys = new HashSet<Room>();
        }

        /// <summary>
        /// Order matters. Rooms are locked before PopulateRooms so they get the locked loot odds,
        /// and keys come last so their candidate lists can skip locked rooms. Returns the entrance.
        /// </summary>
        public Room GenerateDungeon(int minRooms, int maxRooms)
        {
            // All state is cleared and roomCounter restarts, so a rerun again gives the entrance
            // id 0, which later filters rely on.
            generatedRooms.Clear();
            allRooms.Clear();
            roomsWithKeys.Clear();
            roomCounter = 0;

            // Generate random target room count between min and max
            int targetRoomCount = Utility.GetRandomIntInclusive(minRooms, maxRooms);
            Console.WriteLine($"[DEBUG] Target: {targetRoomCount} rooms");

            // Create entrance
            Room entrance = CreateRoom(RoomType.Empty,
                "You stand at the entrance of a vast dungeon. The air is cold and damp.\n" +
                "You can feel an ominous presence deeper within...");
            // The entrance is counted before growth stops at targetRoomCount - 1, so the boss room
            // brings the total to at most targetRoomCount. Example: a target of 40 grows to 39,
            // and the boss makes 40.
            allRooms.Add(entrance);

            // Generate dungeon using random growth
            GenerateBranchingDungeon(entrance, targetRoomCount - 1); // -1 for boss, the entrance is already counted

            // Create boss room
            Room bossRoom = CreateRoom(RoomType.Boss, GetRoomDescription(RoomType.Boss));
            bossRoom.IsLocked = true;
            bossRoom.RequiresBossKey = true;
            allRooms.Add(bossRoom);

            // Connect boss room to dungeon
            ConnectBossRoom(bossRoom);

            // Add locked rooms (15% of total rooms) WITH KEYS
            AddLockedRooms();

            // Populate all rooms
            PopulateRooms();

            // FINAL KEY PLACEMENT PASS - Ensures both regular and boss keys exist
            PlaceBossKey();
            PlaceRegularKeys();

            Console.WriteLine($"[DEBUG] Actually generated: {allRooms.Count} rooms");
            return entrance;
        }

        /// <summary>
        /// Picks a random frontier room and attaches new rooms through its empty sides: 2-3 while
        /// under 30% of target, 1-3 under 70%, then 1-2. Stops at targetRooms or when the frontier
        /// empties. ConnectRoom links both ways, so each new room starts with three free sides.
        /// </summary>
        private void GenerateBranchingDungeon(Room startingRoom, int targetRooms)
        {
            List<Room> roomsToExpand = new List<Room> { startingRoom };

            while (roomsToExpand.Count > 0 && allRooms.Count < targetRooms)
            {
                // Pick a random room to expand from
                int roomIndex = Utility.GetRandomInt(0, roomsToExpand.Count);
                Room currentRoom = roomsToExpand[roomIndex];

                // Get available directions
                List<Direction> availableDirections = GetAvailableDirections(currentRoom);

                if (availableDirections.Count == 0)
                {
                    roomsToExpand.RemoveAt(roomIndex);
                    continue;
                }

                // Shuffle directions for variety
                Utility.SchuffleList<Direction>(availableDirections);

                // Diverse branching strategy based on room count
                int maxBranches = Math.Min(availableDirections.Count, 3);
                int branches;

                if (allRooms.Count < targetRooms * 0.3) // Early game: encourage branching
                {
                    branches = Utility.GetRandomIntInclusive(Math.Min(2, maxBranches), maxBranches);
                }
                else if (allRooms.Count < targetRooms * 0.7) // Mid game: balanced
                {
                    branches = Utility.GetRandomIntInclusive(1, maxBranches);
                }
                else // Late game: start converging/looping back
                {
                    branches = Utility.GetRandomIntInclusive(1,
                        Math.Min(2, availableDirections.Count));
                }

                // Create rooms in chosen directions
                for (int i = 0; i < branches && i < availableDirections.Count && allRooms.Count < targetRooms; i++)
                {
                    // The loop condition rechecks allRooms.Count per branch, so the target is
                    // never passed part-way through a room's branches.
                    Direction dir = availableDirections[i];

                    // Create new room (50% combat, 25% treasure, 25% empty)
                    RoomType roomType = GetRandomRoomType();
                    Room newRoom = CreateRoom(roomType, GetRoomDescription(roomType));

                    // Connect rooms
                    currentRoom.ConnectRoom(dir, newRoom);
                    allRooms.Add(newRoom);
                    roomsToExpand.Add(newRoom);
                }

                // If room has used most of its directions, remove from the list
                if (GetAvailableDirections(currentRoom).Count <= 1)
                {
                    // Rooms with one or no free side leave the frontier. A last free side can
                    // still take the boss room.
                    roomsToExpand.Remove(currentRoom);
                }
            }

            Console.WriteLine($"[DEBUG] Generated {allRooms.Count} rooms (target was {targetRooms})");
        }

        /// <summary>
        /// Joins the boss room to a random non-entrance room that still has a free side, through
        /// that room's first free direction. If none qualifies, the boss room is left without a
        /// connection.
        /// </summary>
        private void ConnectBossRoom(Room bossRoom)
        {
            // Find a room in the main dungeon to connect to boss room
            List<Room> regularRooms = allRooms.Where(r => r.RoomId != 0 && r.Type != RoomType.Boss && !AllDirectionsFilled(r)).ToList();

            if (regularRooms.Count > 0)
            {
                Room connectionRoom = Utility.GetRandomItem<Room>(regularRooms);
                List<Direction> availableDirs = GetAvailableDirections(connectionRoom);

                if (availableDirs.Count > 0)
                {
                    Direction dir = availableDirs[0];
                    connectionRoom.ConnectRoom(dir, bossRoom);
                }
            }
        }

        private void AddLockedRooms()
        {
            // Lock approximately 15% of total rooms
            int lockedCount = Math.Max(2, (allRooms.Count - 2) * 15 / 100);

            // Locks max(2, (rooms - 2) * 15 / 100), not counting the entrance and boss room.
            // Example: 40 rooms give 38 * 15 / 100 = 5, and fewer than 16 rooms give the floor of
            // 2. A random sort key picks which ones.
            List<Room> potentialLocks = allRooms
                .Where(r => r.RoomId != 0 && r.Type != RoomType.Boss)
                .OrderBy(x => Utility.GetRandomInt(0, 10000))
                .Take(lockedCount)
                .ToList();

            foreach (Room room in potentialLocks)
            {
                room.IsLocked = true;
                // The Type becomes Locked, so a former Combat room no longer gets monster respawns
                // in GameManager.MoveToRoom.
                room.Type = RoomType.Locked;
                // Keys will be placed in the final pass to ensure they exist
            }

            Console.WriteLine($"[DEBUG] Locked {lockedCount} rooms (15% of {allRooms.Count})");
        }

        /// <summary>
        /// The entrance stays empty and the boss room gets only the boss. Locked rooms get 60%
        /// equipment and 40% for 1-2 monsters. Other rooms get 30% equipment and 45% for 1-2
        /// pickups.
        /// </summary>
        private void PopulateRooms()
        {
            foreach (Room room in allRooms)
            {
                if (room.RoomId == 0) continue;

                // Checked before IsLocked because the boss room is locked too.
                if (room.Type == RoomType.Boss)
                {
                    Boss boss = spawnManager.GetBoss();
                    if (boss != null)
                    {
                        room.Monsters.Add(boss);
                    }
                }
                else if (room.IsLocked)
                {
                    // Locked rooms DON'T get keys here - they'll be added in final pass
                    // Locked rooms get good loot
                    if (Utility.GetRandomInt(0, 100) < 60)
                    {
                        Equipment equip = spawnManager.SpawnEquipment();
                        if (equip != null)
                            room.Equipment.Add(equip);
                    }

                    // Some locked rooms have monsters too
                    if (Utility.GetRandomInt(0, 100) < 40)
                    {
                        int monsterCount = Utility.GetRandomIntInclusive(1, 2);
                        room.Monsters.AddRange(spawnManager.SpawnMonsters(monsterCount));
                    }
                }
                else
                {
                    // Combat rooms
                    if (room.Type == RoomType.Combat)
                    {
                        // Only Combat rooms get monsters here; Treasure and Empty rooms share the
                        // same odds below.
                        int monsterCount = Utility.GetRandomIntInclusive(1, 3);
                        room.Monsters.AddRange(spawnManager.SpawnMonsters(monsterCount));
                    }

                    // Equipment rooms
                    if (Utility.GetRandomInt(0, 100) < 30)
                    {
                        Equipment equip = spawnManager.SpawnEquipment();
                        if (equip != null)
                            room.Equipment.Add(equip);
                    }

                    // Pickup rooms
                    if (Utility.GetRandomInt(0, 100) < 45)
                    {
                        int pickupCount = Utility.GetRandomIntInclusive(1, 2);
                        room.Pickups.AddRange(spawnManager.SpawnPickups(pickupCount));
                    }
                }
            }
        }

        /// <summary>
        /// Places at most one boss key, in a random unlocked room that is neither the entrance nor
        /// the boss room. If no room qualifies, no boss key exists. Runs first, so PlaceRegularKeys
        /// then skips that room.
        /// </summary>
        private void PlaceBossKey()
        {
            // Place ONE boss key in a non-locked room, NOT in boss room
            List<Room> availableRooms = allRooms
                .Where(r => !r.IsLocked && r.Type != RoomType.Boss && r.RoomId != 0)
                .ToList();

            if (availableRooms.Count > 0)
            {
                Room keyRoom = Utility.GetRandomItem<Room>(availableRooms);

                // Double-check this room doesn't already have a key
                if (!roomsWithKeys.Contains(keyRoom))
                {
                    Pickup bossKey = new Pickup(
                        "Ancient Boss Key",
                        "An ornate golden key that radiates power. This must open something important!",
                        PickupType.BossKey,
                        0
                    );
                    keyRoom.Pickups.Add(bossKey);
                    roomsWithKeys.Add(keyRoom);

                    Console.WriteLine($"[DEBUG] Boss key placed in Room #{keyRoom.RoomId}");
                }
            }
        }

        /// <summary>
        /// Aims for one key per regular locked room plus three spares, with at most one key per
        /// room and only in unlocked rooms. The boss room is left out of the count by
        /// RequiresBossKey. Example: 5 locked rooms want 8 keys.
        /// </summary>
        private void PlaceRegularKeys()
        {
            // Count how many locked rooms waiting for keys (excluding boss room)
            int lockedRoomCount = allRooms.Count(r => r.IsLocked && !r.RequiresBossKey);

            // Add buffer: place 3 EXTRA keys as safety net for player exploration
            int totalKeysNeeded = lockedRoomCount + 3;

            // Find all rooms that don't have keys yet (not boss room, not already key rooms)
            List<Room> candidateRooms = allRooms
                .Where(r => !r.IsLocked && r.Type != RoomType.Boss && r.RoomId != 0)
                .ToList();

            int keysPlaced = 0;

            for (int i = 0; i < totalKeysNeeded && candidateRooms.Count > 0; i++)
            {
                // Select random room from available candidates
                List<Room> avaliableRooms = candidateRooms.Where(r => !roomsWithKeys.Contains(r)).ToList();

                // Stops early once every candidate holds a key, so fewer keys than wanted may be
                // placed.
                if (avaliableRooms.Count <= 0)
                {
                    break; // No more unique rooms available
                }

                Room keyRoom = Utility.GetRandomItem<Room>(avaliableRooms);

                // Create and place key
                Pickup regularKey = new Pickup(
                    "Iron Key",
                    "A simple iron key. It might open a locked door.",
                    PickupType.Key,
                    0
                );
                keyRoom.Pickups.Add(regularKey);

                // Mark this room as having a key
                roomsWithKeys.Add(keyRoom);
                keysPlaced++;
            }

            Console.WriteLine($"[DEBUG] Placed {keysPlaced} regular keys for {lockedRoomCount} locked rooms");
        }

        private List<Direction> GetAvailableDirections(Room room)
        {
            List<Direction> directions = new List<Direction>();
            if (room.NorthRoom == null) directions.Add(Direction.North);
            if (room.SouthRoom == null) directions.Add(Direction.South);
            if (room.EastRoom == null) directions.Add(Direction.East);
            if (room.WestRoom == null) directions.Add(Direction.West);
            return directions;
        }

        private bool AllDirectionsFilled(Room room)
        {
            return room.NorthRoom != null && room.SouthRoom != null &&
                   room.EastRoom != null && room.WestRoom != null;
        }

        /// <summary>
        /// Ids are given in creation order from 0, so the entrance is 0 and the boss room takes the
        /// id after the last grown room.
        /// </summary>
        private Room CreateRoom(RoomType type, string description)
        {
            Room room = new Room(roomCounter, type, description);
            generatedRooms[roomCounter] = room;
            roomCounter++;
            return room;
        }

        /// <summary>
        /// Rolls below 50 give Combat and below 75 give Treasure; the rest are Empty. Locked and
        /// Boss never come from here.
        /// </summary>
        private RoomType GetRandomRoomType()
        {
            int roll = Utility.GetRandomInt(0, 100);
            if (roll < 50) return RoomType.Combat;          // 50% combat
            if (roll < 75) return RoomType.Treasure;        // 25% treasure
            return RoomType.Empty;                          // 25% empty
        }

        private string GetRoomDescription(RoomType type)
        {
            switch (type)
            {
                case RoomType.Combat:
                    return "This room reeks of danger. Something lurks in the shadows...";
                case RoomType.Treasure:
                    return "The walls shimmer with an ethereal glow. Valuable items lie scattered about.";
                case RoomType.Empty:
                    return "An empty chamber. Only dust and silence.";
                case RoomType.Locked:
                    return "A locked room. You'll need a key to enter.";
                case RoomType.Boss:
                    return "The very air seems to vibrate with ancient power. This is the throne room of the Dark Lord!";
                default:
                    return "A mysterious chamber.";
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Room GetRoom(int roomId)
        {
            if (generatedRooms.ContainsKey(roomId))
                return generatedRooms[roomId];
            return null;
        }

        public int GetTotalRooms()
        {
            return generatedRooms.Count;
        }
    }
}
