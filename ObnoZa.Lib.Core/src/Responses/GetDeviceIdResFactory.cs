/*
 * Takes the first parameter of a "+ID" line, unparsed, as the device id, wraps it in a
 * GetDeviceIdResponse and forwards it to OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetDeviceIdResFactory : AtResponseFactory<GetDeviceIdResponse>
    {
        public override string Identifier => "+ID";

        public override void ProcessResponse(string[] parameters)
        {
            // Needs at least one parameter; an empty array throws IndexOutOfRangeException.
            GetDeviceIdResponse response = new GetDeviceIdResponse(parameters[0]);
            OnResponseReceived(response);
        }
    }

    public class GetDeviceIdResponse : IResponse
    {
        public GetDeviceIdResponse(string id) => Id = id;

        public string Id { get; }
    }
}
