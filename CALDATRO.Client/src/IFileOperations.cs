/*
 * File and folder helpers keyed by path, plus DownloadFile, which takes a URL and a local path;
 * GetFile returns a Stream, and both date getters return a nullable DateTime, so callers must
 * handle null.
 */
using System;
using System.IO;

namespace CALDATRO.Client
{
    public interface IFileOperations
    {
        void CreateFile(string filePath, string content);

        void DownloadFile(string url, string localPath);

        void DeleteFile(string filePath);

        string GetMyDocumentsPath();

        Stream GetFile(string filePath);

        bool DoesFileExist(string filePath);

        DateTime? GetFileLastModifiedDate(string filePath);

        DateTime? GetFileCreatedDate(string filePath);

        bool DoesFolderExist(string folderName);

        void CreateFolder(string folderPath);

        void CopyFile(string oldFile, string newFile);
    }
}
