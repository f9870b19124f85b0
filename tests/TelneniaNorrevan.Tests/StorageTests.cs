using System;
using System.IO;
using Telnenia.Norrevan.Api.Extension.AmazonModule;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class StorageTests
    {
        public class Storage : AmazonAWSManager
        {
            public void Delete(string key)
            {
                DeleteFile(key);
            }
        }

        [Fact]
        public void KeyWithoutSlashIsReadFromTheConfiguredBucket()
        {
            using (new RequestContext())
            {
                var key = Guid.NewGuid().ToString();
                Directory.CreateDirectory("/var/tmp/norrevan-storage/norrevan-dev");
                File.WriteAllText("/var/tmp/norrevan-storage/norrevan-dev/" + key, "antigo");

                Assert.Equal("antigo", System.Text.Encoding.UTF8.GetString(new AmazonAWSManager().GetFile(key).ToArray()));
                new Storage().Delete(key);
                Assert.False(File.Exists("/var/tmp/norrevan-storage/norrevan-dev/" + key));
            }
        }
    }
}
