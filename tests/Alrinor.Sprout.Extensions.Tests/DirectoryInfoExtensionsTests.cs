/*
 * Tests the DirectoryInfo extensions against a scratch directory with a random name under the temp
 * path. xUnit builds a new instance for each test, so each test gets its own directory, and
 * Dispose removes it with everything inside. The directory is not created up front: each test
 * creates it when it needs it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class DirectoryInfoExtensionsTests : IDisposable
    {
        /// <summary>
        /// The directory is only named here; a test that never creates it leaves nothing for
        /// Dispose to delete.
        /// </summary>
        private readonly DirectoryInfo root =
            new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        public void Dispose()
        {
            // This check lets Dispose run even after a test that never created the directory.
            if (root.Exists)
            {
                root.Delete(true);
            }
        }

        [Fact]
        public void EnsureExistsCreatesTheDirectory()
        {
            root.EnsureExists();
            // A second call on a directory that now exists must not throw.
            root.EnsureExists();

            Assert.True(Directory.Exists(root.FullName));
        }

        [Fact]
        public void IsWritableTriesAWriteAndRejectsNull()
        {
            root.Create();

            Assert.True(root.IsWritable());
            // IsWritable must leave no probe file behind after its write attempt.
            Assert.Empty(root.GetFiles());
            // The test assumes the process cannot write to /sys.
            Assert.False(new DirectoryInfo("/sys").IsWritable());
            Assert.Throws<ArgumentNullException>(() => ((DirectoryInfo)null).IsWritable());
        }

        [Fact]
        public void EnumerateFilesByExtensionsMatchesCaseInsensitivelyAndDropsInvalidNames()
        {
            root.Create();
            foreach (var name in new[] { "a.txt", "b.cs", "c.md" })
            {
                File.WriteAllText(Path.Combine(root.FullName, name), name);
            }

            // "txt" without a dot and ".CS" in upper case both match. Enumeration order is not
            // fixed, so the names are sorted before they are compared.
            Assert.Equal(
                new[] { "a.txt", "b.cs" },
                root.EnumerateFilesByExtensions("txt", ".CS").Select(f => f.Name).OrderBy(n => n));
            // "in/valid" is dropped instead of throwing, and the "txt" filter still applies.
            Assert.Equal(
                new[] { "a.txt" },
                root.EnumerateFilesByExtensions("txt", "in/valid").Select(f => f.Name));
            // With no extensions given, all three files are returned.
            Assert.Equal(3, root.EnumerateFilesByExtensions().Count());
        }

        [Fact]
        public void GetFirstSubDirectoryWithFilesStopsAtFilesOrSeveralSubfolders()
        {
            // Neither root nor "one" holds files, and each has a single subfolder, so the search
            // goes down to "two". It stops there because "two" has two subfolders.
            var two = root.CreateSubdirectory(Path.Combine("one", "two"));
            two.CreateSubdirectory("x");
            two.CreateSubdirectory("y");

            Assert.Equal(two.FullName, root.GetFirstSubDirectoryWithFiles().FullName);

            // Once root holds a file, the search stops at root itself.
            File.WriteAllText(Path.Combine(root.FullName, "file"), string.Empty);
            Assert.Equal(root.FullName, root.GetFirstSubDirectoryWithFiles().FullName);
        }
    }
}
