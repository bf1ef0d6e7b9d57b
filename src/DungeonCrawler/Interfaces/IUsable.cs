/*
 * Contract for items the player applies to themselves; Pickup implements it.
 */
namespace ObvoTra
{
    public interface IUsable
    {
        void Use(Player player);
        string GetUsageText();
    }
}
