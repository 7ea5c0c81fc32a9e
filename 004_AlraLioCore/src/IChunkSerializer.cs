/*
 * Declares a disposable chunk serializer that is started with a chunk and a storage, takes events
 * one by one, and is ended to return a string.
 */
using System;
using System.IO;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    internal interface IChunkSerializer : IDisposable
    {
        bool CanSerialize { get; }

        long StreamLength { get; }

        void StartSerialize(WebEventChunk chunk, IStorage storage);

        string EndSerialize();

        void AddEvent(WebEvent.WebEvent webEvent);

        void SerializeEvent(Stream stream, WebEvent.WebEvent webEvent);
    }
}
