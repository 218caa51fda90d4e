/*
 * For the ">" identifier, the parameters are ignored and an empty ContinueResponse is passed to
 * OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class ContinueResFactory : AtResponseFactory<ContinueResponse>
    {
        public override string Identifier => ">";

        public override void ProcessResponse(string[] parameters)
        {
            ContinueResponse response = new ContinueResponse();
            OnResponseReceived(response);
        }
    }

    /// <summary>
    /// Has no members, so only its type carries meaning.
    /// </summary>
    public class ContinueResponse : IResponse
    {
    }
}
