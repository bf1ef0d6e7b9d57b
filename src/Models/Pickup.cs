namespace ObvoTra;

//types of pickups available
public enum PickupType
{
    HealthPotion,
    Key,
    Treasure,
    BossKey
}

// pickups are items players collect for various effects
public class Pickup : Entity
{
    // property unique to pickups
    public PickupType ItemType { get; set; }
    public int EffectValue { get; set; } //healing amount and key strength

    public Pickup(string name, string description, PickupType itemType, int effectValue) :
        // call base constructor
        base(name, description, EntityType.Pickup)
    {
        ItemType = itemType;
        EffectValue = effectValue;
    }

    // Display pickup details with effect information
    public override void DisplayInfo()
    {
        Console.WriteLine($"\n=== {Name} ===");
        Console.WriteLine($"{Description ?? ""}");
        // Only potions show an effect value, since keys and treasure ignore EffectValue.
        if (ItemType == PickupType.HealthPotion)
        {
            Console.WriteLine($"Restores {EffectValue}");

        }
    }

    // use the item on player
    public void Use(Player player)
    {
        // Use does not remove the pickup from any list. Keys add one to the count whatever
        // EffectValue holds, and treasure has no effect beyond the message.
        switch (ItemType)
        {
            case PickupType.HealthPotion:
                player.Heal(EffectValue);
                Console.WriteLine($"You used {Name} and restored {EffectValue} health!");
                break;
            case PickupType.Key:
                player.RegularKeys += 1;
                Console.WriteLine($"You obtained a {Name}!  Regular Keys: {player.RegularKeys}");
                break;
            case PickupType.BossKey:
                player.HasBossKey = true;
                Console.WriteLine($"You obtained the {Name}!  You can now access the boss room!");
                break;
            case PickupType.Treasure:
                Console.WriteLine($"You found treasure: {Name}!");
                break;
        }
    }
}
