/*
 * Reads the first "+FSS" parameter as a long free-space value, wraps it in a GetFreeSpaceResponse
 * and passes it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetFreeSpaceResFactory : AtResponseFactory<GetFreeSpaceResponse>
{
    public override string Identifier => "+FSS";

    public override void ProcessResponse(string[] parameters)
    {
        // Convert.ToInt64 throws FormatException for non-numeric text.
        var res = new GetFreeSpaceResponse(Convert.ToInt64(parameters[0]));
        OnResponseReceived(res);
    }
}
