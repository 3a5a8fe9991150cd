extern alias launcher;

using System;
using System.IO;
using Xunit;

namespace thrts3.Tests.Launcher
{
    using launcher::thrts3;

    /// <summary>
    /// Settings reads and writes settings.dat in the current folder; each test puts back the file it found.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        readonly byte[] saved = File.Exists("settings.dat") ? File.ReadAllBytes("settings.dat") : null;

        public void Dispose()
        {
            if (saved != null) File.WriteAllBytes("settings.dat", saved);
            else File.Delete("settings.dat");
        }

        [Fact]
        public void SaveThenLoadKeepsEveryOption()
        {
            Settings.LightweightMode = true;
            Settings.LightBloom = false;
            Settings.AO = false;
            Settings.MinimumObjects = true;
            Settings.SelectedStories = 2;
            Settings.Save();

            Settings.LightweightMode = false;
            Settings.LightBloom = true;
            Settings.AO = true;
            Settings.MinimumObjects = false;
            Settings.SelectedStories = 0;
            Settings.Load();

            Assert.Equal(Settings.CurrentVersion, Settings.Version);
            Assert.True(Settings.LightweightMode);
            Assert.False(Settings.LightBloom);
            Assert.False(Settings.AO);
            Assert.True(Settings.MinimumObjects);
            Assert.Equal(2, Settings.SelectedStories);
        }

        [Theory]
        // No version byte: LightweightMode, LightBloom, SelectedStories.
        [InlineData(new byte[] { 1, 0, 2, 0, 0, 0 }, 0, true, false, true, 2)]
        // Version 2: LightweightMode, LightBloom, AO, SelectedStories (no MinimumObjects).
        [InlineData(new byte[] { 2, 0, 1, 0, 1, 0, 0, 0 }, 2, false, true, false, 1)]
        public void LoadReadsOlderLayouts(byte[] file, byte version, bool lightweight, bool bloom, bool ao, int stories)
        {
            // A new process starts with no version read yet; options a layout lacks keep their value.
            Settings.Version = 0;
            Settings.AO = true;
            Settings.MinimumObjects = true;
            File.WriteAllBytes("settings.dat", file);

            Settings.Load();

            Assert.Equal(version, Settings.Version);
            Assert.Equal(lightweight, Settings.LightweightMode);
            Assert.Equal(bloom, Settings.LightBloom);
            Assert.Equal(ao, Settings.AO);
            Assert.True(Settings.MinimumObjects);
            Assert.Equal(stories, Settings.SelectedStories);
        }
    }
}
