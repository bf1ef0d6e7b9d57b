/*
 * Holds the hero's health, base stats, three equipment slots, inventory and key state. Combat
 * totals are computed on demand by adding the bonuses of whatever is equipped to the base values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvoTra
{
    public class Player
    {
        public string Name { get; set; }
        /// <summary>
        /// Counts unspent regular keys; MoveToRoom spends one per regular locked door.
        /// </summary>
        public int RegularKeys { get; set; }
        public bool HasBossKey { get; set; }
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public int BaseAttack { get; set; }
        public int BaseDefense { get; set; }
        public Equipment Weapon { get; set; }
        public Equipment Armor { get; set; }
        public Equipment Accessory { get; set; }
        public List<Pickup> Inventory { get; set; }
        /// <summary>
        /// Kept in step with GameManager's currentRoom on every move, retreat and backtrack.
        /// </summary>
        public Room CurrentRoom { get; set; }
        public bool IsAlive => Health > 0;

        /// <summary>
        /// Defaults give 100 health, 10 attack and 5 defense, starting at full health with no
        /// equipment, items or keys.
        /// </summary>
        public Player(string name, int health = 100, int attack = 10, int defense = 5)
        {
            Name = name;
            MaxHealth = health;
            Health = health;
            BaseAttack = attack;
            BaseDefense = defense;
            Weapon = null;
            Armor = null;
            Accessory = null;
            Inventory = new List<Pickup>();
            CurrentRoom = null;
            RegularKeys = 0;
            HasBossKey = false;
        }

        public int GetTotalAttack()
        {
            int total = BaseAttack;
            if (Weapon != null) total += Weapon.AttackBonus;
            if (Armor != null) total += Armor.AttackBonus;
            if (Accessory != null) total += Accessory.AttackBonus;
            return total;
        }

        /// <summary>
        /// Every slot's DefenseBonus counts: base 5 with Chainmail (5) and Cloak of Shadows (4)
        /// gives 14.
        /// </summary>
        public int GetTotalDefense()
        {
            int total = BaseDefense;
            if (Weapon != null) total += Weapon.DefenseBonus;
            if (Armor != null) total += Armor.DefenseBonus;
            if (Accessory != null) total += Accessory.DefenseBonus;
            return total;
        }

        public void TakeDamage(int damage)
        {
            // Clamped at 0, which makes IsAlive false.
            Health = Math.Max(0, Health - damage);
        }

        public void Heal(int amount)
        {
            // Capped at MaxHealth, so a 50-point potion at 80 of 100 health restores only 20.
            Health = Math.Min(MaxHealth, Health + amount);
        }

        /// <summary>
        /// Overwrites the slot named by EquipType, dropping the earlier item.
        /// </summary>
        public void Equip(Equipment equipment)
        {
            switch (equipment.EquipType)
            {
                case EquipmentType.Weapon:
                    Weapon = equipment;
                    break;
                case EquipmentType.Armor:
                    Armor = equipment;
                    break;
                case EquipmentType.Accessory:
                    Accessory = equipment;
                    break;
            }
            Console.WriteLine($"{equipment.Name} equipped!");
        }

        public void DisplayStats()
        {
            Console.WriteLine($"\n--- {Name} ---");
            Console.WriteLine($"Health: {Health}/{MaxHealth}");
            Console.WriteLine($"Attack: {GetTotalAttack()}  Defense: {GetTotalDefense()}");
        }
    }
}
