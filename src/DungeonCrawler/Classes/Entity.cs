/*
 * Abstract base giving monsters, bosses and equipment a name, a description and an EntityType tag.
 * Subclasses override DisplayInfo with their own layout, and the fallback prints name and
 * description on one line.
 */
namespace ObvoTra
{
    public abstract class Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public EntityType Type { get; set; }

        public Entity(string name, string description, EntityType type)
        {
            Name = name;
            Description = description;
            Type = type;
        }

        public virtual void DisplayInfo()
        {
            Console.WriteLine($"{Name}: {Description}");
        }
    }
}
