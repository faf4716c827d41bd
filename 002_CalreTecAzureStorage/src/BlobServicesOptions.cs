/*
 * Carries the storage connection string that BlobServices parses in its non-SAS methods.
 */
namespace CalreTec.AzureStorage
{
    public class BlobServicesOptions
    {
        public string ConnectionString { get; set; }

        public BlobServicesOptions()
        {
        }
    }
}
