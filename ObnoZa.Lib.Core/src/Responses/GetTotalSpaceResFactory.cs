/*
 * Reads the first "+TSS" parameter as a long total-space value, wraps it in a
 * GetTotalSpaceResponse and passes it to OnResponseReceived.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses;

public class GetTotalSpaceResFactory : AtResponseFactory<GetTotalSpaceResponse>
{
    public override string Identifier => "+TSS";

    public override void ProcessResponse(string[] parameters)
    {
        // Convert.ToInt64 throws FormatException for non-numeric text.
        var res = new GetTotalSpaceResponse(Convert.ToInt64(parameters[0]));
        OnResponseReceived(res);
    }
}
