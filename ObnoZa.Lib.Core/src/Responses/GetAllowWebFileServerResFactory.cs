/*
 * Reads a numeric flag from a "+AWFS" line into a GetAllowWebFileServerResponse, which exposes it
 * as Enabled, and forwards it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetAllowWebFileServerResFactory : AtResponseFactory<GetAllowWebFileServerResponse>
    {
        public override string Identifier => "+AWFS";

        public override void ProcessResponse(string[] parameters)
        {
            // "0" becomes false and any byte value from 1 to 255 becomes true; text that is not a
            // number, or is out of byte range, throws before any response is raised.
            GetAllowWebFileServerResponse response = new GetAllowWebFileServerResponse(Convert.ToBoolean(Convert.ToByte(parameters[0])));
            OnResponseReceived(response);
        }
    }

    public class GetAllowWebFileServerResponse : IResponse
    {
        public GetAllowWebFileServerResponse(bool enabled) => Enabled = enabled;

        public bool Enabled { get; }
    }
}
