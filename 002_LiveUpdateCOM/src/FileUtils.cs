using System;
using System.IO;
using System.Windows.Forms;

namespace LiveUpdateCOM
{
	public class FileUtils
	{

		/// <summary>
		/// Depth-first: files directly in path come first, then each subfolder in the order
		/// returned. An unreadable folder ends that branch with string.Empty, and the search goes
		/// on with its siblings.
		/// </summary>
		public static string FindFirstFile(string path, string searchPattern)
		{
			string[] fileList;
			try
			{
				fileList = Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
			}
			catch (System.Exception /* ex */)
			{
				return string.Empty;
			}

			if (fileList.Length > 0)
				return fileList[0];

			string[] folderList;

			try
			{
				folderList = Directory.GetDirectories(path);
			}
			catch (System.Exception /* ex */)
			{
				return string.Empty;
			}

			foreach (string s in folderList)
			{
				String foundPath = FindFirstFile(s, searchPattern);
				if (!string.IsNullOrWhiteSpace(foundPath))
				{
					return foundPath;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Delete a file
		/// </summary>
		/// <param name="X">File to delete</param>
		public static void DeleteFile(string X)
		{
			try
			{
				if (File.Exists(X))
				{
					File.Delete(X);
				}
			}
			catch (Exception /*ErrObject*/)
			{
				MessageBox.Show("Unable to delete file " + X + ", use Windows Explorer to delete this file and click OK to continue.");
			}
		}

		public static long FileSize(string FileName)
		{
			try
			{
				return new FileInfo(FileName).Length;
			}
			catch (Exception /* ex */)
			{
				return 0;
			}
		}

		/// <summary>
		/// Moves a file.  Any existing Dest is deleted first.
		/// </summary>
		/// <param name="Source"></param>
		/// <param name="Dest"></param>
		/// <returns></returns>
		public static bool MoveFile(string Source, string Dest)
		{
			// Any existing Dest is removed first, so File.Move does not fail on an existing
			// target.
			DeleteFile(Dest);
			try
			{
				File.Move(Source, Dest);
			}
			catch (Exception /* ErrObject */)
			{
				MessageBox.Show("Unable to move file " + Source + " to " + Dest + Environment.NewLine +
					"Other users may be using the software or you may not have the required network permissions." + Environment.NewLine +
					"Use Windows Explorer to move this file." + Environment.NewLine);
				return false;
			}
			// Success requires both checks: the source is gone and the destination exists.
			if (File.Exists(Source) | !File.Exists(Dest))
			{
				MessageBox.Show("Unable to move file " + Source + " to " + Dest);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Check if able to read and write in the folder.
		/// </summary>
		/// <param name="dirPath">The folder to check.</param>
		/// <param name="throwIfFails">If true, the exception is thrown.</param>
		/// <returns>If true, has a write access to the folder</returns>
		public static bool WriteAccessCheck(string dirPath, bool throwIfFails = false)
		{
			try
			{
				// Buffer size 1 with DeleteOnClose means the probe file is removed on dispose. The
				// random name avoids clashing with existing files.
				using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
				{}
				return true; // file.Create() に失敗すると例外が発生する。
			}
			catch
			{
				if (throwIfFails)
				{
					throw;
				}

				return false;
			}
		}
		
	}
}
