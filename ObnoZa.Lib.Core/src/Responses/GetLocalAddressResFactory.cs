/*
 * Takes the first parameter of a "+LHA" line as an address string, wraps it unparsed in a
 * GetLocalAddressResponse and forwards it to OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetLocalAddressResFactory : AtResponseFactory<GetLocalAddressResponse>
    {
        public override string Identifier => "+LHA";

        public override void ProcessResponse(string[] parameters)
        {
            // Only the first parameter is read; nothing checks that it is a valid address.
            GetLocalAddressResponse response = new GetLocalAddressResponse(parameters[0]);
            OnResponseReceived(response);
        }
    }

    public class GetLocalAddressResponse : IResponse
    {
        public GetLocalAddressResponse(string address) => Address = address;

        public string Address { get; }
    }
}
