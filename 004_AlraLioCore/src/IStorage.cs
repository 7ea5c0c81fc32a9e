/*
 * Declares the internal file storage for cached events. It creates the store, opens streams, and
 * reads, removes, lists and checks files. It generates normal and temporary names, converts a temp
 * name back, tells the two kinds apart, and sets file permissions either tentatively or directly.
 */
using System.IO;

namespace AlraLioCore
{
    internal interface IStorage
    {
        void CreateStorageIfNotExists();

        Stream GetStreamForEventsStorage(string fileName);

        byte[] Read(string fileName);

        void RemoveFromStorage(string fileName);

        string[] GetCachedFiles();

        bool Exists(string fileName);

        string GenerateName();

        string GenerateTempName();

        string ResetTempFileName(string tempName);

        bool IsTempName(string name);

        void TrySetLowSecurityFilePermissions(string fileName);
        void SetLowSecurityFilePermissions(string fileName);
    }
}
