/*
 * Builds a DeleteFileInfoResponse from the parameters of a "+DF" line and forwards it to
 * OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class DeleteFileInfoResFactory : AtResponseFactory<DeleteFileInfoResponse>
    {
        public override string Identifier => "+DF";

        public override void ProcessResponse(string[] parameters)
        {
            // Needs at least two parameters: the first is passed through as text and the second is
            // parsed with Convert.ToInt64, which throws on non-numeric text.
            DeleteFileInfoResponse response = new DeleteFileInfoResponse(parameters[0], Convert.ToInt64(parameters[1]));
            OnResponseReceived(response);
        }
    }
}
