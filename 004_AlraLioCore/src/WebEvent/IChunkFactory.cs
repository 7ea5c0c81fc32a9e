/*
 * Declares a factory that builds a WebEventChunk from version strings and system info.
 */
namespace AlraLioCore.WebEvent
{
    public interface IChunkFactory
    {
        WebEventChunk Create(string appFullVersion, string appBuildVersion, IChunkSystemInfoService chunkSystemInfoService);
    }
}
