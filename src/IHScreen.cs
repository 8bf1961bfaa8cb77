namespace TellaDor.HUD
{
    /// <summary>
    /// The screen that holds and starts the HUD panels.
    /// </summary>
    public interface IHScreen
    {
    }
}
