namespace ObvoTra;

public enum RoomType
{
    Empty,
    Combat,
    Treasure,
    Boss,
    Locked,
    Merchant,
    Bridge
}

/// <summary>
/// Exits are direct references to neighbouring rooms, set in pairs by ConnectRoom. A null exit
/// means there is no way through.
/// </summary>
public class Room   
{
    // room property
    public int RoomId { get; set; } // unique identifier
    public RoomType Type { get; set; } // room classification
    public bool HasBeenVisited { get; set; }  // tracks if player entered
    public bool IsCleared { get; set; } // tracks if encounters are handled
    public string Description { get; set; }

    // room requirement
    public bool IsLocked { get; set; } // can player enter without key?

    /// <summary>
    /// This only matters while IsLocked is true, and Unlock leaves it unchanged.
    /// </summary>
    public bool RequiresBossKey { get; set; } // needs boss key vs regular key

    // collections store what's in the room
    public List<Monster> Monsters { get; set; }
    public List<Equipment> Equipment { get; set; }
    public List<Pickup> Pickups { get; set; }

    // connections to adjacent rooms (null if no exit that way)
    public Room NorthRoom { get; set; }
    public Room SouthRoom { get; set; }
    public Room WestRoom { get; set; }
    public Room EastRoom { get; set; }

    // constructor initializes lists and default values
    public Room(int roomId, RoomType type, string description)
    {
        RoomId = roomId;
        Type = type;
        Description = description;
        HasBeenVisited = false;
        IsCleared = false;
        IsLocked = false;
        RequiresBossKey = false;

        // create empty lists ready to be filled
        Monsters = new List<Monster>();
        Equipment = new List<Equipment>();
        Pickups = new List<Pickup>();
    }

    public void DisplayRoom()
    {
        // The console is cleared first, so anything printed before this call is lost from view.
        Console.Clear();
        Console.WriteLine("╔════════════════════════════════════════════╗");
        Console.WriteLine($"║  Room #{RoomId} - {Type}");
        Console.WriteLine("╚════════════════════════════════════════════╝");
        Console.WriteLine($"\n{Description}");

        // show lock status if room is locked
        if (IsLocked)
        {
            string keyType = RequiresBossKey ? "Boss Key" : "Key";
            Console.WriteLine($"This room is locked!  Requires: {keyType}");

        }

        // list all monsters if any
        if (Monsters.Count > 0)
        {
            Console.WriteLine($"\n⚔ Enemies Present: {Monsters.Count}");
            foreach (Monster monster in Monsters)
            {
                Console.WriteLine($"  - {monster.Name} (HP: {monster.Health})");
            }
             
        }

        // list all equipment avaiable
        if (Equipment.Count > 0)
        {
            Console.WriteLine("\n⚡ Equipment Available:");
            foreach (Equipment equip in Equipment)
            {
                Console.WriteLine($"  - {equip.Name} [{equip.EquipType}]");
            }
        }

        // list all pickups any
        if (Pickups.Count > 0)
        {
            Console.WriteLine("\n💎 Items Available:");
            foreach (Pickup pickup in Pickups)
            {
                Console.WriteLine($"  - {pickup.Name}");
            }
        }

         // message if room is completely empty
        if (Monsters.Count == 0 && Equipment.Count == 0 && Pickups.Count == 0)
        {
            // Emptiness is judged by the three lists only, and IsCleared plays no part.
            Console.WriteLine("\nThe room is empty.");
        }

        // show available exits
        Console.WriteLine("\n--- Available Exits ---");
        // Locked exits are still listed, just marked, so the player can see where a key is needed.
        if (NorthRoom != null)
        {
            string lockStatus = NorthRoom.IsLocked ? " (Locked)" : "";
            Console.WriteLine($"  [N] North{lockStatus}");
        }
        if (SouthRoom != null)
        {
            string lockStatus = SouthRoom.IsLocked ? " (Locked)" : "";
            Console.WriteLine($"  [S] South{lockStatus}");
        }
        if (EastRoom != null)
        {
            string lockStatus = EastRoom.IsLocked ? " (Locked)" : "";
            Console.WriteLine($"  [E] East{lockStatus}");
        }
        if (WestRoom != null)
        {
            string lockStatus = WestRoom.IsLocked ? " (Locked)" : "";
            Console.WriteLine($"  [W] West{lockStatus}");
        }
    }

    // method to unlock the room when player uses key
    public void Unlock()
    {
        // Only the lock flag changes. No key is taken from the player here, and RequiresBossKey is
        // kept.
        IsLocked = false;
        Console.WriteLine($"\n* Room#{RoomId} has been unlocked!");
    }

    // connect this room to another room bidrectionally
    // when you connect north, the other room automatically connects south back
    public void ConnectRoom(Direction direction, Room room)
    {
        // room must not be null, because the back link is written through it. Back matches no case
        // and changes nothing. An existing link in that direction is overwritten without clearing
        // the old neighbour's back link.
        switch (direction)
        {
            case Direction.North:
                NorthRoom = room;
                room.SouthRoom = this;  // connect back
                break;
            case Direction.South:
                SouthRoom = room;
                room.NorthRoom = this;  // connect back
                break;
            case Direction.East:
                EastRoom = room;
                room.WestRoom = this;   // connect back
                break;
            case Direction.West:
                WestRoom = room;
                room.EastRoom = this;   // connect back
                break;
        }
    }

    // get room in a direction returns null if no room that way
    public Room GetRoomInDirection(Direction direction)
    {
        // Back and any other value give null, the same as a missing exit.
        return direction switch
        {
            Direction.North => NorthRoom,
            Direction.South => SouthRoom,
            Direction.East => EastRoom,
            Direction.West => WestRoom,
            _ => null
        };
    }
}
