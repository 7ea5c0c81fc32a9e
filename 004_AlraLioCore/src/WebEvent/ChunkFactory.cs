/*
 * Validates both version strings and then delegates to WebEventChunk.Create.
 */
using System;

namespace AlraLioCore.WebEvent
{
    internal class ChunkFactory : IChunkFactory
    {
        public WebEventChunk Create(string appFullVersion, string appBuildVersion, IChunkSystemInfoService chunkSystemInfoService)
        {
            // These checks report a missing version by its parameter name before the chunk
            // constructor's own machine-id and product-key checks run.
            if (string.IsNullOrEmpty(appFullVersion)) throw new ArgumentException("appFullVersion");
            if (string.IsNullOrEmpty(appBuildVersion)) throw new ArgumentException("appBuildVersion");

            return WebEventChunk.Create(appFullVersion, appBuildVersion, chunkSystemInfoService);
        }
    }
}
