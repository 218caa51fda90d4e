/*
 * Reads a numeric flag from a "+SAD" line into a GetShowAfterDropResponse, exposed as Enabled, and
 * forwards it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetShowAfterDropResFactory : AtResponseFactory<GetShowAfterDropResponse>
    {
        public override string Identifier => "+SAD";

        public override void ProcessResponse(string[] parameters)
        {
            // "0" gives false and "1" through "255" give true; non-numeric or out-of-range text
            // throws.
            GetShowAfterDropResponse response = new GetShowAfterDropResponse(Convert.ToBoolean(Convert.ToByte(parameters[0])));
            OnResponseReceived(response);
        }
    }

    public class GetShowAfterDropResponse : IResponse
    {
        public GetShowAfterDropResponse(bool enabled) => Enabled = enabled;

        public bool Enabled { get; }
    }
}
