namespace TellaDor.HUD
{
    /// <summary>
    /// The scene objects a panel draws on.
    /// </summary>
    public interface IHComponentDescriptor
    {
    }
}
