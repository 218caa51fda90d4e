/*
 * For the "OK" identifier, the parameters are ignored and an empty OkResponse is passed to
 * OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class OkResFactory : AtResponseFactory<OkResponse>
    {
        public override string Identifier => "OK";

        public override void ProcessResponse(string[] parameters)
        {
            OkResponse response = new OkResponse();
            OnResponseReceived(response);
        }
    }

    /// <summary>
    /// Has no members; its type alone signals success.
    /// </summary>
    public class OkResponse : IResponse
    {
    }
}
