/*
 * Plays one game through a GameSession by reading each screen and typing a reply, the way a player
 * would. PlayUntil runs a loop: Track reads health, stats, keys, picked-up items and refused doors
 * from the screen; then the caller's done test sees the screen; then Act types a reply. The map is
 * a RoomInfo per room number. Link joins two rooms from the move that was just made. NextStep
 * searches that map breadth-first for the nearest exit worth taking. Cost and AverageHit estimate
 * a fight's damage so the bot can weigh it against its health plus potions.
 */
using System.Text.RegularExpressions;

namespace ObvoTra.Tests;

// A player that plays the game through a GameSession: it maps the rooms it sees, takes what lies in them,
// tries locked doors, and fights what it expects to beat (a reckless one fights everything and never heals).
public sealed class GameBot
{
    /// <summary>
    /// The order also sets which exit NextStep tries first; Link finds the opposite side at the
    /// same index in "SNWE", so N↔S and E↔W.
    /// </summary>
    const string Directions = "NSEW";

    sealed class RoomInfo
    {
        /// <summary>
        /// Links holds only moves actually made; Exits and Locked come from the room screen, and
        /// Locked is refreshed on every visit.
        /// </summary>
        public readonly Dictionary<char, int> Links = new();
        public readonly HashSet<char> Exits = new();
        public readonly HashSet<char> Locked = new();
        public List<int[]> Enemies = new(); // health, attack, defense, boss
        /// <summary>
        /// Set only by Explore, so a room seen just through its fight screen is not yet treated as
        /// a safe passage by NextStep.
        /// </summary>
        public bool Visited;
    }

    public readonly GameSession Game;
    readonly bool reckless;
    readonly Dictionary<int, RoomInfo> rooms = new();
    /// <summary>
    /// A door lands here after the game has refused it once; NextStep then skips it while the
    /// needed key is missing.
    /// </summary>
    readonly HashSet<(int, char)> bossDoors = new(), keyDoors = new();
    readonly List<int> potions = new(); // healing of each inventory item, 0 for treasure
    /// <summary>
    /// The starting values match a new hero (100/100, attack 10, defense 5). braveRoom is -1 until
    /// NextStep picks a room to fight in despite its cost.
    /// </summary>
    int current, health = 100, maxHealth = 100, attack = 10, defense = 5, keys, braveRoom = -1;
    (int Room, char Direction)? lastMove;
    /// <summary>
    /// checkStats is set after taking equipment, so the next room screen opens the stats page and
    /// Track learns the new attack and defense.
    /// </summary>
    bool bossKey, checkStats;

    public GameBot(GameSession game, bool reckless = false)
    {
        Game = game;
        this.reckless = reckless;
    }

    // plays new games until one shows a screen that done accepts; that game is left open at that screen
    public static GameBot Play(Func<string, bool> done, int games = 40, bool reckless = false)
    {
        for (int i = 0; i < games; i++)
        {
            // Each try starts a new game process; a bot that gives up has its game disposed, and
            // the winner's game is left for the caller to dispose.
            var bot = new GameBot(new GameSession(), reckless);
            if (bot.PlayUntil(done))
                return bot;
            bot.Game.Dispose();
        }
        throw new Xunit.Sdk.XunitException($"No screen of {games} games showed what the test waits for.");
    }

    // plays this game until done accepts a screen (true) or the game ends (false)
    public bool PlayUntil(Func<string, bool> done)
    {
        // Track runs before done so the bot's state already reflects the screen done accepts; Act
        // runs after, so that screen is left unanswered.
        for (int step = 0; step < 5000 && !Game.Ended; step++)
        {
            string screen = Game.Screen;
            Track(screen);
            if (done(screen))
                return true;
            Act(screen);
        }
        return false;
    }

    void Track(string screen)
    {
        // Only the hero's health has the "x/y" form; the last match on the screen wins.
        foreach (Match m in Regex.Matches(screen, @"Health: (\d+)/(\d+)"))
            (health, maxHealth) = (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
        // Accepts both the fight layout ("Attack: 10  Defense: 5") and the stats layout with
        // "(Base: n)" and a line break; the first match is used.
        var stats = Regex.Match(screen, @"Attack: (\d+)(  | \(Base: \d+\)\n)Defense: (\d+)");
        if (stats.Success)
            (attack, defense) = (int.Parse(stats.Groups[1].Value), int.Parse(stats.Groups[3].Value));
        var count = Regex.Match(screen, @"(Regular Keys|Keys remaining): (\d+)");
        if (count.Success)
            keys = int.Parse(count.Groups[2].Value);
        bossKey |= screen.Contains("You obtained the Ancient Boss Key");
        var picked = Regex.Match(screen, @"You picked up (.+)!");
        if (picked.Success)
            potions.Add(picked.Groups[1].Value == "Greater Health Potion" ? 50 : picked.Groups[1].Value == "Health Potion" ? 20 : 0);
        // The refusal belongs to the door of the last move, which is recorded only if the screen
        // says which key is missing.
        if (lastMove is { } move && screen.Contains("You need the Boss Key"))
            bossDoors.Add(move);
        if (lastMove is { } tried && screen.Contains("You need a key"))
            keyDoors.Add(tried);
    }

    void Act(string screen)
    {
        // The checks run in order, so a generic "Select" prompt answers 1 only after the enemy
        // list, combat menu and item prompts are ruled out. At an item prompt without "0 to skip",
        // cancel is the entry after the items.
        if (screen.Contains("Enter your character name"))
            Game.Line("Hero");
        else if (Regex.IsMatch(screen, @"Press any key to (continue|exit)\.\.\.\s*$"))
            Game.Key();
        else if (screen.EndsWith("(Y/N): "))
            Game.Line("Y");
        else if (screen.Contains("Enemies Present:") && screen.EndsWith(": "))
            ChooseEnemy(screen);
        else if (screen.Contains("[3] Flee"))
            Game.Line(CombatMove(screen));
        else if (Regex.IsMatch(screen, @"Select item( to use \(0 to skip\))? \(\d+-\d+\): $"))
            Game.Line(UsePotion(screen.Contains("0 to skip") ? 0 : potions.Count + 1));
        else if (screen.Contains("Select"))
            Game.Line("1");
        else
            Explore(screen);
    }

    void ChooseEnemy(string screen)
    {
        int id = int.Parse(Regex.Match(screen, @"Room #(\d+) - Enemies Present").Groups[1].Value);
        // A move into a guarded room shows this screen instead of a room screen, so the move is
        // linked here.
        Link(id);
        Room(id).Enemies = Regex.Matches(screen, @"\d+\. (.+) \(HP: (\d+), ATK: (\d+), DEF: (\d+)\)")
            .Select(m => new[] { int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value),
                m.Groups[1].Value == "The Dark Lord" ? 1 : 0 })
            .ToList();
        var costs = Room(id).Enemies.Select(Cost).ToList();
        // Fights the cheapest enemy when the total estimated damage stays 15 under health plus
        // potions. Example: health 100 and a 20 potion give 120. A sum of 40 is under 105, so the
        // bot fights; otherwise it retreats with 0.
        if (reckless || id == braveRoom || costs.Sum() < Healing() - 15)
            Game.Line((costs.IndexOf(costs.Min()) + 1).ToString());
        else
            Game.Line("0");
    }

    string CombatMove(string screen)
    {
        if (reckless)
            return "1";
        var enemy = Regex.Match(screen, @"--- (.+) ---\nHealth: (\d+)\nAttack: (\d+)  Defense: (\d+)");
        int[] stats = { int.Parse(enemy.Groups[2].Value), int.Parse(enemy.Groups[3].Value), int.Parse(enemy.Groups[4].Value),
            enemy.Groups[1].Value == "The Dark Lord" ? 1 : 0 };
        // The largest single blow: an ordinary hit tops out at attack+1 (top roll attack−1 plus
        // variance 2), and a boss flag adds a 20-point candidate. Example: attack 12 against
        // defense 5 gives 8.
        int worstHit = Math.Max(stats[1] + 1, stats[3] * 20) - defense;
        if (health <= worstHit && potions.Any(p => p > 0))
            return "2";
        // With no potion, the bot flees only if the blow could kill and finishing the fight is
        // expected to cost at least its health.
        return health <= worstHit && Cost(stats) >= health ? "3" : "1";
    }

    string UsePotion(int cancel)
    {
        // The strongest heal is used first; all zeros means only treasure, so the cancel entry is
        // typed.
        int best = potions.IndexOf(potions.Max());
        if (potions[best] == 0)
            return cancel.ToString();
        // Removed so the list keeps matching the inventory's slots.
        potions.RemoveAt(best);
        return (best + 1).ToString();
    }

    void Explore(string screen)
    {
        var heading = Regex.Match(screen, @"Room #(\d+) - ");
        current = int.Parse(heading.Groups[1].Value);
        RoomInfo room = Room(current);
        // Only a first visit is linked; returns to known rooms keep their links.
        if (!room.Visited)
            Link(current);
        room.Visited = true;
        // A room screen means no fight is on here, so any enemies recorded earlier are gone.
        room.Enemies.Clear();
        foreach (Match exit in Regex.Matches(screen, @"\[([NSEW])\] \w+( \(Locked\))?"))
        {
            char d = exit.Groups[1].Value[0];
            room.Exits.Add(d);
            if (exit.Groups[2].Success) room.Locked.Add(d); else room.Locked.Remove(d);
        }
        // Only the menu from the quit option on is searched, so room text above it can't trigger
        // Take or Grab.
        string options = screen.Substring(screen.IndexOf("[Q] Quit Game"));
        if (options.Contains("T) Take"))
        {
            checkStats = true;
            Game.Line("T");
        }
        else if (options.Contains("G) Grab"))
            Game.Line("G");
        else if (checkStats)
        {
            checkStats = false;
            Game.Line("M");
        }
        else if (!reckless && health < maxHealth * 0.6 && potions.Any(p => p > 0 && health + p <= maxHealth))
            Game.Line("I");
        else if (NextStep() is char step)
        {
            lastMove = (current, step);
            Game.Line(step.ToString());
        }
        else
            Game.Line("Q");
    }

    // the first step toward the nearest door worth trying, or toward the least dangerous room when no other is left
    char? NextStep()
    {
        // paths maps each reached room to the first step out of the current room; the current room
        // maps to null.
        var paths = new Dictionary<int, char?> { [current] = null };
        var queue = new Queue<int>();
        queue.Enqueue(current);
        (int Room, char Door, double Cost)? brave = null;
        while (queue.Count > 0)
        {
            int id = queue.Dequeue();
            foreach (char d in Directions.Where(Room(id).Exits.Contains))
            {
                bool known = Room(id).Links.TryGetValue(d, out int next);
                // Cleared, visited rooms only extend the search. An unknown, unvisited or guarded
                // neighbour is a target instead.
                if (known && Room(next).Visited && Room(next).Enemies.Count == 0)
                {
                    if (paths.TryAdd(next, paths[id] ?? d))
                        queue.Enqueue(next);
                    continue;
                }
                // A locked door that has never been tried stays a target, so trying it can reveal
                // which key it needs.
                if (Room(id).Locked.Contains(d) && (bossDoors.Contains((id, d)) ? !bossKey : keyDoors.Contains((id, d)) && keys == 0))
                    continue;
                // An unknown room counts as cost 0. Example: from room 0, east to cleared room 3
                // whose north exit is unexplored gives paths[3] = 'E', so 'E' is returned.
                double cost = known ? Room(next).Enemies.Sum(Cost) : 0;
                if (cost < Healing() - 15)
                    return paths[id] ?? d;
                if (known && (brave == null || cost < brave.Value.Cost))
                    brave = (id, d, cost);
            }
        }
        if (reckless || brave == null)
            return null;
        // The target room is marked so ChooseEnemy fights there even though it costs too much.
        braveRoom = Room(brave.Value.Room).Links[brave.Value.Door];
        return paths[brave.Value.Room] ?? brave.Value.Door;
    }

    void Link(int id)
    {
        // A move that ends in the same room (a wall, a locked door, a retreat back) links nothing.
        if (lastMove is not { } move || move.Room == id)
            return;
        Room(move.Room).Links[move.Direction] = id;
        Room(id).Links["SNWE"[Directions.IndexOf(move.Direction)]] = move.Room;
    }

    /// <summary>
    /// Creates an empty RoomInfo on first use, so any room number can be looked up.
    /// </summary>
    RoomInfo Room(int id) => rooms.TryGetValue(id, out var room) ? room : rooms[id] = new RoomInfo();

    int Healing() => health + potions.Sum();

    // expected damage taken while killing an enemy (health, attack, defense, boss), as CombatManager deals it
    double Cost(int[] enemy)
    {
        double dealt = AverageHit(attack, enemy[2]);
        double taken = AverageHit(enemy[1], defense) + enemy[3] * 0.25 * Math.Max(0, 20 - defense);
        // Blows needed are ceil(hp/dealt), and the enemy gets one turn fewer. Example: attack 10
        // against a 20 HP enemy with defense 3 averages 4 per hit, giving 4 enemy turns. An enemy
        // attack of 8 against defense 5 averages 1, so the cost is 4. A dealt of 0 returns 10000,
        // which no health passes.
        return dealt == 0 ? 10000 : (Math.Ceiling(enemy[0] / dealt) - 1) * taken;
    }

    static double AverageHit(int attackPower, int defense)
    {
        // All rolls from attackPower/2 to attackPower−1 are combined with each variance −2..+2.
        // Each raw hit is raised to at least 1, then defense is subtracted and the result floored
        // at 0, and every combination is weighed equally.
        var hits = from roll in Enumerable.Range(attackPower / 2, attackPower - attackPower / 2)
                   from variance in Enumerable.Range(-2, 5)
                   select Math.Max(0, Math.Max(1, roll + variance) - defense);
        return hits.Average();
    }
}
