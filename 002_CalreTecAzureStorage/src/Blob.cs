/*
 * Static entry points for uploading, downloading, deleting and signing blobs, each of which builds
 * a new BlobServices and delegates to it. The connection-string overloads wrap the string in
 * BlobServicesOptions. The SAS overloads pass null options, since the matching BlobServices
 * methods build the blob from the SAS URL alone and never read them. No client or state is kept
 * between calls.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Threading.Tasks;
using System.IO;

namespace CalreTec.AzureStorage
{
    [Obsolete]
    public static class Blob
    {
        [Obsolete]
        public static async Task UploadBlob(string connectionString, string containerName, string blobName, Stream s)
        {
            // BlobServices rewinds the stream to position 0 before uploading and disposes it
            // afterwards, so the caller's stream cannot be reused once this returns.
            BlobServices blobServices = new BlobServices(new BlobServicesOptions { ConnectionString = connectionString });
            await blobServices.UploadBlob(containerName, blobName, s);
        }

        [Obsolete]
        public static async Task UploadBlob(string connectionString, string containerName, string blobName, string fileName)
        {
            BlobServices blobServices = new BlobServices(new BlobServicesOptions { ConnectionString = connectionString });
            await blobServices.UploadBlob(containerName, blobName, fileName);
        }

        [Obsolete]
        public static async Task UploadBlob(string sas, string fileName)
        {
            BlobServices blobServices = new BlobServices(null);
            await blobServices.UploadBlob(sas, fileName);
        }

        [Obsolete]
        public static async Task<MemoryStream> DownloadBlob(string connectionString, string containerName, string blobName)
        {
            // The returned MemoryStream holds the whole blob and is rewound to position 0; as in
            // every connection-string call, the container name is lowercased first.
            BlobServices blobServices = new BlobServices(new BlobServicesOptions { ConnectionString = connectionString });
            return await blobServices.DownloadBlob(containerName, blobName);
        }

        [Obsolete]
        public static async Task<MemoryStream> DownloadBlob(string blobSas)
        {
            BlobServices blobServices = new BlobServices(null);
            return await blobServices.DownloadBlob(blobSas);
        }

        /// <summary>
        /// Get Blob publish SAS URL
        /// </summary>
        /// <param name="connectionString">Blog storage connection string</param>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="timeAlive">Time that blob will be published</param>
        [Obsolete]
        public static async Task<string> GetBlobSasUri(string connectionString, string containerName, string blobName, SharedAccessBlobPermissions permissions, DateTimeOffset timeAlive)
        {
            // The SAS start time is set five minutes before the current UTC time. The container is
            // created first if it is missing, and the result is the blob URI with the token
            // appended.
            BlobServices blobServices = new BlobServices(new BlobServicesOptions { ConnectionString = connectionString });
            return await blobServices.GetBlobSasUri(containerName, blobName, permissions, timeAlive);
        }

        /// <summary>
        /// Delete Blob
        /// </summary>
        /// <param name="connectionString">Blog storage connection string</param>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        [Obsolete]
        public static async Task DeleteBlob(string connectionString, string containerName, string blobName)
        {
            // The container is created if it does not exist before the blob delete is issued.
            BlobServices blobServices = new BlobServices(new BlobServicesOptions { ConnectionString = connectionString });
            await blobServices.DeleteBlob(containerName, blobName);
        }
    }
}
