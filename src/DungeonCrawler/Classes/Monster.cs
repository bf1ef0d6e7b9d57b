/*
 * Combat stats for a regular enemy. IsAlive is derived from Health, and CombatManager lowers
 * Health through TakeDamage until it reaches zero.
 */
namespace ObvoTra
{
    public class Monster : Entity
    {
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public int AttackPower { get; set; }
        public int Defense { get; set; }
        public bool IsAlive => Health > 0;

        public Monster(string name, string description, int health, int maxHealth, int attackPower, int defense) : base(name, description, EntityType.Monster)
        {
            Health = health;
            MaxHealth = maxHealth;
            AttackPower = attackPower;
            Defense = defense;
        }

        public void TakeDamage(int damage)
        {
            // Clamped at 0, so Health never goes negative and IsAlive turns false once damage
            // covers the remaining health; for example, 30 health taking 35 ends at 0.
            Health = Math.Max(0, Health - damage);
        }

        public int AttackPlayer()
        {
            return AttackPower;
        }

        public override void DisplayInfo()
        {
            Console.WriteLine($"\n=== {Name} ===");
            Console.WriteLine(Description);
            Console.WriteLine($"Health: {Health}/{MaxHealth}");
            Console.WriteLine($"Attack: {AttackPower}  Defense: {Defense}");
        }
    }
}
