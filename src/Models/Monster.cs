namespace ObvoTra;

public class Monster : Entity
{
    // monster specific properties
    public int Health { get; set; }
    public int MaxHealth { get; set; }
    public int AttackPower { get; set; }
    public int Defense { get; set; }
    public bool IsAlive { get; set; }

    // constructor calls the base entity constructor with EntityType.Monster
    public Monster(string name, string description, int health, int maxHealth, int attackPower, int defense)
        : base(name, description, EntityType.Monster)
    {
        Health = health;
        MaxHealth = maxHealth;
        AttackPower = attackPower;
        Defense = defense;
        IsAlive = true;
    }

    // override display method to show monster stats
    public override void DisplayInfo()
    {
        Console.WriteLine($"\n=== {Name} ===");
        Console.WriteLine($"{Description ?? ""}");
        Console.WriteLine($"Health: {Health}");
        Console.WriteLine($"Attack: {AttackPower}");
        Console.WriteLine($"Defense: {Defense}");
    }
    // method to handle monster taking damage reduces by defense stat
    public void TakeDamage(int damage)
    {
        // Defense is subtracted from every hit and the result never goes below zero, e.g. attack
        // 10 against the Goblin's defense 3 deals 7.
        int actualDamage = Math.Max(0, damage - Defense);
        Health -= actualDamage;

        // Health is clamped at zero, and IsAlive is only set to false here.
        if (Health <= 0)
        {
            Health = 0;
            IsAlive = false;
        }
    }
}
