/*
 * Command-line entry point that copies a source folder or file to one or more destinations through
 * ParallelCopy and prints the returned boolean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ParallelCopyLibrary;

namespace ParallelCopyExample {
    public class Program {
        public static int Main(string[] args) {
            if (args.Length < 2) {
                Console.WriteLine("Usage: SOURCE DEST [DEST...]");
                return 1;
            }
            // The range args[1..] makes every argument after the source a destination.
            List<string> destinationPaths = new List<string>(args[1..]);
            // Only an existing directory takes the folder path; anything else, including a missing
            // path, is treated as a file.
            bool copied = Directory.Exists(args[0])
                ? ParallelCopy.StartCopyingThisFolder(args[0], destinationPaths)
                : ParallelCopy.StartCopyingThisFile(args[0], destinationPaths);
            Console.WriteLine(copied);
            // Exit code is 0 even when copied is false; only too few arguments give 1.
            return 0;
        }
    }
}
