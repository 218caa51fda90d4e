/*
 * Takes the first parameter of a "+MN" line as the manufacturer text, wraps it unparsed in a
 * GetManufacturerResponse and forwards it to OnResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetManufacturerResFactory : AtResponseFactory<GetManufacturerResponse>
    {
        public override string Identifier => "+MN";

        public override void ProcessResponse(string[] parameters)
        {
            // Any further parameters are dropped; an empty array throws IndexOutOfRangeException.
            GetManufacturerResponse response = new GetManufacturerResponse(parameters[0]);
            OnResponseReceived(response);
        }
    }

    public class GetManufacturerResponse : IResponse
    {
        public GetManufacturerResponse(string manufacturer) => Manufacturer = manufacturer;

        public string Manufacturer { get; }
    }
}
