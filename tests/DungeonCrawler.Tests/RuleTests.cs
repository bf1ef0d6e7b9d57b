/*
 * Tests the game's rules by calling its classes directly, with no game process. They cover the
 * layout of generated dungeons, the order in which SpawnManager hands out equipment and the boss,
 * damage and healing on Player and Monster, the effect of each pickup type, PathTracker's history,
 * and two-way room links. AllRooms lists a generated dungeon's rooms by number, starting at 0.
 */
using Xunit;

namespace ObvoTra.Tests;

// The rules the jobs rest on, through the game's own classes.
public class RuleTests
{
    /// <summary>
    /// Every room number from 0 up to the total is looked up, so each must return a room.
    /// </summary>
    static List<Room> AllRooms(DungeonGenerator generator) =>
        Enumerable.Range(0, generator.GetTotalRooms()).Select(generator.GetRoom).ToList();

    [Fact]
    public void GeneratedDungeonHasOneLockedBossRoomAndTheKeysToReachIt()
    {
        var generator = new DungeonGenerator(new SpawnManager());
        Room entrance = generator.GenerateDungeon(30, 50);
        List<Room> rooms = AllRooms(generator);

        Assert.InRange(rooms.Count, 30, 50);
        Assert.Equal(0, entrance.RoomId);
        Assert.Same(entrance, rooms[0]);

        // Exactly one boss room; it is locked behind the boss key and holds only The Dark Lord.
        Room boss = Assert.Single(rooms, r => r.Type == RoomType.Boss);
        Assert.True(boss.IsLocked && boss.RequiresBossKey);
        Assert.Equal("The Dark Lord", Assert.IsType<Boss>(Assert.Single(boss.Monsters)).Name);

        var keyRooms = rooms.Where(r => r.Pickups.Any(p => p.ItemType == PickupType.BossKey)).ToList();
        // Exactly one room holds the boss key, holding a single one. That room is unlocked, so the
        // key can be reached.
        Assert.Single(Assert.Single(keyRooms).Pickups, p => p.ItemType == PickupType.BossKey);
        Assert.False(keyRooms[0].IsLocked);
        int lockedRooms = rooms.Count(r => r.IsLocked && !r.RequiresBossKey);
        Assert.True(lockedRooms > 0);
        // Each room locked by a regular key needs at least one Key pickup somewhere in the
        // dungeon.
        Assert.True(rooms.Sum(r => r.Pickups.Count(p => p.ItemType == PickupType.Key)) >= lockedRooms);
    }

    [Fact]
    public void GeneratedDungeonHasTheTargetRoomCount()
    {
        var generator = new DungeonGenerator(new SpawnManager());
        // With minimum and maximum both 30, the count must be exactly 30.
        generator.GenerateDungeon(30, 30);
        Assert.Equal(30, generator.GetTotalRooms());
    }

    [Fact]
    public void EveryRoomTheBossRoomTooIsReachedFromTheEntrance()
    {
        // the boss room was joined to itself in about one dungeon of forty
        for (int i = 0; i < 300; i++)
        {
            var generator = new DungeonGenerator(new SpawnManager());
            var reached = new HashSet<Room> { generator.GenerateDungeon(30, 50) };
            var queue = new Queue<Room>(reached);
            while (queue.Count > 0)
            {
                Room room = queue.Dequeue();
                foreach (Room next in new[] { room.NorthRoom, room.SouthRoom, room.EastRoom, room.WestRoom })
                    if (next != null && reached.Add(next))
                        queue.Enqueue(next);
            }
            Assert.Equal(generator.GetTotalRooms(), reached.Count);
        }
    }

    [Fact]
    public void EquipmentSpawnsOnceEachAndTheBossOnlyAfterEquipmentAndOnce()
    {
        var spawner = new SpawnManager();
        // The boss is withheld while equipment remains.
        Assert.Null(spawner.GetBoss());

        var names = new HashSet<string>();
        for (Equipment e; (e = spawner.SpawnEquipment()) != null;)
            Assert.True(names.Add(e.Name));
        // Four distinct pieces come out before the spawner runs dry, and then it stays dry.
        Assert.Equal(4, names.Count);
        Assert.Null(spawner.SpawnEquipment());

        Boss boss = spawner.GetBoss();
        Assert.Equal("The Dark Lord", boss.Name);
        Assert.Null(spawner.GetBoss());

        // a new game after the boss fight meets the boss at full health again
        boss.TakeDamage(500);
        // Reset must hand out equipment again and a fresh boss at full health, even after the last
        // boss took 500 damage.
        spawner.Reset();
        Assert.NotNull(spawner.SpawnEquipment());
        Boss again = spawner.GetBoss();
        Assert.Equal((again.MaxHealth, true), (again.Health, again.IsAlive));
    }

    [Fact]
    public void PlayerEquipmentFillsItsSlotAndAddsItsBonuses()
    {
        var player = new Player("Hero");
        player.Equip(new Equipment("Sword", "", EquipmentType.Weapon, 5, 0, 0));
        player.Equip(new Equipment("Plate", "", EquipmentType.Armor, 0, 8, 0));
        player.Equip(new Equipment("Buckler", "", EquipmentType.Shield, 1, 5, 0));
        player.Equip(new Equipment("Ring", "", EquipmentType.Accessory, 0, 0, 20));

        Assert.Equal(new[] { "Sword", "Plate", "Buckler", "Ring" },
            new[] { player.EquippedWeapon, player.EquippedArmor, player.EquippedShield, player.EquippedAccessory }.Select(e => e.Name));
        // Attack 10 + 5 + 1 = 16, and defense 5 + 8 + 5 = 18. The ring's 20 raises the maximum to
        // 120 and the current health with it.
        Assert.Equal(16, player.GetTotalAttack());
        Assert.Equal(18, player.GetTotalDefense());
        Assert.Equal(120, player.MaxHealth);
        Assert.Equal(120, player.Health);
    }

    [Fact]
    public void PlayerTakesDamageLessDefenseDiesAtZeroAndHealsUpToMax()
    {
        var player = new Player("Hero");
        // Defense is 5: a blow of 3 does nothing and 35 takes 30. Healing 20 gives 90, and healing
        // 50 stops at 100. A blow of 200 leaves 0, not a negative value.
        player.TakeDamage(3);
        Assert.Equal(100, player.Health);
        player.TakeDamage(35);
        Assert.Equal(70, player.Health);
        player.Heal(20);
        Assert.Equal(90, player.Health);
        player.Heal(50);
        Assert.Equal(100, player.Health);
        Assert.True(player.IsAlive);
        player.TakeDamage(200);
        Assert.Equal(0, player.Health);
        Assert.False(player.IsAlive);
    }

    [Fact]
    public void MonsterTakesDamageLessDefenseAndDiesAtZero()
    {
        var goblin = new Monster("Goblin", "", 20, 20, 10, 3);
        // A blow of 2 does nothing and 13 takes 10, so 3 is subtracted from each blow.
        goblin.TakeDamage(2);
        Assert.Equal(20, goblin.Health);
        goblin.TakeDamage(13);
        Assert.Equal(10, goblin.Health);
        Assert.True(goblin.IsAlive);
        goblin.TakeDamage(50);
        Assert.Equal(0, goblin.Health);
        Assert.False(goblin.IsAlive);
    }

    [Fact]
    public void EachPickupTypeHasItsEffect()
    {
        var player = new Player("Hero");
        // 45 less 5 defense leaves 60, and the potion brings it to 80. Each key raises the count
        // at once, and treasure changes neither health nor keys.
        player.TakeDamage(45);
        new Pickup("Health Potion", "", PickupType.HealthPotion, 20).Use(player);
        Assert.Equal(80, player.Health);
        new Pickup("Iron Key", "", PickupType.Key, 0).Use(player);
        new Pickup("Iron Key", "", PickupType.Key, 0).Use(player);
        Assert.Equal(2, player.RegularKeys);
        Assert.False(player.HasBossKey);
        new Pickup("Ancient Boss Key", "", PickupType.BossKey, 0).Use(player);
        Assert.True(player.HasBossKey);
        new Pickup("Gold Coin", "", PickupType.Treasure, 0).Use(player);
        Assert.Equal((80, 2), (player.Health, player.RegularKeys));
    }

    [Fact]
    public void PathTrackerGoesBackOneRoomAtATimeAndCountsDepth()
    {
        var path = new PathTracker();
        Room first = new Room(0, RoomType.Empty, ""), second = new Room(1, RoomType.Combat, ""), third = new Room(2, RoomType.Empty, "");
        path.AddRoom(first);
        // A single room can't go back, and GoBack then returns null; depth counts the rooms still
        // on the path.
        Assert.False(path.CanGoBack());
        Assert.Null(path.GoBack());
        path.AddRoom(second);
        path.AddRoom(third);
        Assert.Equal(new[] { first, second, third }, path.GetFullPath());
        Assert.Equal(3, path.GetDepth());
        Assert.Same(second, path.GoBack());
        Assert.Same(first, path.GoBack());
        Assert.Equal(1, path.GetDepth());
        Assert.False(path.CanGoBack());
    }

    [Fact]
    public void ConnectRoomJoinsBothWays()
    {
        // Each direction is paired with its opposite, so a link must be readable from both rooms.
        var pairs = new[] { (Direction.North, Direction.South), (Direction.South, Direction.North),
            (Direction.East, Direction.West), (Direction.West, Direction.East) };
        foreach (var (way, back) in pairs)
        {
            Room here = new Room(0, RoomType.Empty, ""), there = new Room(1, RoomType.Empty, "");
            here.ConnectRoom(way, there);
            Assert.Same(there, here.GetRoomInDirection(way));
            Assert.Same(here, there.GetRoomInDirection(back));
        }
    }
}
