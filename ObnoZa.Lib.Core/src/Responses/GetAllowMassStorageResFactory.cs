/*
 * Reads a numeric flag from a "+UMSA" line into a GetAllowMassStorageResponse and forwards it to
 * OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetAllowMassStorageResFactory : AtResponseFactory<GetAllowMassStorageResponse>
    {
        public override string Identifier => "+UMSA";

        public override void ProcessResponse(string[] parameters)
        {
            // Convert.ToByte followed by Convert.ToBoolean gives false for "0" and true for any
            // value from 1 to 255; text that is not a number, or is above 255, throws.
            GetAllowMassStorageResponse response = new GetAllowMassStorageResponse(Convert.ToBoolean(Convert.ToByte(parameters[0])));
            OnResponseReceived(response);
        }
    }

    public class GetAllowMassStorageResponse : IResponse
    {
        public GetAllowMassStorageResponse(bool enabled) => Enabled = enabled;

        public bool Enabled { get; }
    }
}
