/*
 * Turns the first parameter of an "FU" line into a FirmwareUpdateEventResponse and forwards it to
 * OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class FirmwareUpdateEventResFactory : AtResponseFactory<FirmwareUpdateEventResponse>
    {
        public override string Identifier => "FU";

        public override void ProcessResponse(string[] parameters)
        {
            // Drops the last character, parses the rest as a double and divides by 100, so "425"
            // becomes 42 and then 0.42; an empty parameter makes Substring throw.
            FirmwareUpdateEventResponse response =
                new FirmwareUpdateEventResponse(Convert.ToDouble(parameters[0].Substring(0, parameters[0].Length - 1)) / 100);
            OnResponseReceived(response);
        }
    }
}
