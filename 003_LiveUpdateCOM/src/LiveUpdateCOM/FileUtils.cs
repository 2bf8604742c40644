/*
 * Provides file helpers for the update code. Most of them report failure through a message box or
 * a return value instead of an exception. The exceptions are WriteAccessCheck, which can rethrow
 * on request, and FindFirstFile, which returns an empty string. DownloadUtils and CompanyUtils
 * rely on callers rechecking the file system after these calls.
 */
using CyvaNix;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;
namespace LiveUpdateCOM
{
    public class FileUtils
    {
        /// <summary>
        /// Searches depth first: matches in the folder itself win before any subfolder is searched.
        /// An exception while searching a subfolder gives an empty result for that subtree, and the
        /// loop moves on to the next folder.
        /// </summary>
        public static string FindFirstFile(string path, string searchPattern)
        {
            try
            {
                string[] directoryFiles = Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);

                if (directoryFiles.Length > 0)
                    return directoryFiles[0];

                string[] directories = Directory.GetDirectories(path);
                foreach (string directory in directories)
                {
                    string file = FindFirstFile(directory, searchPattern);

                    if (!String.IsNullOrWhiteSpace(file))
                        return file;
                }
            }
            catch (Exception e)
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing file is not an error. A failed delete only shows a message, so callers must
        /// check File.Exists afterwards.
        /// </summary>
        public static void DeleteFile(string X)
        {
            try
            {
                if (File.Exists(X))
                    File.Delete(X);
            }
            catch (Exception e)
            {
                MessageBox.Show(@"Unable to delete file " + X + @", use Windows Explorer to delete this file and click OK to continue.");
            }
        }

        /// <summary>
        /// Returns 0 both for an empty file and for one that cannot be read, and
        /// DownloadLicenseFile treats the two alike.
        /// </summary>
        public static long FileSize(string FileName)
        {
            long length;
            try
            {
                length = new FileInfo(FileName).Length;
            }
            catch (Exception e)
            {
                length = 0;
            }
            return length;
        }

        public static bool MoveFile(string Source, string Dest)
        {
            // Dest is cleared first because the two-argument File.Move throws when the destination
            // exists.
            DeleteFile(Dest);
            try
            {
                File.Move(Source, Dest);
            }
            catch (Exception e)
            {
                MessageBox.Show(@"Unable to move file " + Source + @" to " + Dest + Environment.NewLine +
                                @"Other users may be using the software or you may not have the required network permissions." + Environment.NewLine +
                                @"Use Windows Explorer to move this file." + Environment.NewLine);
                return false;
            }

            // Catches a move that raised no error but left the source in place or produced no
            // destination.
            if (File.Exists(Source) | !File.Exists(Dest))
            {
                MessageBox.Show(@"Unable to move file " + Source + @" to " + Dest);
                return false;
            }

            return true;
        }

        public static bool WriteAccessCheck(string dirPath, bool throwIfFails = false)
        {
            try
            {
                // A buffer of one byte and DeleteOnClose leave no file behind. The random name
                // avoids clashing with existing files.
                using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch
            {
                if (throwIfFails)
                    throw;

                return false;
            }
        }
    }
}
