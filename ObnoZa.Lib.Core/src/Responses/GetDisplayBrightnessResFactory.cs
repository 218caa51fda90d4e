/*
 * Parses the first parameter of a "+DB" line as an integer brightness, wraps it in a
 * GetDisplayBrightnessResponse and forwards it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetDisplayBrightnessResFactory : AtResponseFactory<GetDisplayBrightnessResponse>
    {
        public override string Identifier => "+DB";

        public override void ProcessResponse(string[] parameters)
        {
            // Convert.ToInt32 throws for text that is not an integer or lies outside the Int32
            // range. No range check is applied, so negative values pass through.
            GetDisplayBrightnessResponse response = new GetDisplayBrightnessResponse(Convert.ToInt32(parameters[0]));
            OnResponseReceived(response);
        }
    }

    public class GetDisplayBrightnessResponse : IResponse
    {
        public GetDisplayBrightnessResponse(int brightness) => Brightness = brightness;

        public int Brightness { get; }
    }
}
