/*
 * One dungeon cell: its type, its lock and visit flags, up to four neighbor links, and the
 * monsters, equipment and pickups lying in it. ConnectRoom builds the map by linking two rooms
 * both ways, and DisplayRoom prints the room, its exits and its contents each time GameLoop draws
 * it.
 */
using System;
using System.Collections.Generic;

namespace ObvoTra
{
    public class Room
    {
        public int RoomId { get; set; }
        public RoomType Type { get; set; }
        public string Description { get; set; }
        public bool HasBeenVisited { get; set; }
        /// <summary>
        /// Set by GameManager when the last monster in the room is defeated.
        /// </summary>
        public bool IsCleared { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>
        /// Set only on the boss room, so MoveToRoom asks for the boss key instead of a regular key.
        /// </summary>
        public bool RequiresBossKey { get; set; }

        public Room NorthRoom { get; set; }
        public Room SouthRoom { get; set; }
        public Room EastRoom { get; set; }
        public Room WestRoom { get; set; }

        /// <summary>
        /// Lists start empty rather than null, so callers can check Count without a null test.
        /// </summary>
        public List<Monster> Monsters { get; set; }
        public List<Equipment> Equipment { get; set; }
        public List<Pickup> Pickups { get; set; }

        public Room(int id, RoomType type, string description)
        {
            RoomId = id;
            Type = type;
            Description = description;
            HasBeenVisited = false;
            IsCleared = false;
            IsLocked = false;
            RequiresBossKey = false;

            Monsters = new List<Monster>();
            Equipment = new List<Equipment>();
            Pickups = new List<Pickup>();
        }

        /// <summary>
        /// Links both ways so the opposite exit of the new room leads back here: connecting A north
        /// to B sets A.NorthRoom = B and B.SouthRoom = A. An existing link in either room is
        /// overwritten, and Direction.Back matches no case and does nothing.
        /// </summary>
        public void ConnectRoom(Direction direction, Room room)
        {
            switch (direction)
            {
                case Direction.North:
                    NorthRoom = room;
                    room.SouthRoom = this;
                    break;
                case Direction.South:
                    SouthRoom = room;
                    room.NorthRoom = this;
                    break;
                case Direction.East:
                    EastRoom = room;
                    room.WestRoom = this;
                    break;
                case Direction.West:
                    WestRoom = room;
                    room.EastRoom = this;
                    break;
            }
        }

        /// <summary>
        /// Clears only the lock flag; RequiresBossKey and Type stay as they were.
        /// </summary>
        public void Unlock()
        {
            IsLocked = false;
        }

        public void DisplayRoom()
        {
            Console.Clear();
            Console.WriteLine("╔════════════════════════════════════════════╗");
            // The title shows the room's Type, which for rooms locked during generation reads
            // Locked.
            Console.WriteLine($"║         ROOM #{RoomId} - {Type}         ║");
            Console.WriteLine("╚════════════════════════════════════════════╝");
            Console.WriteLine(Description);

            // Always display available exits
            Console.WriteLine("\n--- Exits ---");
            DisplayExits();

            // Display other room contents
            if (Monsters.Count > 0)
            {
                Console.WriteLine("\n--- Enemies ---");
                foreach (Monster monster in Monsters)
                    monster.DisplayInfo();
            }

            if (Equipment.Count > 0)
            {
                Console.WriteLine("\n--- Equipment on Ground ---");
                foreach (Equipment item in Equipment)
                    Console.WriteLine($"• {item.Name} [{item.EquipType}]");
            }

            if (Pickups.Count > 0)
            {
                Console.WriteLine("\n--- Items on Ground ---");
                foreach (Pickup pickup in Pickups)
                    Console.WriteLine($"• {pickup.Name}");
            }
        }

        private void DisplayExits()
        {
            if (NorthRoom != null) Console.WriteLine("  [North] ↑");
            if (SouthRoom != null) Console.WriteLine("  [South] ↓");
            if (EastRoom != null) Console.WriteLine("  [East]  →");
            if (WestRoom != null) Console.WriteLine("  [West]  ←");
        }
    }
}
