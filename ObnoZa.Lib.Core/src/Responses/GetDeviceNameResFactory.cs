/*
 * Takes the first parameter of a "+DN" line, unparsed, as the device name, wraps it in a
 * GetDeviceNameResponse and forwards it to OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetDeviceNameResFactory : AtResponseFactory<GetDeviceNameResponse>
    {
        public override string Identifier => "+DN";

        public override void ProcessResponse(string[] parameters)
        {
            // Any further parameters are ignored; an empty array throws IndexOutOfRangeException.
            GetDeviceNameResponse response = new GetDeviceNameResponse(parameters[0]);
            OnResponseReceived(response);
        }
    }

    public class GetDeviceNameResponse : IResponse
    {
        public GetDeviceNameResponse(string name) => Name = name;

        public string Name { get; }
    }
}
