using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>Provides custom extension methods for directory info objects.</summary>
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// This is built once from the platform's invalid-character list and used for fast lookups
        /// when filtering extensions.
        /// </summary>
        private static readonly HashSet<char> InvalidFileNameChars = new HashSet<char>(Path.GetInvalidFileNameChars());

        /// <summary>Checks if the directory defined by the given directory info exists and creates it if not.</summary>
        /// <param name="directoryInfo">The directory info object containing the directory to create if it does not exist.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given directory info is null.</exception>
        [ExcludeFromCodeCoverage]
        public static void EnsureExists(this DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException(nameof(directoryInfo));
            }

            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
        }

        /// <summary>Checks if it's possible to write to the given directory.</summary>
        /// <param name="directoryInfo">The directory to check if it's possible to write to it.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given directory info is null.</exception>
        /// <returns>True if it's possible to write to the directory, otherwise false.</returns>
        [ExcludeFromCodeCoverage]
        public static bool IsWritable(this DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException(nameof(directoryInfo));
            }

            try
            {
                // Creating a temporary file, deleted again when it is closed, is used as the test.
                // Only UnauthorizedAccessException maps to false; other IO errors propagate to the
                // caller.
                File.Create(Path.Combine(directoryInfo.FullName, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose).Dispose();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Enumerates all files of a given directory by a given set of extensions. If no extensions are given all files are enumerated.</summary>
        /// <param name="directoryInfo">The source directory info object defining the directory where the files should be enumerated from.</param>
        /// <param name="extensions">An array of extensions to use for the filtering of the files.</param>
        /// <returns>An enumeration of files found within the directory using the given extensions. The return value could be empty.</returns>
        /// <exception cref="ArgumentNullException">Thrown if one of the given arguments is null.</exception>
        public static IEnumerable<FileInfo> EnumerateFilesByExtensions(this DirectoryInfo directoryInfo, params string[] extensions)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException(nameof(directoryInfo));
            }

            if (extensions == null)
            {
                throw new ArgumentNullException(nameof(extensions));
            }

            var extensionSet = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // Names containing invalid file name characters are dropped, a missing leading dot is
            // added, and duplicates are removed case-insensitively under the current culture. An
            // empty entry becomes "." and passes through.
            var extensionsToUse = extensions.Where(e => e.Any(InvalidFileNameChars.Contains) == false)
                                            .Select(e => e.StartsWith(".") ? e : "." + e)
                                            .Where(extensionSet.Add)
                                            .ToList();

            // A single extension uses the system pattern filter. With zero valid extensions the
            // set is empty, so the other branch matches every file.
            return extensionsToUse.Count == 1 ?
                       directoryInfo.EnumerateFiles("*" + extensionsToUse[0]) :
                       directoryInfo.EnumerateFiles().Where(f => extensionSet.Count == 0 || extensionSet.Contains(f.Extension));
        }

        /// <summary>
        /// Descends from a given directory as long as the current directory contains no files and exactly one sub directory,
        /// and returns the first directory where this is no longer the case.
        /// </summary>
        /// <param name="directoryInfo">The source directory info object defining the parent directory where to start the descent.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given directory info is null.</exception>
        /// <returns>A directory info object defining the directory where the descent stopped.</returns>
        public static DirectoryInfo GetFirstSubDirectoryWithFiles(this DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException(nameof(directoryInfo));
            }

            while (true)
            {
                var subDirectories = directoryInfo.GetDirectories();
                // Files are listed only when there is exactly one subdirectory. The descent stops
                // at a directory with files, with no subdirectories, or with several.
                if (subDirectories.Length == 1 && directoryInfo.GetFiles().Length == 0)
                {
                    // The parameter is reassigned, so the returned object may be the one passed in
                    // when no descent happens.
                    directoryInfo = subDirectories[0];
                    continue;
                }

                break;
            }

            return directoryInfo;
        }
    }
}
