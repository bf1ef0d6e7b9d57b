/*
 * Defines the movement directions, equipment slot types and overall game phases used across the
 * game.
 */
namespace ObvoTra;

public enum Direction
{
    North,
    South,
    East,
    West,
    Back
}
public enum EquipmentType
{
    Weapon,
    Armor,
    Shield,
    Accessory,
    Footware,
    Headware
}
public enum GameState
{
    Exploring,
    InCombat,
    GameOver,
    Victory
}
