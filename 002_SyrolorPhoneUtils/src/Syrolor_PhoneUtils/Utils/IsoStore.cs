/*
 * Static helpers over the application's isolated storage: existence checks and deletes, byte and
 * stream saving with parent-directory creation, recursive size totals in whole megabytes,
 * recursive file removal, and text reading, appending and UTF-16 conversion. Methods that need
 * storage open a user store in a using block and dispose it before returning. The exceptions are
 * CreateDirectoryStructure and the private recursive helpers, which work on a store passed in. The
 * byte and stream save methods first call IncreaseIsolatedStorageSpace with the size about to be
 * written. Several methods swallow exceptions and signal trouble only through results such as an
 * empty string.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Windows;

namespace Utils
{
    public class IsoStore
    {
        public static bool FileExists(string filename)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(filename);
            }
        }

        /// <summary>
        /// Any error, including a missing file, is discarded, so the caller cannot tell whether
        /// anything was deleted.
        /// </summary>
        public static void DeleteFile(string filename)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                try
                {
                    store.DeleteFile(filename);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates each directory level named before the last '/'-separated segment, which is
        /// treated as the file name. For "a/b/c.txt" it ensures "a" and then "a" combined with "b"
        /// exist, and skips "c.txt". A name with no '/' creates nothing, and only '/' separates
        /// levels.
        /// </summary>
        public static void CreateDirectoryStructure(IsolatedStorageFile isoStore, string fileName)
        {
            string dirPath = string.Empty;
            string[] pathData = fileName.Split("/".ToCharArray());

            for (int index = 0; index < pathData.Length - 1; index++)
            {
                dirPath = Path.Combine(dirPath, pathData[index]);
                if (!isoStore.DirectoryExists(dirPath))
                {
                    isoStore.CreateDirectory(dirPath);
                }
            }
        }

        /// <summary>
        /// Reads from the stream's current position, using stream.Length as the starting buffer
        /// size. It then closes the stream, so the caller cannot use it afterwards.
        /// </summary>
        public static void SaveToIsoStore(string fileName, Stream stream)
        {
            byte[] bytes = ReadFully(stream, (int)stream.Length);
            stream.Close();
            SaveToIsoStore(fileName, bytes);
        }

        public static void SaveToIsoStore(string fileName, byte[] data)
        {
            // The quota result is not checked, so the write goes ahead either way.
            IncreaseIsolatedStorageSpace(data.Length);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // This function will create the subdirectory names + files if they don't exist.
                CreateDirectoryStructure(store, fileName);

                // CreateFile replaces an existing file of the same name.
                using (BinaryWriter writer = new BinaryWriter(store.CreateFile(fileName)))
                {
                    writer.Write(data);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Reads to end of stream into a buffer that doubles when full, then trims the result to
        /// the bytes actually read. A non-positive initialLength falls back to 32768.
        /// </summary>
        public static byte[] ReadFully(Stream stream, int initialLength)
        {
            if (initialLength < 1)
            {
                initialLength = 32768;
            }

            byte[] buffer = new byte[initialLength];
            int read = 0;

            int chunk;
            while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
            {
                read += chunk;
                // When the buffer fills, one probe byte shows whether the stream ended exactly at
                // the buffer size. If it did, the full buffer is returned without a copy.
                if (read == buffer.Length)
                {
                    int nextByte = stream.ReadByte();
                    if (nextByte == -1)
                    {
                        return buffer;
                    }
                    // Otherwise the buffer doubles and keeps the probe byte at index read.
                    // Example: initialLength 4 and a 6-byte stream. Four bytes fill the buffer,
                    // the probe reads byte 5, and the buffer grows to 8 with read at 5. The next
                    // Read adds 1 byte for a total of 6, the following Read returns 0, and a
                    // 6-byte copy is returned.
                    byte[] newBuffer = new byte[buffer.Length * 2];
                    System.Array.Copy(buffer, newBuffer, buffer.Length);
                    newBuffer[read] = (byte)nextByte;
                    buffer = newBuffer;
                    read++;
                }
            }
            byte[] ret = new byte[read];
            System.Array.Copy(buffer, ret, read);
            return ret;
        }

        /// <summary>
        /// Returns true only when free space was short and the quota was raised to the current
        /// quota plus the full demand. It returns false both when that request is refused and when
        /// enough space already exists, so false alone does not mean failure.
        /// </summary>
        public static bool IncreaseIsolatedStorageSpace(long quotaSizeDemand)
        {
            bool bOk = false;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                long availableFreeSpace = isoStore.AvailableFreeSpace;

                if (quotaSizeDemand > availableFreeSpace)
                {
                    if (!isoStore.IncreaseQuotaTo(isoStore.Quota + quotaSizeDemand))
                    {
                        bOk = false;
                    }
                    else
                    {
                        bOk = true;
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Sums the lengths of the files in the store root and in every subdirectory, recursively.
        /// Files that cannot be opened are skipped.
        /// </summary>
        public static int GetAppDiskUsage()
        {
            long size = 0;
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string fileName in isf.GetFileNames())
                {
                    try
                    {
                         using (var isoFileStream = new IsolatedStorageFileStream(fileName, FileMode.Open, isf))
                        {
                            size += isoFileStream.Length;
                         }
                    }
                    catch
                    {
                    }
                }

                foreach (string directoryName in isf.GetDirectoryNames())
                {
                    size += GetDiskUsageOfDir(isf, directoryName);
                }
            }

            // The result is in whole megabytes, truncated: 3.5 MB gives 3, and anything under 1 MB
            // gives 0.
            return (int)size / (1024 * 1024);
        }

        public static int GetDirectoryDiskUsage(string dirName)
        {
            long size = 0;
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                size += GetDiskUsageOfDir(isf, dirName);
            }
            // Same whole-megabyte truncation as GetAppDiskUsage, for one directory tree.
            return (int)size / (1024 * 1024);
        }

        private static long GetDiskUsageOfDir(IsolatedStorageFile isf, string dirName)
        {
            long size = 0;
            foreach (string fileName in isf.GetFileNames(dirName + "/" + "*"))
            {
                try
                {                  
                  using (var isoFileStream = new IsolatedStorageFileStream(dirName + "/" + fileName, FileMode.Open, isf))
                    {
                        size += isoFileStream.Length;
                    }
                }
                catch { }
            }

            foreach (string directoryName in isf.GetDirectoryNames(dirName + "/" + "*"))
            {
                size += GetDiskUsageOfDir(isf, dirName + "/" + directoryName);
            }
            return size;
        }

        /// <summary>
        /// Targets the top-level directory named cache.
        /// </summary>
        public static void DeleteCacheDirectory()
        {
            DeleteDirectory("cache");
        }

        /// <summary>
        /// Removes every file under dirName and its subdirectories, but the directories themselves
        /// remain. Any exception from listing is discarded.
        /// </summary>
        public static void DeleteDirectory(string dirName)
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    DeleteFilesInDirectory(isf, dirName);
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// A file that fails to delete is skipped so the remaining files are still attempted.
        /// </summary>
        private static long DeleteFilesInDirectory(IsolatedStorageFile isf, string dirName)
        {
            long size = 0;
            foreach (string fileName in isf.GetFileNames(dirName + "/" + "*"))
            {
                try
                {
                    isf.DeleteFile(dirName + "/" + fileName);
                }
                catch { }
            }

            foreach (string directoryName in isf.GetDirectoryNames(dirName + "/" + "*"))
            {
                DeleteFilesInDirectory(isf, dirName + "/" + directoryName);
            }
            return size;
        }

        /// <summary>
        /// The reader takes its encoding from a byte-order mark when one is present. A missing file
        /// or any other error returns "", so an empty file and a failure look the same to the
        /// caller.
        /// </summary>
        static public string ReadFile(string fileName)
        {
            try
            {
                using (IsolatedStorageFile isoStore =
                    IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var isoFile = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Open, isoStore))
                    {
                        StreamReader reader = new StreamReader(isoFile, true);
                        return reader.ReadToEnd();
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Creates or overwrites fileName with the input's bytes. The content is buffered whole in
        /// memory as one array of input.Length bytes, read from the current position.
        /// </summary>
        static public void SaveFile(Stream input, string fileName)
        {
            using (IsolatedStorageFile isoStore =
                IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsoStore.IncreaseIsolatedStorageSpace(input.Length);
                using (var output = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, isoStore))
                {
                    long len = input.Length;
                    byte[] buffer = new byte[len];
                    input.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, buffer.Length);
                    output.Close();
                }
            }
        }

        /// <summary>
        /// Makes three passes over one file: it copies the raw bytes in, reads them back as text,
        /// then truncates the file and rewrites that text as UTF-16 little-endian. On read-back the
        /// StreamReader follows a byte-order mark if one exists and otherwise decodes as UTF-8.
        /// </summary>
        static public void SaveAsUnicodeTxtFile(Stream input, string fileName)
        {
            using (IsolatedStorageFile isoStore =
                IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsoStore.IncreaseIsolatedStorageSpace(input.Length);
                using (var output = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, isoStore))
                {
                    long len = input.Length;
                    byte[] buffer = new byte[len];
                    input.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, buffer.Length);
                    output.Close();
                }
                //in Ansi Format, convert to unicode
                string content = "";
                using (var isoFile = new IsolatedStorageFileStream(
                      fileName, System.IO.FileMode.Open, isoStore))
                {
                    StreamReader streamReader = new StreamReader(isoFile, true);
                    content = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                // Truncate empties the file so no old bytes remain past the end of the rewritten
                // text.
                using (var isoFile = new IsolatedStorageFileStream(
                    fileName, System.IO.FileMode.Truncate, isoStore))
                {
                    StreamWriter streamWriter = new StreamWriter(isoFile, Encoding.Unicode);
                    streamWriter.Write(content);
                    streamWriter.Close();
                 }
            }//of using
        }// of function

        /// <summary>
        /// Creates the file with the text when it is missing, and otherwise adds the text at the
        /// end in Append mode. Both branches use Encoding.Unicode. Unlike the save methods, no
        /// quota increase is requested.
        /// </summary>
        static public void AppendUnicodeToTxtFile(string filePath, string content)
        {
            using(IsolatedStorageFile isoStore = 
                IsolatedStorageFile.GetUserStoreForApplication())
            {
                if(!isoStore.FileExists(filePath))
                {
                    using (var isoFile = new IsolatedStorageFileStream(
                      filePath, System.IO.FileMode.Create, isoStore))
                    {
                        StreamWriter streamWriter = new StreamWriter(isoFile, Encoding.Unicode);
                        streamWriter.Write(content);
                        streamWriter.Close();
                    }
                }
                else
                {
                    using (var isoFile = new IsolatedStorageFileStream(
                    filePath, System.IO.FileMode.Append, isoStore))
                    {
                        StreamWriter streamWriter = new StreamWriter(isoFile, Encoding.Unicode);
                        streamWriter.Write(content);
                        streamWriter.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Splits a UTF-16 file into blocks that end at blank lines. Each block keeps its lines
        /// joined by "\r\n", including the blank line itself. Lines "a", "b", "", "c" give
        /// "a\r\nb\r\n\r\n" and "c\r\n". Two blank lines in a row produce a block of just "\r\n". A
        /// missing file gives an empty list.
        /// </summary>
        static public List<string> ReadTextFileContentsSeperatedByEmptyLines(string filePath)
        {
            List<string> lines = new List<string>();
            using (IsolatedStorageFile isoStore =
               IsolatedStorageFile.GetUserStoreForApplication())
            {
                if(!isoStore.FileExists(filePath))
                {
                    return lines;
                }

                using (var isoFile = new IsolatedStorageFileStream(
                      filePath, System.IO.FileMode.Open, isoStore))
                {
                    using (StreamReader streamReader = new StreamReader(isoFile, Encoding.Unicode))
                    {
                        string line = "";
                        while (streamReader.EndOfStream == false)
                        {
                            string lineRead = streamReader.ReadLine();
                            line = line + lineRead + "\r\n";
                            if(string.IsNullOrEmpty(lineRead))
                            {
                                // This check always passes, because line has just had "\r\n"
                                // appended.
                                if(!string.IsNullOrEmpty(line))
                                {
                                    lines.Add(line);
                                    line = "";
                                }
                            }
                        }

                        // Keeps the final block when the file does not end with a blank line.
                        if(!string.IsNullOrEmpty(line))
                        {
                            lines.Add(line);
                        }
                    }
                }
            }
            return lines;
        }
    }
}
