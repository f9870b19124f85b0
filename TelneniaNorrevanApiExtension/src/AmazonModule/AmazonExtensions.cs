using Amazon.IdentityManagement;
using Amazon.IdentityManagement.Model;
using Amazon.S3;
using Amazon.S3.Model;
using System.Threading.Tasks;

namespace Telnenia.Norrevan.Api.Extension.AmazonModule
{
    /// <summary>
    /// Wrap the SDK's Begin/End pairs in Tasks so they can be awaited.
    /// </summary>
    internal static class AmazonExtensions
    {
        public static Task<CreateUserResponse> CreateUserAsync(this AmazonIdentityManagementServiceClient client, CreateUserRequest request)
        {
            // FromAsync calls Begin with the request and a null state, then End when it completes,
            // so an SDK error surfaces as a faulted Task.
            return Task<CreateUserResponse>.Factory.FromAsync(client.BeginCreateUser, client.EndCreateUser, request, null);
        }

        public static Task<CreateAccessKeyResponse> CreateAccessKeyAsync(this AmazonIdentityManagementServiceClient client, CreateAccessKeyRequest request)
        {
            return Task<CreateAccessKeyResponse>.Factory.FromAsync(client.BeginCreateAccessKey, client.EndCreateAccessKey, request, null);
        }

        public static Task<PutUserPolicyResponse> PutUserPolicyAsync(this AmazonIdentityManagementServiceClient client, PutUserPolicyRequest request)
        {
            return Task<PutUserPolicyResponse>.Factory.FromAsync(client.BeginPutUserPolicy, client.EndPutUserPolicy, request, null);
        }

        public static Task<PutBucketResponse> PutBucketAsync(this AmazonS3 client, PutBucketRequest request)
        {
            return Task<PutBucketResponse>.Factory.FromAsync(client.BeginPutBucket, client.EndPutBucket, request, null);
        }
    }
}
