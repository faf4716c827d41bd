using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CalreTec.AzureStorage
{
    /// <summary>
    /// Every method parses the connection string and builds a new client per call; container names
    /// are lowercased before use, so "Docs" and "docs" address the same container.
    /// </summary>
    public class BlobServices : IBlobServices
    {
        private BlobServicesOptions _options;

        public BlobServices(BlobServicesOptions options)
        {
            // Options may be null; only the two methods taking a signed URL work in that case.
            _options = options;
        }

        /// <summary>
        /// Upload Stream
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="s">Stream to upload</param>
        public async Task UploadBlob(string containerName, string blobName, Stream s)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(_options.ConnectionString);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(containerName.ToLower());
            await container.CreateIfNotExistsAsync();

            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);
            // Rewinding makes an already-written stream upload from its start; this requires a
            // seekable stream.
            s.Position = 0;
            // The caller's stream is disposed here even though it was passed in, including when
            // the upload throws.
            using (s)
            {
                await blob.UploadFromStreamAsync(s);
            }
        }

        /// <summary>
        /// Upload file content
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="fileName">Content of file to upload</param>
        public async Task UploadBlob(string containerName, string blobName, string fileName)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(_options.ConnectionString);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(containerName.ToLower());
            // Uploading by file name also creates the container on first use.
            await container.CreateIfNotExistsAsync();

            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);

            using (var s = File.OpenRead(fileName))
            {
                await blob.UploadFromStreamAsync(s);
            }
        }

        /// <summary>
        /// Upload blob using Shared access signature
        /// </summary>
        /// <param name="sas">Blob's Shared access signature</param>
        /// <param name="fileName">File's name to upload</param>
        public Task UploadBlob(string sas, string fileName)
        {
            // The URL must include the signature token; the target blob name comes from the URL,
            // not from fileName.
            var blob = new CloudBlockBlob(new Uri(sas));

            return blob.UploadFromFileAsync(fileName);
        }

        /// <summary>
        /// Download Blob
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <returns>Stream from blob</returns>
        public async Task<MemoryStream> DownloadBlob(string containerName, string blobName)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(_options.ConnectionString);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(containerName.ToLower());
            // Unlike the upload paths, the container is not created here, so a missing container
            // or blob surfaces as an exception from the download.
            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);
            MemoryStream s = new MemoryStream();
            await blob.DownloadToStreamAsync(s);
            // Rewound so the caller reads from the beginning; the whole blob is held in memory, so
            // large blobs cost their full size in RAM.
            s.Position = 0;
            return s;
        }

        /// <summary>
        /// Download Blob By Blob's read sas
        /// </summary>
        /// <param name="blobSas">Blob SAS URL with read permissions</param>
        /// <returns>Stream from blob</returns>
        public async Task<MemoryStream> DownloadBlob(string blobSas)
        {

            CloudBlockBlob blob = new CloudBlockBlob(new Uri(blobSas));
            MemoryStream s = new MemoryStream();
            await blob.DownloadToStreamAsync(s);
            // Rewound so the caller reads from the beginning of the downloaded content.
            s.Position = 0;
            return s;
        }

        /// <summary>
        /// Get Blob publish SAS URL
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        /// <param name="timeAlive">Time that blob will be published</param>
        public async Task<string> GetBlobSasUri(string containerName, string blobName, SharedAccessBlobPermissions permissions, DateTimeOffset timeAlive)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(_options.ConnectionString);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
            //Get a reference to a container from which you want to obtain the shared access signature.
            CloudBlobContainer container = blobClient.GetContainerReference(containerName.ToLower());
            // The token is signed locally from the account key, so the blob itself need not exist;
            // only the container is created.
            await container.CreateIfNotExistsAsync();

            // The start time is set five minutes in the past so a server clock running slightly
            // behind this machine still accepts the token at once.
            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);
            // Create a new access policy and define its constraints.
            SharedAccessBlobPolicy sasConstraints = new SharedAccessBlobPolicy()
            {
                SharedAccessStartTime = DateTime.UtcNow.AddMinutes(-5),
                SharedAccessExpiryTime = timeAlive,
                Permissions = permissions
            };

            // Generate the shared access signature on the blob, setting the constraints directly on the signature.
            string sasBlobToken = blob.GetSharedAccessSignature(sasConstraints);

            // The token begins with "?", so plain concatenation yields a complete URL, e.g. the
            // blob URI followed by "?sv=...&sig=...".
            return blob.Uri + sasBlobToken;
        }

        /// <summary>
        /// Delete Blob
        /// </summary>
        /// <param name="containerName">Blob's container</param>
        /// <param name="blobName">Blob name</param>
        public async Task DeleteBlob(string containerName, string blobName)
        {
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(_options.ConnectionString);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(containerName.ToLower());
            // This creates the container if missing, so deleting from a nonexistent container
            // creates it and then fails because the blob is absent.
            await container.CreateIfNotExistsAsync();

            CloudBlockBlob blob = container.GetBlockBlobReference(blobName);
            // Delete the blob
            await blob.DeleteAsync();
        }
    }
}
