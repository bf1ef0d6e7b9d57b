namespace ObvoTra;

/// <summary>
/// Holds one template per entity plus a weight list for each kind. Monsters and pickups are copied
/// on spawn, while equipment and the boss are handed out as shared instances.
/// </summary>
public class SpawnManager
{
    //store all possible entities that can spawn
    private List<Monster> availableMonsters;
    private List<Equipment> availableEquipment;
    private List<Pickup> availablePickups;
    private Boss boss;

    // track what has spawned to enforce rules
    private bool bossSpawned;
    /// <summary>
    /// Set once any equipment is handed out, and the boss is withheld until then.
    /// </summary>
    private bool equipmentSpawned;

    // weights control spawn rate (higher number = more likely to spawn)
    private List<int> monsterWeights;
    private List<int> pickupWeights;
    private List<int> equipmentWeights;

    // constructor initializes all the lists and entities
    public SpawnManager()
    {
        // create lists
        availableMonsters = new List<Monster>();
        availableEquipment = new List<Equipment>();
        availablePickups = new List<Pickup>();
        monsterWeights = new List<int>();
        pickupWeights = new List<int>();
        equipmentWeights = new List<int>();

        InitializeEntities();
    }

    private void InitializeEntities()
    {
        // add monsters - name,  description, health, maxhealth, attack, defense
        availableMonsters.Add(new Monster("Goblin", "A small green creature with sharp teeth.", 20, 20, 10, 3));
        availableMonsters.Add(new Monster("Orc", "A large brutish creature.", 50, 50, 15, 5));
        availableMonsters.Add(new Monster("Skeleton", "An animated pile of bones.", 30, 30, 15, 1));
        availableMonsters.Add(new Monster("Spider", "A giant arachnid with venomous fangs.", 15, 15, 20, 8));

        // Weights pair with monsters by index and must match the monster list in length and order:
        // Goblin 50, Orc 20, Skeleton 40, Spider 25, total 135.
        monsterWeights.Add(50);
        monsterWeights.Add(20);
        monsterWeights.Add(40);
        monsterWeights.Add(25);

        // add equipment
        availableEquipment.Add(new Equipment("Iron Sword", "A sturdy iron blade.", EquipmentType.Weapon, 5, 0, 0));
        availableEquipment.Add(new Equipment("Steel Armor", "Heavy protective plating.", EquipmentType.Armor, 0, 8, 0));
        availableEquipment.Add(new Equipment("Wooden Shield", "A basic shield for defense.", EquipmentType.Shield, 0, 5, 0));
        availableEquipment.Add(new Equipment("Silver Ring", "A mysterious silver ring.", EquipmentType.Accessory, 0, 0, 20));

        // add weights for equipment
        equipmentWeights.Add(60);
        equipmentWeights.Add(30);
        equipmentWeights.Add(50);
        equipmentWeights.Add(15);

        // add pickups - health potions
        availablePickups.Add(new Pickup("Health Potion", "Restores your health.",
            PickupType.HealthPotion, 20));
        availablePickups.Add(new Pickup("Greater Health Potion", "Restores more health.",
            PickupType.HealthPotion, 50));

        // add regular keys
        availablePickups.Add(new Pickup("Iron Key", "A simple iron key.",
            PickupType.Key, 0));
        
        // add boss key
        availablePickups.Add(new Pickup("Ancient Boss Key", "An ornate golden key that radiates power.",
            PickupType.Key, 0));

        //add treasure
        availablePickups.Add(new Pickup("Gold Coin", "Valuable treasure.",
            PickupType.Treasure, 0));

        // add weights for pickups
        pickupWeights.Add(40);
        pickupWeights.Add(20);
        pickupWeights.Add(30);
        // A weight of zero means the Ancient Boss Key is never chosen by GetWeightedRandomPickup.
        pickupWeights.Add(0);
        pickupWeights.Add(25);

        // create boss
        boss = new Boss("The Dark Lord", "A powerful entity shrouded in darkness. This is the final challenge.",
            100, 100, 15, 8, "Shadow Blast", 20);
    }

    public List<Monster> SpawnMonsters(int numberOfMonsters)
    {
        List<Monster> spawnedMonsters = new List<Monster>();

        // spawn requested number of monsters
        for (int i = 0; i < numberOfMonsters; i++)
        {
            // pick random monster based on weights
            Monster template = GetWeightedRandomMonster();

            if (template != null)
            {
                // create copy of monster so each room gets its own instance
                Monster monster = new Monster(
                    template.Name,
                    template.Description,
                    template.Health,
                    template.MaxHealth,
                    template.AttackPower,
                    template.Defense
                );
                spawnedMonsters.Add(monster);
            }
        }
        return spawnedMonsters;
    }

    // select random monster based on spawn weights
    private Monster GetWeightedRandomMonster()
    {
        // The roll falls in [0, total) and the first entry whose running total exceeds it wins,
        // e.g. 75 passes Goblin (50) and Orc (70) and stops at Skeleton (110). A zero total makes
        // Next(0, 0) return 0, so the fallback returns the first monster.
        int totalWeight = monsterWeights.Sum();
        int random = Utility.GetRandomInt(0, totalWeight);

        int currentWeight = 0;
        for (int i = 0; i < availableMonsters.Count; i++)
        {
            currentWeight += monsterWeights[i];
            if (random < currentWeight)
            {
                return availableMonsters[i];
            }
        }

        return availableMonsters[0]; //fallbacK
    }

     // spawn equipment (only unique items, enforced)
    public Equipment SpawnEquipment()
    {
        // get the item that has not spawned yet
        List<Equipment> unspawned = availableEquipment.Where(e => !e.HasSpawned).ToList();

        // Each item is handed out once per game. After all four are out this returns null until
        // Reset, and the shared instance itself is returned, not a copy.
        if (unspawned.Count > 0)
        {
            Equipment equipment = Utility.GetRandomItem(unspawned);
            equipment.HasSpawned = true;
            equipmentSpawned = true;
            return equipment;
        }

        return null;
    }

    public List<Pickup> SpawnPickups(int numberOfPickups)
    {
        List<Pickup> spawnedPickups = new List<Pickup>();

        for (int i = 0; i < numberOfPickups; i++)
        {
            Pickup template = GetWeightedRandomPickup();

            if (template != null)
            {
                Pickup pickup = new Pickup(
                    template.Name,
                    template.Description,
                    template.ItemType,
                    template.EffectValue
                );

                spawnedPickups.Add(pickup);
            }
        }
        return spawnedPickups;
    }

    // selects random pickup based on spawn weights
    private Pickup GetWeightedRandomPickup()
    {
        // The total is 115 with these weights, e.g. a roll of 50 passes Health Potion (40) and
        // stops at Greater Health Potion (60).
        int totalWeight = pickupWeights.Sum();
        int random = Utility.GetRandomInt(0, totalWeight);

        int currentWeight = 0;
        for (int i = 0; i < availablePickups.Count; i++)
        {
            currentWeight += pickupWeights[i];
            if (random < currentWeight)
            {
                return availablePickups[i];
            }
        }

        return availablePickups[0];
    }

    // check if boss should spawn
    public bool ShouldSpawnBoss()
    {
        // The boss becomes available only after some equipment has spawned, and only once per
        // game.
        return equipmentSpawned && !bossSpawned;
    }

    // get boss instance
    public Boss GetBoss()
    {
        if (ShouldSpawnBoss())
        {
            // Marking it here means a second call returns null until Reset.
            bossSpawned = true;
            return boss;
        }
        return null;
    }

    // check if boss has spawned
    public bool HasBossSpawned()
    {
        return bossSpawned;
    }

    // reset spawn manager for new game
    public void Reset()
    {
        // reset all equipment spawn flags
        foreach (Equipment equipment in availableEquipment)
        {
            equipment.HasSpawned = false;
        }

        // the boss is reused, so bring him back to full health
        boss.Health = boss.MaxHealth;
        boss.IsAlive = true;

        // Clearing both flags restores the rule that equipment must spawn before the boss.
        bossSpawned = false;
        equipmentSpawned = false;
    }
}
