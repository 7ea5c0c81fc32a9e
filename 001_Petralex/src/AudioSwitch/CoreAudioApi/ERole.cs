namespace AudioSwitch.CoreAudioApi
{
    /// <summary>
    /// The roles a default audio endpoint is set for (Core Audio ERole).
    /// </summary>
    public enum ERole
    {
        eConsole = 0,
        eMultimedia = 1,
        eCommunications = 2
    }
}
