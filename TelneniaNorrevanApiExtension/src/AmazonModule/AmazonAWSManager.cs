using Amazon;
using Amazon.IdentityManagement.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Telnenia.Norrevan.Api.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace Telnenia.Norrevan.Api.Extension.AmazonModule
{
    /// <summary>
    /// Storage access for files; keys containing "/" go to one fixed bucket and account, and keys
    /// without it go to the bucket and credentials from configuration.
    /// </summary>
    public class AmazonAWSManager
    {
        private string _bucketName = "";
        private string _awsUser = "";
        private string _awsKey = "";
        private string _awsSecret = "";

        public AmazonAWSManager()
        {
            _awsUser = EnvironmentSettings.GetDBSchema();
            _bucketName = EnvironmentSettings.GetAWSBucket();
            _awsKey = EnvironmentSettings.GetAWSAccessKey();
            _awsSecret = EnvironmentSettings.GetAWSSecretKey();
        }

        /// <summary>
        /// Only the credentials are replaced; the bucket still comes from configuration, and these
        /// credentials are used only for keys without "/".
        /// </summary>
        public AmazonAWSManager(string AWSKey, string AWSSecret)
        {
            _awsUser = EnvironmentSettings.GetDBSchema();
            _bucketName = EnvironmentSettings.GetAWSBucket();
            _awsKey = AWSKey;
            _awsSecret = AWSSecret;
        }

        protected virtual string GetBucketName()
        {
            return _bucketName;
        }

        protected virtual string GetStorageName()
        {
            return GetStorageName(GetAWSUser());
        }

        protected virtual string GetAWSUser()
        {
            return _awsUser;
        }

        protected virtual string GetAWSKey()
        {
            return _awsKey;
        }

        protected virtual string GetAWSSecret()
        {
            return _awsSecret;
        }

        /// <summary>
        /// A "/" in the key selects the fixed bucket; any other key uses the configured bucket.
        /// </summary>
        private string GetBucketName(string s3Key)
        {
            if (s3Key.Contains("/"))
            {
                return "storage.files.example";
            }

            return GetBucketName();
        }

        /// <summary>
        /// Builds an environment prefix, e.g. userName "x" gives "dev/x/" in development and
        /// "prod/x/" otherwise.
        /// </summary>
        protected string GetStorageName(string userName)
        {
            var environment = EnvironmentSettings.IsDevelopmentMode() ? "dev" : "prod";
            return environment + "/" + userName + "/";
        }

        /// <summary>
        /// The default "/" selects the fixed account, so callers passing no key always get it.
        /// </summary>
        private AmazonS3 CreateS3Client(string s3Key = "/")
        {
            //Para arquivos norrevan, a conta é a mesma de todos os ambientes
            string awsKey = EnvironmentSettings.GetAWSFilesAccessKey();
            string awsSecret = EnvironmentSettings.GetAWSFilesSecretKey();

            //Para arquivos de limite, a conta depende do ambiente
            if ( !s3Key.Contains("/") )  //Se não tiver "/" é arquivo antigo, guarda no antigo Storage
            {
                awsKey = GetAWSKey();
                awsSecret = GetAWSSecret();
            }

            return AWSClientFactory.CreateAmazonS3Client(awsKey, awsSecret);
        }

        /// <summary>
        /// Move a file to storage by key
        /// </summary>
        protected string CreateFile(Stream file)
        {
            // The Guid keeps each upload under a new key, so no existing object is overwritten.
            var s3Key = GetStorageName() + Guid.NewGuid().ToString();
            using (var client = CreateS3Client())
            {
                // Always written to the fixed bucket with the fixed account, whatever the
                // generated key holds.
                var request = new PutObjectRequest()
                {
                    BucketName = GetBucketName("/"),
                    Key = s3Key,
                    InputStream = file
                };

                var response = client.PutObject(request);
                response.Dispose();
            }

            return s3Key;
        }

        /// <summary>
        /// Get a file by key
        /// </summary>
        public MemoryStream GetFile(string s3Key)
        {
            // After CopyTo the position is at the end, so callers must rewind before reading.
            var file = new MemoryStream();

            using (var client = CreateS3Client(s3Key))
            {
                var request = new GetObjectRequest()
                {
                    BucketName = GetBucketName(s3Key),
                    Key = s3Key
                };

                using (var response = client.GetObject(request))
                    response.ResponseStream.CopyTo(file);
            }

            return file;
        }

        /// <summary>
        /// Get AWS url by key
        /// </summary>
        protected string GetFileUrl(string s3Key, string name, string mimeType)
        {
            string url;
            using (var client = CreateS3Client(s3Key))
            {
                var responseHeaders = new ResponseHeaderOverrides()
                {
                    ContentDisposition = string.Format("attachment; filename=\"{0}\"", name),
                    ContentType = mimeType
                };

                // The link expires one hour from now and makes the browser download under the
                // given name and MIME type.
                var request = new GetPreSignedUrlRequest()
                {
                    BucketName = GetBucketName(s3Key),
                    Key = s3Key,
                    Expires = DateTime.Now.AddHours(1),
                    ResponseHeaderOverrides = responseHeaders
                };

                url = client.GetPreSignedURL(request);
            }

            return url;
        }

        /// <summary>
        /// Remove file by key
        /// </summary>
        protected void DeleteFile(string s3Key)
        {
            using (var client = CreateS3Client(s3Key))
            {
                var request = new DeleteObjectRequest()
                {
                    BucketName = GetBucketName(s3Key),
                    Key = s3Key
                };

                client.DeleteObject(request);
            }
        }
    }
}
