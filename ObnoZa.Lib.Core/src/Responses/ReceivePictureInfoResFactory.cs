/*
 * Builds a ReceivePictureInfoResponse from the name and long value on a "+PL" line and forwards it
 * to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class ReceivePictureInfoResFactory : AtResponseFactory<ReceivePictureInfoResponse>
    {
        public override string Identifier => "+PL";

        public override void ProcessResponse(string[] parameters)
        {
            // Needs two parameters; Convert.ToInt64 throws when the second one is not numeric.
            ReceivePictureInfoResponse response = new ReceivePictureInfoResponse(parameters[0], Convert.ToInt64(parameters[1]));
            OnResponseReceived(response);
        }
    }
}
