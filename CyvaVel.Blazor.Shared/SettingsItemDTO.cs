namespace CyvaVel.Blazor.Shared
{
    /// <summary>
    /// The organisation's signing secrets.
    /// </summary>
    public class SettingsItemDTO
    {
        public string primarySecret { get; set; }
        public string backupSecret { get; set; }
    }
}
