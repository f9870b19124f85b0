// Plain stand-in for the AWS SDK v1 IdentityManagement client (a sign-in service, not rebuilt):
// each Begin call completes at once and its End call hands back an empty response.
using System;
using Amazon.IdentityManagement.Model;
using Amazon.S3;

namespace Amazon.IdentityManagement
{
    public class AmazonIdentityManagementServiceClient
    {
        /// <summary>
        /// The request is ignored and an empty response comes back, whereas the AWS SDK client
        /// sends it to IAM.
        /// </summary>
        public IAsyncResult BeginCreateUser(CreateUserRequest request, AsyncCallback callback, object state)
        {
            return Completed.Run(new CreateUserResponse(), callback, state);
        }

        public CreateUserResponse EndCreateUser(IAsyncResult asyncResult)
        {
            return ((System.Threading.Tasks.Task<CreateUserResponse>)asyncResult).Result;
        }

        public IAsyncResult BeginCreateAccessKey(CreateAccessKeyRequest request, AsyncCallback callback, object state)
        {
            return Completed.Run(new CreateAccessKeyResponse(), callback, state);
        }

        public CreateAccessKeyResponse EndCreateAccessKey(IAsyncResult asyncResult)
        {
            return ((System.Threading.Tasks.Task<CreateAccessKeyResponse>)asyncResult).Result;
        }

        public IAsyncResult BeginPutUserPolicy(PutUserPolicyRequest request, AsyncCallback callback, object state)
        {
            return Completed.Run(new PutUserPolicyResponse(), callback, state);
        }

        public PutUserPolicyResponse EndPutUserPolicy(IAsyncResult asyncResult)
        {
            return ((System.Threading.Tasks.Task<PutUserPolicyResponse>)asyncResult).Result;
        }
    }
}

namespace Amazon.IdentityManagement.Model
{
    public class CreateUserRequest { }
    public class CreateUserResponse { }
    public class CreateAccessKeyRequest { }
    public class CreateAccessKeyResponse { }
    public class PutUserPolicyRequest { }
    public class PutUserPolicyResponse { }
}
