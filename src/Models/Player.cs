/*
 * Holds the player's stats, four equipment slots, keys, inventory and current room. GetTotalAttack
 * and GetTotalDefense work out combat numbers from these on every call, so a newly equipped item
 * counts at once. TakeDamage subtracts total defense before lowering health and marks the player
 * dead at zero. Equip replaces whatever held the slot and raises MaxHealth by any health bonus,
 * and Heal never goes above MaxHealth.
 */
namespace ObvoTra;

public class Player
{
    // player stats
    public string Name { get; set; }
    public int Health { get; set; }
    public int MaxHealth { get; set; }
    public int BaseAttack { get; set; }
    public int BaseDefense { get; set; }
    public bool IsAlive { get; set; }

    // equipment and inventory
    public Equipment EquippedWeapon { get; set; }
    public Equipment EquippedArmor { get; set; }
    public Equipment EquippedShield { get; set; }
    public Equipment EquippedAccessory { get; set; }
    public List<Pickup> Inventory { get; set; }

    // Key inventory
    public int RegularKeys { get; set; }
    public bool HasBossKey { get; set; }

    // current location
    public Room CurrentRoom { get; set; }

    //constructor initializes player with starting stats
    public Player(string name)
    {
        Name =  name;
        MaxHealth = 100;
        // Health is assigned after MaxHealth so the player starts full, at 100/100.
        Health = MaxHealth;
        BaseAttack = 10;
        BaseDefense = 5;
        IsAlive = true;
        Inventory = new List<Pickup>();
        // RegularKeys is raised by Pickup.Use for key pickups, and HasBossKey is set there for
        // boss keys.
        RegularKeys = 0;
        HasBossKey = false;
    }

    // calculate total attack including equipment bonus
    public int GetTotalAttack()
    {
        // Every filled slot adds its AttackBonus, even non-weapons whose bonus is zero; for
        // example, base 10 plus an Iron Sword's +5 gives 15.
        int attack = BaseAttack;
        if (EquippedWeapon != null)
        {
            attack += EquippedWeapon.AttackBonus;
        }
        // check for equipment stats across multiple slots
        if (EquippedArmor != null)
        {
            attack += EquippedArmor.AttackBonus;
        }
        if (EquippedShield != null)
        {
            attack += EquippedShield.AttackBonus;
        }
        if (EquippedAccessory != null)
        {
            attack += EquippedAccessory.AttackBonus;
        }
        return attack;
    }

    // calculate total defense including equipment
    public int GetTotalDefense()
    {
        // For example, base 5 with Steel Armor +8 and a Wooden Shield +5 gives 18.
        int defense = BaseDefense;

        // check for defense items across equipment slots
        if (EquippedWeapon != null)
        {
            defense += EquippedWeapon.DefenseBonus;
        }
        if (EquippedArmor != null)
        {
            defense += EquippedArmor.DefenseBonus;
        }
        if (EquippedShield != null)
        {
            defense += EquippedShield.DefenseBonus;
        }
        if (EquippedAccessory != null)
        {
            defense += EquippedAccessory.DefenseBonus;
        }

        return defense;
    }

    // equip an item to appropriate slot
    public void Equip(Equipment equipment)
    {
        // Any EquipmentType without a case here leaves every slot unchanged, but the health bonus
        // below still applies and the message still prints.
        switch (equipment.EquipType)
        {
            case EquipmentType.Weapon:
                EquippedWeapon = equipment;
                break;
            case EquipmentType.Armor:
                EquippedArmor = equipment;
                break;
            case EquipmentType.Shield:
                EquippedShield = equipment;
                break;
            case EquipmentType.Accessory:
                EquippedAccessory = equipment;
                break;
        }

        // apply health bonus immediately if equipment gives it
        if (equipment.HealthBonus > 0)
        {
            // MaxHealth and Health rise by the same amount, so a player at 80/100 equipping the
            // Silver Ring (+20) ends at 100/120.
            MaxHealth += equipment.HealthBonus;
            Health += equipment.HealthBonus;
        }

        Console.WriteLine($"\nYou equipped {equipment.Name}!");
    }

    // handle taking damage reduces by defense
    public void TakeDamage(int damage)
    {
        // Math.Max keeps damage from going negative, so an attack at or below total defense deals
        // 0; for example, a Spider's 20 against defense 5 deals 15.
        int actualDamage = Math.Max(0, damage - GetTotalDefense());
        Health -= actualDamage;
        Console.WriteLine($"You took {actualDamage} damage! Health: {Health}/{MaxHealth}");

        if (Health <= 0)
        {
            // Health is clamped to 0, so displays never show a negative value.
            Health = 0;
            IsAlive = false;
            Console.WriteLine($"\nYou have died...");
        }
    }

     // heal player by amount but dont exceed max health
    public void Heal(int amount)
    {
        // For example, at 90/100, Heal(20) stops at 100, but the message still reports the 20
        // requested.
        Health = Math.Min(MaxHealth, Health + amount);
        Console.WriteLine($"Healed {amount} HP! Health: {Health}/{MaxHealth}");
    }

    public void DisplayStats()
    {
        Console.WriteLine($"\n=== {Name}'s Stats ===");
        Console.WriteLine($"Health: {Health}/{MaxHealth}");
        Console.WriteLine($"Attack: {GetTotalAttack()} (Base: {BaseAttack})");
        Console.WriteLine($"Defense: {GetTotalDefense()} (Base: {BaseDefense})");

        Console.WriteLine($"\n--- Keys ---");
        Console.WriteLine($"Regular Keys: {RegularKeys}");
        Console.WriteLine($"Boss Key: {(HasBossKey ?  "Yes" : "No")}");

        Console.WriteLine($"\n--- Equipment ---");
        // Empty slots print "None" through the null-conditional and null-coalescing operators.
        Console.WriteLine($"Weapon: {EquippedWeapon?.Name ?? "None"}");
        Console.WriteLine($"Armor: {EquippedArmor?.Name ?? "None"}");
        Console.WriteLine($"Shield: {EquippedShield?.Name ?? "None"}");
        Console.WriteLine($"Accessory: {EquippedAccessory?.Name ?? "None"}");

         Console.WriteLine($"\n--- Inventory ({Inventory.Count} items) ---");
        if (Inventory.Count > 0)
        {
            foreach (var item in Inventory)
            {
                Console.WriteLine($"- {item.Name}");
            }
        }
        else
        {
            Console.WriteLine("Empty");
        }
    }
}
