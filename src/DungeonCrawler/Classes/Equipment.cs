/*
 * A wearable item with attack, defense and health bonuses for one of three slots. SpawnManager
 * builds copies from templates, and Player.Equip places an instance in the slot its EquipType
 * names.
 */
namespace ObvoTra
{
    public class Equipment : Entity
    {
        public EquipmentType EquipType { get; set; }
        /// <summary>
        /// Player.GetTotalAttack adds this from whichever slot holds the item, so armor or
        /// accessories with an attack bonus count too.
        /// </summary>
        public int AttackBonus { get; set; }
        public int DefenseBonus { get; set; }
        public int HealthBonus { get; set; }
        public bool HasSpawned { get; set; }

        public Equipment(string name, string description, EquipmentType equipType,
                        int attackBonus = 0, int defenseBonus = 0, int healthBonus = 0)
            : base(name, description, EntityType.Equipment)
        {
            EquipType = equipType;
            AttackBonus = attackBonus;
            DefenseBonus = defenseBonus;
            HealthBonus = healthBonus;
            HasSpawned = false;
        }

        /// <summary>
        /// Only positive bonuses are printed, so a bonus of zero gives no line.
        /// </summary>
        public override void DisplayInfo()
        {
            Console.WriteLine($"\n=== {Name} [{EquipType}] ===");
            Console.WriteLine(Description);
            if (AttackBonus > 0) Console.WriteLine($"+{AttackBonus} Attack");
            if (DefenseBonus > 0) Console.WriteLine($"+{DefenseBonus} Defense");
            if (HealthBonus > 0) Console.WriteLine($"+{HealthBonus} Max Health");
        }
    }
}
