/*
 * Models a piece of gear with attack, defense and health bonuses. It also has a flag that
 * SpawnManager sets when the item is handed out, so later spawns skip it until SpawnManager.Reset
 * clears it.
 */
namespace ObvoTra;

public class Equipment : Entity
{
    // properties unique to equipment
    public EquipmentType EquipType { get; set; }
    public int AttackBonus { get; set; }
    public int DefenseBonus { get; set; }
    public int HealthBonus { get; set; }
    public bool HasSpawned { get; set; }

    public Equipment(string name, string description, EquipmentType equipType, int attackBonus, int defenseBonus, int healthBonus)
        : base(name, description, EntityType.Equipment)
    {
        EquipType = equipType;
        AttackBonus = attackBonus;
        DefenseBonus = defenseBonus;
        HealthBonus = healthBonus;
        // Each item starts unspawned, so SpawnManager can offer it until it is picked once.
        HasSpawned = false;
    }

    // display equipment and its stats
    public override void DisplayInfo()
    {
        Console.WriteLine($"\n=== {Name} ({EquipType} ===");
        Console.WriteLine($"{Description ?? ""}");
        // Only positive bonuses are printed, so an item with all bonuses at zero shows just its
        // name and description.
        if (AttackBonus > 0)
        {
            Console.WriteLine($"Attack Bonus: +{AttackBonus}");
        }
        if (DefenseBonus > 0)
        {
            Console.WriteLine($"Defense Bonus: +{DefenseBonus}");
        }
        if (HealthBonus > 0)
        {
            Console.WriteLine($"Health Bonus: +{HealthBonus}");

        }
    }
}
