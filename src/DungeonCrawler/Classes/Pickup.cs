/*
 * An item whose single Use applies an effect chosen by ItemType, with Value as the amount.
 * GameManager and CombatManager call Use and then remove the item, except that keys are used
 * straight from the room floor.
 */
using System;
namespace ObvoTra
{
    public class Pickup : IUsable
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public PickupType ItemType { get; set; }
        /// <summary>
        /// Heal amount, attack increase or trap damage depending on ItemType; key pickups are
        /// created with 0 and do not read it.
        /// </summary>
        public int Value { get; set; }
        public bool HasSpawned { get; set; }

        public Pickup(string name, string description, PickupType itemType, int value)
        {
            Name = name;
            Description = description;
            ItemType = itemType;
            Value = value;
            HasSpawned = false;
        }

        public void Use(Player player)
        {
            switch (ItemType)
            {
                case PickupType.Health:
                    player.Heal(Value);
                    Console.WriteLine($"You consume {Name} and restore {Value} health!");
                    break;
                case PickupType.Weapon:
                    // Raises BaseAttack itself rather than an equipment slot, so it stacks with
                    // equipment bonuses in GetTotalAttack.
                    player.BaseAttack += Value;
                    Console.WriteLine($"You found {Name}! Increases Attack by {Value}!");
                    break;
                case PickupType.Trap:
                    player.TakeDamage(Value);
                    Console.WriteLine($"Trapped by {Name}! Lose {Value} health!");
                    break;
                case PickupType.Key:
                    Console.WriteLine($"You picked up {Name}! This looks like it could open a door!");
                    // Regular keys are counted, so several Iron Keys stack, while the boss key is
                    // a single flag.
                    player.RegularKeys++;
                    break;
                case PickupType.BossKey:
                    Console.WriteLine($"You found the {Name}! This mysterious key pulses with ancient power.");
                    Console.WriteLine("Perhaps it can open a special chamber...");
                    player.HasBossKey = true;
                    break;
            }
        }

        public string GetUsageText()
        {
            return $"Use {Name}";
        }

        public void DisplayInfo()
        {
            Console.WriteLine($"{Name} - {Description}");
        }
    }
}
