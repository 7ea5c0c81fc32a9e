using System;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    /// <summary>
    /// Initialization data for events logger.
    /// </summary>
    public class EventsLoggerInitData
    {
        /// <summary>
        /// Gets or sets product key.
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// Gets or sets MachindeId.
        /// </summary>
        public string MachineId { get; set; }

        /// <summary>
        /// Gets or sets current application version.
        /// </summary>
        public Version AppVersion { get; set; }

        /// <summary>
        /// Gets or sets an object implementing <see cref="IChunkSystemInfoService"/>.
        /// Being set to not null it forces the logger to parse each chink of system information into the separated events.
        /// </summary>
        public IChunkSystemInfoService ChunkSystemInfoService { get; set; }

        /// <summary>
        /// Sets or gets synchronization object, to synchronize events logger with CollectSystemInfoRequestHandler.
        /// </summary>
        public ISyncObject SyncObject { get; set; }
    }
}
