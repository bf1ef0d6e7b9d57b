/*
 * Shared enumerations for movement directions, room kinds, entity tags, equipment slots, pickup
 * effects and game states.
 */
namespace ObvoTra
{
    /// <summary>
    /// Room.ConnectRoom has no case for Back, so connecting in that direction links nothing.
    /// </summary>
    public enum Direction { North, South, East, West, Back }
    public enum RoomType { Combat, Treasure, Empty, Boss, Locked }
    public enum EntityType { Player, Monster, Boss, Equipment, Pickup }
    public enum EquipmentType { Weapon, Armor, Accessory }
    public enum PickupType { Health, Weapon, Trap, Key, BossKey }
    public enum GameState { Exploring, InCombat, Victory, GameOver }
}
