using System;
using System.IO;
using Telnenia.Norrevan.Api.Extension.AmazonModule;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class StorageTests
    {
        /// <summary>
        /// Exposes DeleteFile and CreateFile through public methods for the tests.
        /// </summary>
        public class Storage : AmazonAWSManager
        {
            public void Delete(string key)
            {
                DeleteFile(key);
            }

            public string Create(Stream file)
            {
                return CreateFile(file);
            }
        }

        [Fact]
        public void KeyWithoutSlashIsReadFromTheConfiguredBucket()
        {
            using (new RequestContext())
            {
                var key = Guid.NewGuid().ToString();
                // Local storage keeps one directory per bucket; a key without a slash is looked up
                // in the configured bucket, norrevan-dev here.
                Directory.CreateDirectory("/var/tmp/norrevan-storage/norrevan-dev");
                File.WriteAllText("/var/tmp/norrevan-storage/norrevan-dev/" + key, "antigo");

                Assert.Equal("antigo", System.Text.Encoding.UTF8.GetString(new AmazonAWSManager().GetFile(key).ToArray()));
                new Storage().Delete(key);
                Assert.False(File.Exists("/var/tmp/norrevan-storage/norrevan-dev/" + key));
            }
        }

        [Fact]
        public void CreatedFileIsReadAndDeletedByItsKey()
        {
            using (new RequestContext())
            {
                var storage = new Storage();
                var key = storage.Create(new MemoryStream(new byte[] { 1, 2, 3 }));

                Assert.Equal(new byte[] { 1, 2, 3 }, storage.GetFile(key).ToArray());
                storage.Delete(key);
                // After deletion, reading the key throws the S3 exception rather than returning
                // empty.
                Assert.Throws<Amazon.S3.AmazonS3Exception>(() => storage.GetFile(key));
            }
        }
    }
}
