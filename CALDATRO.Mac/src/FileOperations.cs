/*
 * Implements the client file-operations interface for macOS on top of System.IO: thin wrappers
 * that write, read, delete, copy and check files and folders, plus an HTTP download and a
 * documents-path lookup through an AppleScript helper. The methods share no state, so they can be
 * called in any order. The two date lookups return null for a missing file instead of a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    public class FileOperations : CALDATRO.Client.IFileOperations
    {
        public FileOperations()
        {
        }

		public void CreateFile(string filePath, string content)
		{
            // Encoding.ASCII writes each non-ASCII character as '?', and an existing file at the
            // path is overwritten.
            File.WriteAllText(filePath, content, Encoding.ASCII);
		}


		public void DownloadFile(string url, string localPath)
		{
            // A synchronous GET; the whole response body is streamed into a newly created or
            // truncated local file.
            HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse myRs = (HttpWebResponse)myReq.GetResponse();
            using (Stream output = File.Create(localPath))
            {
                using (Stream input = myRs.GetResponseStream())
                {
                    input.CopyTo(output);
                }
            }
		}


		public void DeleteFile(string filePath)
		{
            File.Delete(filePath);
		}


		public string GetFileContents(string filePath)
		{
            return File.ReadAllText(filePath);
		}


        public string GetMyDocumentsPath()
        {
            // The result is whatever the AppleScript helper returns.
            return AppleScripts.GetDocumentsDirectory.Execute();
        }


		public Stream GetFile(string filePath)
		{
            MemoryStream stream = new MemoryStream();

            using (Stream src = File.OpenRead(filePath))
            {
                // Sizing the stream first lets a single Read fill its internal buffer directly;
                // Position stays 0, so the caller reads from the start.
                stream.SetLength(src.Length);
                src.Read(stream.GetBuffer(), 0, (int)src.Length);
            }

            return stream;
		}


		public bool DoesFileExist(string filePath)
		{
            if (File.Exists(filePath))
            {
                return true;
            }
            else
            {
                return false;
            }
		}


		public DateTime? GetFileLastModifiedDate(string filePath)
		{
            DateTime? result = null;
            // The existence check comes first because File.GetLastWriteTime on a missing path
            // returns a fixed placeholder time rather than throwing.
            if (DoesFileExist(filePath))
            {
                result = File.GetLastWriteTime(filePath);
            } 
            return result;
		}


		public DateTime? GetFileCreatedDate(string filePath)
		{
            DateTime? result = null;
            if (DoesFileExist(filePath))
            {
                result = File.GetCreationTime(filePath);
            }
            return result;
		}


		public bool DoesFolderExist(string folderName)
		{
            return Directory.Exists(folderName);
		}


		public void CreateFolder(string folderPath)
		{
            Directory.CreateDirectory(folderPath);
		}


		public void CopyFile(string oldFile, string newFile)
		{
            // File.Copy throws when newFile already exists, because it does not overwrite.
            File.Copy(oldFile, newFile);
		}
	}
}
