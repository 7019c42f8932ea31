namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// touches nommées du télécommandage.
    /// </summary>
    public enum RemoteInputKey
    {
        /// <summary>
        /// The values run from 0, so inserting a member shifts the ones after it.
        /// </summary>
        Back,
        Home,
        Delete,
        Enter,
    }
}
