// Small working replacement for the AWS SDK v1 S3 API that AmazonModule calls; no S3 server
// exists here. An object is a file <folder>/<bucket>/<key>, the folder taken from the appSetting
// "AWSStorageFolder" of the calling program; a pre-signed URL names the stored file.
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;

namespace Amazon
{
    public static class AWSClientFactory
    {
        /// <summary>
        /// Both keys are ignored here, whereas the AWS SDK signs every request with them.
        /// </summary>
        public static AmazonS3 CreateAmazonS3Client(string awsAccessKey, string awsSecretAccessKey)
        {
            return new FileAmazonS3(ConfigurationManager.AppSettings["AWSStorageFolder"]);
        }
    }
}

namespace Amazon.Runtime
{
    public class AmazonWebServiceResponse : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Amazon.S3
{
    public interface AmazonS3 : IDisposable
    {
        PutObjectResponse PutObject(PutObjectRequest request);
        GetObjectResponse GetObject(GetObjectRequest request);
        string GetPreSignedURL(GetPreSignedUrlRequest request);
        DeleteObjectResponse DeleteObject(DeleteObjectRequest request);
        IAsyncResult BeginPutBucket(PutBucketRequest request, AsyncCallback callback, object state);
        PutBucketResponse EndPutBucket(IAsyncResult asyncResult);
    }

    internal class FileAmazonS3 : AmazonS3
    {
        private readonly string _folder;

        public FileAmazonS3(string folder)
        {
            _folder = folder;
        }

        private string PathOf(string bucketName, string key)
        {
            return Path.Combine(_folder, bucketName, key.Replace('/', Path.DirectorySeparatorChar));
        }

        public PutObjectResponse PutObject(PutObjectRequest request)
        {
            var path = PathOf(request.BucketName, request.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                request.InputStream.CopyTo(file);
            }
            return new PutObjectResponse();
        }

        public GetObjectResponse GetObject(GetObjectRequest request)
        {
            var path = PathOf(request.BucketName, request.Key);
            if (!File.Exists(path))
                throw new AmazonS3Exception("The specified key does not exist: " + request.Key);
            return new GetObjectResponse { ResponseStream = new MemoryStream(File.ReadAllBytes(path)) };
        }

        public string GetPreSignedURL(GetPreSignedUrlRequest request)
        {
            // Expires and ResponseHeaderOverrides are ignored and a file URI comes back; the AWS
            // SDK gives a signed HTTPS URL that stops working at Expires.
            return new Uri(Path.GetFullPath(PathOf(request.BucketName, request.Key))).AbsoluteUri;
        }

        public DeleteObjectResponse DeleteObject(DeleteObjectRequest request)
        {
            File.Delete(PathOf(request.BucketName, request.Key));
            return new DeleteObjectResponse();
        }

        public IAsyncResult BeginPutBucket(PutBucketRequest request, AsyncCallback callback, object state)
        {
            Directory.CreateDirectory(Path.Combine(_folder, request.BucketName));
            return Completed.Run(new PutBucketResponse(), callback, state);
        }

        public PutBucketResponse EndPutBucket(IAsyncResult asyncResult)
        {
            return ((Task<PutBucketResponse>)asyncResult).Result;
        }

        public void Dispose()
        {
        }
    }

    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message) : base(message)
        {
        }
    }

    internal static class Completed
    {
        // A finished Begin call: the result is ready and the callback runs at once.
        public static IAsyncResult Run<T>(T result, AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<T>(state);
            source.SetResult(result);
            if (callback != null)
                callback(source.Task);
            return source.Task;
        }
    }
}

namespace Amazon.S3.Model
{
    public class PutObjectRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
        public Stream InputStream { get; set; }
    }

    public class PutObjectResponse : Amazon.Runtime.AmazonWebServiceResponse { }

    public class GetObjectRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class GetObjectResponse : Amazon.Runtime.AmazonWebServiceResponse
    {
        public Stream ResponseStream { get; set; }
    }

    public class ResponseHeaderOverrides
    {
        public string ContentDisposition { get; set; }
        public string ContentType { get; set; }
    }

    public class GetPreSignedUrlRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
        public DateTime Expires { get; set; }
        public ResponseHeaderOverrides ResponseHeaderOverrides { get; set; }
    }

    public class DeleteObjectRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class DeleteObjectResponse : Amazon.Runtime.AmazonWebServiceResponse { }

    public class PutBucketRequest
    {
        public string BucketName { get; set; }
    }

    public class PutBucketResponse : Amazon.Runtime.AmazonWebServiceResponse { }
}
