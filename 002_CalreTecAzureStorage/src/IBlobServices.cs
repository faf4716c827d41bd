using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CalreTec.AzureStorage
{
    /// <summary>
    /// Two access modes: container and blob names resolved through the account connection string,
    /// or a signed URL that already names one blob and grants its permissions.
    /// </summary>
    public interface IBlobServices
    {
        /// <summary>
        /// Upload Stream
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="s">Stream to upload</param>
        Task UploadBlob(string containerName, string blobName, Stream s);

        /// <summary>
        /// Upload file content
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="fileName">Content of file to upload</param>
        Task UploadBlob(string containerName, string blobName, string fileName);

        /// <summary>
        /// Upload blob using Shared access signature
        /// </summary>
        /// <param name="sas">Blob's Shared access signature</param>
        /// <param name="fileName">File's name to upload</param>
        Task UploadBlob(string sas, string fileName);

        /// <summary>
        /// Download Blob
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <returns>Stream from blob</returns>
        Task<MemoryStream> DownloadBlob(string containerName, string blobName);

        /// <summary>
        /// Download Blob By Blob's read sas
        /// </summary>
        /// <param name="blobSas">Blob SAS URL with read permissions</param>
        /// <returns>Stream from blob</returns>
        Task<MemoryStream> DownloadBlob(string blobSas);

        /// <summary>
        /// Get Blob publish SAS URL
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="timeAlive">Time that blob will be published</param>
        Task<string> GetBlobSasUri(string containerName, string blobName, SharedAccessBlobPermissions permissions, DateTimeOffset timeAlive);

        /// <summary>
        /// Delete Blob
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        Task DeleteBlob(string containerName, string blobName);
    }
}
