namespace ObvoTra;

public enum EntityType
{
    Monster,
    Equipment,
    Pickup,
    Boss,
    Merchant
}

// Base entity class that all others inherit from
public class Entity
{
    public string Name { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Each subclass constructor passes its own fixed value here, so callers creating a Monster,
    /// Equipment or Pickup cannot choose it.
    /// </summary>
    public EntityType Type { get; set; }

    // constructor initializes the shared properties every entity has
    public Entity(string name, string description, EntityType type)
    {
        Name = name;
        Description = description;
        Type = type;
    }

    // virtual methods can be overridden by child classes for specific behavior
    public virtual void DisplayInfo()
    {
        Console.WriteLine($"\n {Name}");
        Console.WriteLine($"{Description}");
    }
}
