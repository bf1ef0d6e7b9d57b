/*
 * A monster variant that carries a named special ability with fixed damage. The enemy turn in
 * CombatManager checks whether its Monster is a Boss to reach that ability, and DisplayInfo
 * replaces the base layout with a framed banner plus an ability line.
 */
using System;

namespace ObvoTra
{
    public class Boss : Monster
    {
        public string SpecialAbility { get; set; }
        public int SpecialAbilityDamage { get; set; }

        public Boss(string name, string description, int health, int maxHealth, int attackPower, int defense, string specialAbility, int specialAbilityDamage) : base(name, description, health, maxHealth, attackPower, defense)
        {
            // Overrides the Monster tag set by the base constructor, so GameManager can spot the
            // game-winning kill by checking Type.
            Type = EntityType.Boss;
            SpecialAbility = specialAbility;
            SpecialAbilityDamage = specialAbilityDamage;
        }

        public int UseSpecialAbility()
        {
            Console.WriteLine($"\n{Name} UseSpecialAbility {SpecialAbility}!");
            return SpecialAbilityDamage;
        }

        public override void DisplayInfo()
        {
            Console.WriteLine("\n╔════════════════════════════════╗");
            Console.WriteLine("║   *** BOSS: " + Name + " ***   ║");
            Console.WriteLine("╚════════════════════════════════╝");

            Console.WriteLine(Description);
            Console.WriteLine($"Health: {Health}");
            Console.WriteLine($"Attack: {AttackPower}");
            Console.WriteLine($"Defense: {Defense}");
            Console.WriteLine($"Special: {SpecialAbility} ({SpecialAbilityDamage} damage)");
        }
    }
}
