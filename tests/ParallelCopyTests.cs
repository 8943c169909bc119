/*
 * xUnit tests of ParallelCopy, each run in its own temporary root folder that the constructor
 * creates and Dispose deletes recursively. They check a multi-destination file copy, a folder-tree
 * copy with and without a trailing separator, and how failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ParallelCopyLibrary;
using Xunit;

namespace ParallelCopyLibrary.Tests {
    public class ParallelCopyTests : IDisposable {
        private readonly string root = Path.Combine(Path.GetTempPath(), "ParallelCopyTests-" + Guid.NewGuid());

        public ParallelCopyTests() {
            Directory.CreateDirectory(root);
        }

        public void Dispose() {
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileLargerThanOneBlockIsCopiedToEveryDestination() {
            byte[] content = new byte[1300000];
            // Seed 1 gives the same content every run, so a mismatch can be reproduced.
            new Random(1).NextBytes(content);
            string source = Path.Combine(root, "source.bin");
            File.WriteAllBytes(source, content);
            List<string> destinations = new List<string> {
                Path.Combine(root, "first.bin"),
                Path.Combine(root, "missing", "second.bin")
            };

            Assert.True(ParallelCopy.StartCopyingThisFile(source, destinations));

            foreach (string d in destinations) {
                Assert.Equal(content, File.ReadAllBytes(d));
            }
        }

        /// <summary>
        /// The source is passed both bare and with a trailing "/", and both forms must give the
        /// same layout.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("/")]
        public void FolderTreeIsCopiedInsideEveryDestination(string trailingSeparator) {
            string source = Path.Combine(root, "src");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "a");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
            List<string> destinations = new List<string> { Path.Combine(root, "d1"), Path.Combine(root, "d2") };

            Assert.True(ParallelCopy.StartCopyingThisFolder(source + trailingSeparator, destinations));

            foreach (string d in destinations) {
                // The source folder's contents land directly in each destination, not under a
                // "src" subfolder.
                Assert.Equal("a", File.ReadAllText(Path.Combine(d, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(d, "sub", "b.txt")));
            }
        }

        [Fact]
        public void CopyErrorReachesTheCaller() {
            string missing = Path.Combine(root, "missing");
            List<string> destinations = new List<string> { Path.Combine(root, "d1") };

            // Assert.Throws needs the exact type Exception, so the file copy must wrap the
            // failure, keeping FileNotFoundException as the inner exception.
            Exception error = Assert.Throws<Exception>(() => ParallelCopy.StartCopyingThisFile(missing, destinations));
            Assert.IsType<FileNotFoundException>(error.InnerException);
            // The folder copy instead lets DirectoryNotFoundException through unwrapped.
            Assert.Throws<DirectoryNotFoundException>(() => ParallelCopy.StartCopyingThisFolder(missing, destinations));
        }
    }
}
