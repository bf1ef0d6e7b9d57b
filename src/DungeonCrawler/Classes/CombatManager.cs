/*
 * Runs one fight between the player and a single monster as a turn loop on the console.
 * StartCombat stores the enemy and must run before CombatLoop, which reads it. Each round the
 * player attacks, uses an inventory item or tries to flee, and the enemy answers unless it died or
 * the player escaped. The playerFled field is shared by Flee, CombatLoop and DidPlayerFlee, so
 * callers read DidPlayerFlee after CombatLoop returns to tell an escape from a loss.
 */
using System;
using System.Linq;

namespace ObvoTra
{
    public class CombatManager
    {
        private Player player;
        private Monster currentEnemy;
        private Random random = new Random();
        private bool playerFled;  // Track if player fled successfully

        public CombatManager(Player player)
        {
            this.player = player;
            currentEnemy = null;
            playerFled = false;
        }

        public void StartCombat(Monster enemy)
        {
            currentEnemy = enemy;
            playerFled = false; // Reset flee flag
            Console.Clear();
            Console.WriteLine("╔════════════════════════════════════════════╗");
            Console.WriteLine("║          ⚔ COMBAT STARTED ⚔               ║");
            Console.WriteLine("╚════════════════════════════════════════════╝\n");
            currentEnemy.DisplayInfo();
            Utility.PressAnyKey();
        }

        /// <summary>
        /// Returns true only when the enemy ends at zero health. A successful flee and the player's
        /// death both give false, so callers must check DidPlayerFlee and player.IsAlive to tell
        /// those apart.
        /// </summary>
        public bool CombatLoop()
        {
            playerFled = false; // Reset for this combat loop

            while (currentEnemy.IsAlive && player.IsAlive && !playerFled)
            {
                DisplayCombatStatus();

                int choice = Utility.GetIntInput("\n[1] Attack  [2] Use Item  [3] Flee", 1, 3);

                switch (choice)
                {
                    case 1:
                        PlayerAttack();
                        // The enemy strikes back only while it still has health, so a killing blow
                        // ends the round without retaliation.
                        if (currentEnemy.IsAlive && !playerFled)
                            EnemyAttack();
                        break;

                    case 2:
                        UseItem();
                        // The enemy's turn follows the item step even when the inventory was empty
                        // or the player picked Cancel.
                        if (currentEnemy.IsAlive && !playerFled)
                            EnemyAttack();
                        break;

                    case 3:
                        Flee();
                        // playerFled will be set to true by Flee() if successful
                        break;
                }

                // Exit combat loop if anyone died OR player fled
                if (!player.IsAlive || !currentEnemy.IsAlive || playerFled)
                    break;

                Utility.PressAnyKey();
            }

            // Return false if player fled (don't advance turn)
            if (playerFled)
                return false;

            // Return false if the enemy is still alive
            if (currentEnemy.IsAlive)
                return false;

            // Return true only if player won
            return true;
        }

        public bool DidPlayerFlee()
        {
            return playerFled;
        }

        private void DisplayCombatStatus()
        {
            Console.Clear();
            Console.WriteLine("╔════════════════════════════════════════════╗");
            Console.WriteLine("║            ⚔ IN COMBAT ⚔                 ║");
            Console.WriteLine("╚════════════════════════════════════════════╝\n");

            Console.WriteLine($"--- {player.Name} ---");
            Console.WriteLine($"Health: {player.Health}/{player.MaxHealth}");
            Console.WriteLine($"Attack: {player.GetTotalAttack()}  Defense: {player.GetTotalDefense()}");

            Console.WriteLine($"\n--- {currentEnemy.Name} ---");
            Console.WriteLine($"Health: {currentEnemy.Health}");
            Console.WriteLine($"Attack: {currentEnemy.AttackPower}  Defense: {currentEnemy.Defense}");
        }

        private void PlayerAttack()
        {
            int damage = CalculateDamage(player.GetTotalAttack(), currentEnemy.Defense);
            Console.WriteLine($"\n{player.Name} attacks for {damage} damage!");
            currentEnemy.TakeDamage(damage);

            if (!currentEnemy.IsAlive)
            {
                Console.WriteLine($"\n🎉 You defeated the {currentEnemy.Name}!");
            }
        }

        private void EnemyAttack()
        {
            // The boss uses his special ability on about one attack in four
            if (currentEnemy is Boss boss && Utility.GetRandomInt(0, 100) < 25)
            {
                // Special ability damage goes straight to TakeDamage without CalculateDamage, so a
                // boss from SpawnManager hits for exactly 35 on those turns.
                player.TakeDamage(boss.UseSpecialAbility());
                return;
            }

            int damage = CalculateDamage(currentEnemy.AttackPower, player.GetTotalDefense());
            Console.WriteLine($"\n{currentEnemy.Name} attacks for {damage} damage!");
            player.TakeDamage(damage);
        }

        /// <summary>
        /// For a Goblin with attack 8, a draw of 4 from GetRandomInt(4, 8) plus a variance of -2
        /// from Random.Next(-2, 3) gives 2. With attack 1 the draw range is 0 to 1, and 0 - 2 is
        /// raised to the floor of 1, so every hit deals at least 1.
        /// </summary>
        private int CalculateDamage(int attackPower, int defense)
        {
            int damage = Utility.GetRandomInt(attackPower / 2, attackPower);
            int variance = random.Next(-2, 3);
            return Math.Max(1, damage + variance);
        }

        private void UseItem()
        {
            if (player.Inventory.Count == 0)
            {
                Console.WriteLine("\nYou have no items!");
                return;
            }

            Console.WriteLine("\n--- Your Items ---");
            for (int i = 0; i < player.Inventory.Count; i++)
            {
                Console.WriteLine($"{i + 1}. {player.Inventory[i].Name}");
            }
            // The extra entry numbered Count + 1 is the cancel choice, and any lower number maps
            // to index choice - 1.
            Console.WriteLine($"{player.Inventory.Count + 1}. Cancel");

            int choice = Utility.GetIntInput("Select item", 1, player.Inventory.Count + 1);

            if (choice <= player.Inventory.Count)
            {
                // The item acts before it is removed, so the index still points at it during Use,
                // and every use consumes the item.
                player.Inventory[choice - 1].Use(player);
                player.Inventory.RemoveAt(choice - 1);
            }
        }

        private void Flee()
        {
            Console.WriteLine($"\n{player.Name} tries to flee!");

            // 60% CHANCE TO SUCCESSFULLY FLEE
            if (Utility.GetRandomInt(0, 100) < 60)
            {
                // Calculate exhaustion damage
                int exhaustionDamage = Math.Max(3, player.MaxHealth / 15);
                // Exhaustion costs at least 3, otherwise MaxHealth / 15 in integer division (100
                // max health loses 6). Health never drops below 1, so a successful escape cannot
                // kill.
                player.Health = Math.Max(1, player.Health - exhaustionDamage);

                Console.WriteLine($"\nYou fled successfully! Lost {exhaustionDamage} health from exhaustion.");
                Console.WriteLine($"Current Health: {player.Health}/{player.MaxHealth}");

                playerFled = true;  // Set flag for successful escape
                Utility.PressAnyKey();
                return;  // This will exit the CombatLoop
            }
            else
            {
                Console.WriteLine("\nYou couldn't escape!");
                // Failed to flee - enemy attacks as you try to run
                int damage = CalculateDamage(currentEnemy.AttackPower, player.GetTotalDefense());
                Console.WriteLine($"{currentEnemy.Name} attacks as you try to run!");
                // A failed escape costs one normal enemy hit and is the whole enemy turn for that
                // round, since the flee branch of CombatLoop makes no EnemyAttack call.
                player.TakeDamage(damage);
            }
        }
    }
}
