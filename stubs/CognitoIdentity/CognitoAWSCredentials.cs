// Stand-in for Amazon Cognito Identity, a sign-in service that is not rebuilt here: instead of
// trading an identity pool for temporary credentials, it hands out the credentials that the
// environment holds (AWS_ACCESS_KEY_ID, AWS_SECRET_ACCESS_KEY).
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : EnvironmentVariablesAWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }
    }
}
