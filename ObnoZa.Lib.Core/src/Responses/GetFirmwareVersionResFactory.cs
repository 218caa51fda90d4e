/*
 * Parses the first parameter of a "+FV" line into a System.Version, wraps it in a
 * GetFirmwareVersionResponse and forwards it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetFirmwareVersionResFactory : AtResponseFactory<GetFirmwareVersionResponse>
    {
        public override string Identifier => "+FV";

        public override void ProcessResponse(string[] parameters)
        {
            // The Version string constructor needs two to four dot-separated numeric parts, so
            // "1.2.3" parses while "1" or "v1.2" throws.
            GetFirmwareVersionResponse response = new GetFirmwareVersionResponse(new Version(parameters[0]));
            OnResponseReceived(response);
        }
    }

    public class GetFirmwareVersionResponse : IResponse
    {
        public GetFirmwareVersionResponse(Version version) => Version = version;

        public Version Version { get; }
    }
}
