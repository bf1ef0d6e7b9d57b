/*
 * Runs the real game in a terminal through GameSession and checks what it prints for each player
 * action. Some tests type fixed input into a fresh game from StartGame. Others let GameBot.Play
 * run random games until a wanted screen appears, then type on from there. Number and RoomNumber
 * read values from screens, and BackToRoom returns a game from fights or messages to the room
 * menu.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ObvoTra.Tests;

// Each job of the game, played in the built game under a pseudo-terminal.
public class GameJobTests
{
    /// <summary>
    /// Enters a name and dismisses the generation screen, leaving the game at the entrance room.
    /// </summary>
    static GameSession StartGame()
    {
        var game = new GameSession();
        game.Line("Hero");
        game.Key();
        return game;
    }

    /// <summary>
    /// The last match is taken, because a log or screen can hold several and the latest is wanted;
    /// no match throws.
    /// </summary>
    static int Number(string text, string pattern) =>
        int.Parse(Regex.Matches(text, pattern).Last().Groups[1].Value);

    static int RoomNumber(string text) => Number(text, @"Room #(\d+) - ");

    // leaves a fight by retreating and goes on to the next room screen
    static string BackToRoom(GameSession game)
    {
        // Numbered prompts get 0 (retreat, skip or cancel); any other stop gets a key press, until
        // the room menu shows.
        while (!game.Screen.Contains("[Q] Quit Game"))
            if (game.Screen.EndsWith("): ")) game.Line("0"); else game.Key();
        return game.Screen;
    }

    [Fact]
    public void StartRefusesAnEmptyNameAndShowsTheEntrance()
    {
        using var game = new GameSession();
        Assert.EndsWith("Enter your character name: ", game.Screen);
        Assert.Contains("Invalid input.  Please enter something.", game.Line("   "));
        string generated = game.Line("Hero");
        // The generated room count must equal the announced target.
        Assert.Equal(Number(generated, @"Target: (\d+) rooms"), Number(generated, @"Dungeon generated with (\d+) rooms!"));
        string entrance = game.Key();
        Assert.Contains("Room #0 - Empty", entrance);
        Assert.Matches(@"--- Available Exits ---\n(  \[[NSEW]\] \w+( \(Locked\))?\n)+", entrance);
        Assert.Contains("--- Hero's Health: 100/100 ---", entrance);
    }

    [Fact]
    public void MovingGoesThroughAnExitAndRefusesAWallOrAnUnknownKey()
    {
        // an entrance with exits on all four sides has no wall to try, so such a game is left for another
        for (int i = 0; i < 20; i++)
        {
            using var game = StartGame();
            string entrance = game.Screen;
            // The first direction not listed as an exit is a wall; the exit pattern requires the
            // line to end right after the name, so an exit marked "(Locked)" is not chosen.
            string wall = "NSEW".Where(d => !entrance.Contains($"[{d}] ")).Select(d => d.ToString()).FirstOrDefault();
            var open = Regex.Match(entrance, @"\[([NSEW])\] \w+\n");
            if (wall == null || !open.Success)
                continue;
            Assert.Contains("Can't go that way!", game.Line(wall));
            Assert.Contains("Room #0 - ", game.Key());
            Assert.Contains("Invalid input!", game.Line("X"));
            Assert.Contains("Room #0 - ", game.Key());
            // The number pattern excludes Room #0, so the move must have left the entrance.
            Assert.Matches(@"Room #[1-9]\d* - ", game.Line(open.Groups[1].Value));
            return;
        }
        Assert.Fail("No entrance of 20 games had a wall.");
    }

    [Fact]
    public void LockedDoorsOpenOnlyWithTheRightKey()
    {
        using (var game = GameBot.Play(s => s.Contains("This door is locked! You need a key to enter.")).Game)
        {
            // The last room number in the log is the room before the refused move; the key press
            // must return there.
            int room = RoomNumber(game.Log);
            Assert.Equal(room, RoomNumber(game.Key()));
            Assert.Contains("Regular Keys: 0", game.Line("M"));
        }
        using (var game = GameBot.Play(s => s.Contains("You use a key to unlock the door!")).Game)
        {
            // The count announced at unlocking must match the stats page later.
            int left = Number(game.Screen, @"Keys remaining: (\d+)");
            Assert.Contains("has been unlocked!", game.Screen);
            game.Key();
            BackToRoom(game);
            Assert.Contains($"Regular Keys: {left}\n", game.Line("M"));
        }
        // the boss door stays shut, also to a player who holds regular keys
        string stats = "";
        // Up to 20 games are tried until the boss door is refused while regular keys are held;
        // every refusal must show no boss key.
        for (int i = 0; i < 20 && !Regex.IsMatch(stats, @"Regular Keys: [1-9]"); i++)
        {
            using var game = GameBot.Play(s => s.Contains("This door is locked! You need the Boss Key to enter.")).Game;
            int room = RoomNumber(game.Log);
            Assert.Equal(room, RoomNumber(game.Key()));
            stats = game.Line("M");
            Assert.Contains("Boss Key: No", stats);
        }
        Assert.Matches(@"Regular Keys: [1-9]", stats);
    }

    [Fact]
    public void BackGoesAlongThePathThatPShows()
    {
        // Stops in a room other than the entrance that offers Back, so P shows a path at least two
        // long.
        using var game = GameBot.Play(s => s.Contains("[B) Back]") && !s.Contains("Room #0 - ")).Game;
        int here = RoomNumber(game.Screen);
        var path = Regex.Matches(game.Line("P"), @"→ Room #(\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        Assert.Equal(0, path[0]);
        Assert.Equal(here, path[^1]);
        Assert.Contains($"→ Room #{here} (Current)", game.Screen);
        game.Key();
        Assert.Contains($"You backtracked to room #{path[^2]}", game.Line("B"));
        Assert.Equal(path[^2], RoomNumber(game.Key()));
        // Going back shortens the path by exactly one room.
        Assert.Equal(path.Count - 1, Regex.Matches(game.Line("P"), "→ Room #").Count);
    }

    [Fact]
    public void MShowsStatsKeysEquipmentAndInventory()
    {
        using var game = StartGame();
        string stats = game.Line("M");
        // Exact starting values of a new hero.
        Assert.Contains("=== Hero's Stats ===\nHealth: 100/100\nAttack: 10 (Base: 10)\nDefense: 5 (Base: 5)", stats);
        Assert.Contains("--- Keys ---\nRegular Keys: 0\nBoss Key: No", stats);
        Assert.Contains("--- Equipment ---\nWeapon: None\nArmor: None\nShield: None\nAccessory: None", stats);
        Assert.Contains("--- Inventory (0 items) ---\nEmpty", stats);
    }

    [Fact]
    public void GrabCountsKeysAtOnceAndPutsOtherItemsInTheInventory()
    {
        // The game's own wording, "a Iron Key", is matched as printed. The count shown right away
        // must stay the same on the stats page, because keys don't enter the inventory.
        using (var game = GameBot.Play(s => s.Contains("You obtained a Iron Key!")).Game)
        {
            int keys = Number(game.Screen, @"Regular Keys: (\d+)");
            Assert.True(keys > 0);
            BackToRoom(game);
            Assert.Contains($"Regular Keys: {keys}\n", game.Line("M"));
        }
        using (var game = GameBot.Play(s => s.Contains("You picked up")).Game)
        {
            string item = Regex.Match(game.Screen, @"You picked up (.+)!").Groups[1].Value;
            BackToRoom(game);
            Assert.Contains($"\n- {item}\n", game.Line("M"));
        }
    }

    [Fact]
    public void UsingAPotionHealsUpToMaxHealthAndAnEmptyInventorySaysSo()
    {
        using (var game = StartGame())
            Assert.Contains("Your inventory is empty", game.Line("I"));

        var bot = GameBot.Play(s => Regex.IsMatch(s, "You picked up (Greater )?Health Potion!"));
        using (var game = bot.Game)
        {
            string potion = Regex.Match(game.Screen, "You picked up (.+)!").Groups[1].Value;
            // Health and maximum are read from the room screen reached after the pickup, before
            // the potion is used.
            int health = Number(BackToRoom(game), @"Health: (\d+)/");
            int max = Number(game.Screen, @"Health: \d+/(\d+)");
            int slot = Number(game.Line("I"), $@"(\d+)\.  {potion}\n");
            int heal = potion == "Health Potion" ? 20 : 50;
            string used = game.Line(slot.ToString());
            Assert.Contains($"You used {potion} and restored {heal} health!", used);
            // Healing is capped at the maximum: health 90, max 100 and a Greater potion give
            // 100/100.
            Assert.Contains($"Healed {heal} HP! Health: {Math.Min(max, health + heal)}/{max}", used);
        }
    }

    [Fact]
    public void TakingEquipmentPutsItInItsSlotAndRaisesItsStat()
    {
        // A fresh SpawnManager yields each equipment piece until it returns null; the list serves
        // to look up the bonuses of the piece on screen by name.
        var spawner = new SpawnManager();
        var all = new List<Equipment>();
        for (Equipment e; (e = spawner.SpawnEquipment()) != null;)
            all.Add(e);

        using var game = GameBot.Play(s => s.Contains("Select equipment to take")).Game;
        string name = Regex.Match(game.Screen, @"1\. (.+)\n").Groups[1].Value;
        Equipment equipment = all.Single(e => e.Name == name);
        // The first offer is declined so the stats before taking can be read; the key press closes
        // the stats page before Take is chosen again.
        game.Line("0");
        string before = game.Line("M");
        game.Key();
        game.Line("T");
        Assert.Contains($"You equipped {name}!", game.Line("1"));
        string after = game.Line("M");
        Assert.Contains($"{equipment.EquipType}: {name}\n", after);
        Assert.Equal(Number(before, @"Attack: (\d+)") + equipment.AttackBonus, Number(after, @"Attack: (\d+)"));
        Assert.Equal(Number(before, @"Defense: (\d+)") + equipment.DefenseBonus, Number(after, @"Defense: (\d+)"));
        Assert.Equal(Number(before, @"Health: \d+/(\d+)") + equipment.HealthBonus, Number(after, @"Health: \d+/(\d+)"));
    }

    [Fact]
    public void FightsListTheEnemiesAndLetThePlayerRetreatAttackUseAnItemOrFlee()
    {
        using (var game = GameBot.Play(s => s.Contains("Enemies Present:")).Game)
        {
            int room = RoomNumber(game.Screen);
            Assert.Matches(@"1\. \w+ \(HP: \d+, ATK: \d+, DEF: \d+\)", game.Screen);
            Assert.Contains("[0] Retreat to previous room", game.Screen);
            Assert.Contains("You carefully retreat to the previous room...", game.Line("0"));
            // A retreat must land in a different room.
            Assert.NotEqual(room, RoomNumber(game.Key()));
        }

        bool fled = false;
        for (int i = 0; i < 20 && !fled; i++)
        {
            // a fight with health to spare and an enemy that outlasts one blow
            using var game = GameBot.Play(s => s.Contains("[3] Flee") && Number(s, @"Health: (\d+)/") >= 60
                && Number(s, @"Health: (\d+)\nAttack") > 16).Game;
            Assert.Contains("Hero attacks for ", game.Line("1"));
            game.Key();
            Assert.Matches("You have no items!|--- Your Items ---", game.Line("2"));
            if (game.Screen.Contains("Cancel"))
                game.Line(Number(game.Screen, @"(\d+)\. Cancel").ToString());
            Assert.Matches(@"You took \d+ damage!", game.Screen);
            game.Key();
            // Flee is repeated while it fails and the fight goes on; a death or a success ends the
            // loop.
            while (game.Line("3").Contains("You couldn't escape!") && game.Screen.Contains("Press any key to continue"))
                game.Key();
            if (fled = game.Screen.Contains("You fled successfully!"))
                Assert.Contains("You fled back to the previous room!", game.Key());
        }
        Assert.True(fled);

        using (var game = GameBot.Play(s => s.Contains("All enemies defeated! The room is clear!")).Game)
            Assert.Contains("You defeated the ", game.Screen);
    }

    [Fact]
    public void DefeatingTheDarkLordInTheBossRoomEndsWithVictory()
    {
        using var game = GameBot.Play(s => s.Contains("VICTORY!")).Game;
        // The log must show the boss room with the Dark Lord at his fixed stats; "the The Dark
        // Lord" is matched as the game prints it.
        Assert.Matches(@"Room #\d+ - Enemies Present:\s+1\. The Dark Lord \(HP: 100, ATK: 15, DEF: 8\)", game.Log);
        Assert.Contains("You use the Boss Key to unlock the door!", game.Log);
        Assert.Contains("You defeated the The Dark Lord!", game.Log);
        Assert.Contains("You have defeated the Dark Lord and escaped the dungeon!", game.Screen);
        Assert.Matches(@"Rooms Explored: \d+\nFinal Health: \d+/\d+", game.Screen);
        game.Key();
        Assert.True(game.Ended);
    }

    [Fact]
    public void TheDarkLordUsesHisSpecialAbilityNowAndThen()
    {
        using var game = GameBot.Play(s => s.Contains("The Dark Lord UseSpecialAbility Shadow Blast!")).Game;
        // The hero's defense is read from the last hero block in the log before the blast; the
        // damage must be 20 minus it, floored at 0.
        int defense = Number(game.Log, @"--- Hero ---\nHealth: \d+/\d+\nAttack: \d+  Defense: (\d+)");
        Assert.Matches($@"The Dark Lord UseSpecialAbility Shadow Blast!\n+You took {Math.Max(0, 20 - defense)} damage!", game.Screen);
    }

    [Fact]
    public void DyingEndsWithGameOver()
    {
        // A reckless bot fights every enemy and never heals, so games end in death.
        using var game = GameBot.Play(s => s.Contains("GAME OVER"), reckless: true).Game;
        Assert.Contains("You have died...", game.Log);
        Assert.Contains("You have fallen in the dungeon...", game.Screen);
        Assert.Contains("Thanks for playing Dungeon Crawler!", game.Screen);
        game.Key();
        Assert.True(game.Ended);
    }

    [Fact]
    public void QuitAsksYesOrNo()
    {
        using var game = StartGame();
        // The confirmation must end the screen; an answer other than Y or N asks again, and N
        // returns to the room.
        Assert.EndsWith("Are you sure you want to quit? (Y/N): ", game.Line("Q"));
        Assert.Contains("Please enter Y or N.", game.Line("maybe"));
        Assert.Contains("Room #0 - ", game.Line("N"));
        game.Line("Q");
        string end = game.Line("Y");
        Assert.Matches(@"Thanks for playing!\n+Thanks for playing Dungeon Crawler!\nPress any key to exit\.\.\.", end);
        game.Key();
        Assert.True(game.Ended);
    }
}
