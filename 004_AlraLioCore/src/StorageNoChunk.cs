namespace AlraLioCore
{
    /// <summary>
    /// One file per event logged before the logger is ready for sending.
    /// </summary>
    internal class StorageNoChunk : Storage
    {
        protected override string StoragePath
        {
            get { return ConstantValuesProvider.NoChunkEventsStoragePath; }
        }
    }
}
