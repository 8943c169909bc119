using System.IO;
using System.Threading;
using System.Collections.Generic;
using System;


namespace ParallelCopyLibrary {
    public class ParallelCopy {
        public static bool StartCopyingThisFolder(string SourcePath, List<string> DestinationPaths) {
            Exception error = null;
            ThreadStart threadStart = new ThreadStart(() => {
                try {
                    CopyThisFolder(SourcePath, DestinationPaths);
                } catch (Exception e) {
                    error = e;
                }
            });
            Thread myThread = new Thread(threadStart);
            myThread.Start();
            // The caller blocks until the copy ends, so it runs synchronously despite the worker
            // thread; an error on the worker is thrown again here, to the caller.
            myThread.Join();
            if (error != null) {
                throw error;
            }

            return true;
        }
        private static void CopyThisFolder(string SourcePath, List<string> DestinationPaths) {
            string[] allFilesInSource = Directory.GetFiles(SourcePath, "*", SearchOption.AllDirectories);
            List<string> newDestinationPaths = new List<string>();
            // A trailing separator, as on a drive root, is not counted twice.
            int relativePathStart = SourcePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1;
            foreach(string entry in allFilesInSource) 
            {
                newDestinationPaths.Clear();
                foreach(string d in DestinationPaths) 
                {
                    // Each target is the full destination path joined with the source-relative
                    // part; for source C:\a and file C:\a\b\x.txt, destination D:\out gives
                    // D:\out\b\x.txt.
                    newDestinationPaths.Add(Path.Combine(Path.GetFullPath(d), entry.Remove(0, relativePathStart)));
                }
                CopyTheseFile(entry, newDestinationPaths);
            }
        }
        public static bool StartCopyingThisFile(string SourcePath, List<string> DestinationPaths) {
            Exception error = null;
            ThreadStart threadStart = new ThreadStart(() => {
                try {
                    CopyTheseFile(SourcePath, DestinationPaths);
                } catch (Exception e) {
                    error = e;
                }
            });
            Thread myThread = new Thread(threadStart);
            myThread.Start();
            myThread.Join();
            if (error != null) {
                throw error;
            }

            return true;
        }
        private static void CopyTheseFile(string SourcePath, List<string> DestinationPaths) {
            FileStream sourceFileStream = null;
            List<FileStream> destinationFileStreams = new List<FileStream>();
            try {
                sourceFileStream = File.OpenRead(SourcePath);
                for (int i = 0; i < DestinationPaths.Count; ++i) {
                    try {
                        destinationFileStreams.Add(new FileStream(DestinationPaths[i], FileMode.Create));
                    } catch {
                        // A failed open is taken to mean the folder is missing; the folder is created
                        // and the open retried once, and a second failure propagates.
                        Directory.CreateDirectory(Path.GetDirectoryName(DestinationPaths[i]));
                        destinationFileStreams.Add(new FileStream(DestinationPaths[i], FileMode.Create));
                    }
                }
                int bufferSize = 1024 * 512;
                int numberOfReadBytes = 0;

                byte[] buffer = new byte[bufferSize];
                // Each chunk of up to 512 KB is read once and written to every target before the
                // next read, so all targets grow in step.
                while ((numberOfReadBytes = sourceFileStream.Read(buffer, 0, bufferSize)) != 0) {
                    foreach (FileStream fs in destinationFileStreams) {
                        fs.Write(buffer, 0, numberOfReadBytes);
                    }
                }
            } catch (Exception e) {
                // Any open, read or write failure surfaces as this one exception, with the original
                // error inside; the finally block still closes every opened stream.
                throw new Exception("Unable To Copy, Operation Unsuccesful", e);
            } finally {
                sourceFileStream?.Dispose();
                foreach (FileStream fs in destinationFileStreams) {
                    fs.Dispose();
                }
            }
        }
    }
}
