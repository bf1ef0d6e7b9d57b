/*
 * Builds fixed catalogues of monsters, equipment and pickups once and hands out fresh copies on
 * request, so damage taken by one spawned monster never touches the templates or other spawns. The
 * three Initialize methods must fill the lists before any Spawn call, which the constructor
 * ensures. GetBoss builds a new boss with the same stats on each call.
 */
using System;
using System.Collections.Generic;

namespace ObvoTra
{
    public class SpawnManager
    {
        private Random random;
        private List<Monster> monsterTemplates;
        private List<Equipment> equipmentTemplates;
        private List<Pickup> pickupTemplates;

        /// <summary>
        /// The template lists are filled here, so a SpawnManager is ready as soon as it is
        /// constructed; DungeonGenerator receives this instance and calls it while populating
        /// rooms.
        /// </summary>
        public SpawnManager()
        {
            random = new Random();
            InitializeMonsters();
            InitializeEquipment();
            InitializePickups();
        }

        private void InitializeMonsters()
        {
            // Arguments after the description are health, max health, attack and defense, and each
            // template starts at full health.
            monsterTemplates = new List<Monster>
            {
                new Monster("Goblin", "A small, green, sneaky creature with beady eyes.", 30, 30, 8, 3),
                new Monster("Skeleton Warrior", "An animated skeleton wielding a rusty sword.", 40, 40, 10, 4),
                new Monster("Orc Brute", "A massive, green-skinned brute with brutish strength.", 60, 60, 12, 8),
                new Monster("Dark Mage", "A robed figure crackling with dark energy.", 35, 35, 15, 5),
                new Monster("Shadow Assassin", "A stealthy killer that seems to exist between shadows.", 45, 45, 14, 6),
                new Monster("Troll", "A massive lumbering creature with regenerative abilities!", 55, 55, 11, 7)
            };
        }

        private void InitializeEquipment()
        {
            // Bonus arguments are attack, defense and health, in that order; an Iron Sword gives
            // +5 attack and +1 defense.
            equipmentTemplates = new List<Equipment>
            {
                new Equipment("Rusty Sword", "An old but serviceable weapon.", EquipmentType.Weapon, 3, 0, 0),
                new Equipment("Iron Sword", "A sturdy sword with good balance.", EquipmentType.Weapon, 5, 1, 0),
                new Equipment("Steel Blade", "A finely crafted blade that feels perfectly balanced in your hand.", EquipmentType.Weapon, 7, 0, 0),
                new Equipment("Battle Axe", "A heavy two-handed weapon that hits like a truck.", EquipmentType.Weapon, 9, 0, 0),

                new Equipment("Leather Armor", "Basic leather armor that provides some protection.", EquipmentType.Armor, 0, 3, 10),
                new Equipment("Chainmail", "Sturdy chainmail that protects your torso well.", EquipmentType.Armor, 0, 5, 15),
                new Equipment("Plate Armor", "Heavy plate armor offering excellent protection.", EquipmentType.Armor, 0, 8, 25),

                new Equipment("Ring of Strength", "A silver ring that enhances your muscles.", EquipmentType.Accessory, 2, 2, 0),
                new Equipment("Amulet of Vitality", "An ornate amulet that strengthens your life force.", EquipmentType.Accessory, 0, 0, 20),
                new Equipment("Cloak of Shadows", "A dark cloak that makes you harder to hit.", EquipmentType.Accessory, 0, 4, 0)
            };
        }

        private void InitializePickups()
        {
            // The Health Risk value is drawn once here, in the range GetRandomInt(-5, 51) gives,
            // so every Health Risk this manager spawns copies that same value, which can be
            // negative.
            pickupTemplates = new List<Pickup>
            {
                new Pickup("Health Potion", "Restores 30 health when used.", PickupType.Health, 30),
                new Pickup("Greater Health Potion", "Restores 50 health when used.", PickupType.Health, 50),
                new Pickup("Weapon Upgrade", "Temporarily increases your attack power.", PickupType.Weapon, 2),
                new Pickup("Trap Spike", "A dangerous trap that hurts when stepped on.", PickupType.Trap, 5),
                new Pickup("Health Risk", "A potion with unknown effects.", PickupType.Health, Utility.GetRandomInt(-5, 51))
            };
        }
        /// <summary>
        /// Each pick copies the template's health, so every spawned monster starts at full health;
        /// a count of 0 returns an empty list.
        /// </summary>
        public List<Monster> SpawnMonsters(int count)
        {
            List<Monster> spawned = new List<Monster>();
            for (int i = 0; i < count; i++)
            {
                Monster template = Utility.GetRandomItem<Monster>(monsterTemplates);
                spawned.Add(new Monster(template.Name, template.Description, template.Health,
                    template.MaxHealth, template.AttackPower, template.Defense));
            }
            return spawned;
        }

        /// <summary>
        /// Returns one new Equipment copied from a randomly picked template.
        /// </summary>
        public Equipment SpawnEquipment()
        {
            Equipment template = Utility.GetRandomItem<Equipment>(equipmentTemplates);
            return new Equipment(template.Name, template.Description, template.EquipType,
                template.AttackBonus, template.DefenseBonus, template.HealthBonus);
        }

        /// <summary>
        /// Copies each value as stored on the template, including the fixed Health Risk roll.
        /// </summary>
        public List<Pickup> SpawnPickups(int count)
        {
            List<Pickup> spawned = new List<Pickup>();
            for (int i = 0; i < count; i++)
            {
                Pickup template = Utility.GetRandomItem<Pickup>(pickupTemplates);
                spawned.Add(new Pickup(template.Name, template.Description,
                    template.ItemType, template.Value));
            }
            return spawned;
        }

        /// <summary>
        /// Each call builds a new boss with 150 health, 20 attack, 12 defense and a Dark Slam
        /// special dealing 35.
        /// </summary>
        public Boss GetBoss()
        {
            return new Boss("The Dark Lord", "A towering figure wreathed in shadow and fire. The ultimate evil.",
                150, 150, 20, 12, "Dark Slam", 35);
        }
    }
}
