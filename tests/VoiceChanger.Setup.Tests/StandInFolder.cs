using System;
using System.Collections.Generic;
using System.IO;
using VoiceChanger.Setup.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VoiceChanger.Setup.Tests
{
    /// <summary>
    /// A stand-in server over a fresh temporary folder, with the given files and download addresses.
    /// </summary>
    internal static class StandInFolder
    {
        public static StandInServer Serve(IDictionary<string, string> files, IDictionary<string, string> downloadUrls = null)
        {
            // A fresh GUID subfolder per call keeps each test's files apart from other tests and
            // earlier runs.
            string folder = Path.Combine(Path.GetTempPath(), "VoiceChanger.Setup.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(folder, file.Key), file.Value);
            }
            // Null download addresses become an empty map, so the server is never given null.
            return new StandInServer(folder, downloadUrls ?? new Dictionary<string, string>());
        }
    }
}
