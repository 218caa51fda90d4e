/*
 * Two factories turn colour data into responses. "+SC" becomes a SolidColor and "+CP" becomes a
 * PatternLine, and each result is passed to OnResponseReceived. Both read the second parameter as
 * a hex colour string through Color.FromArgb.
 */
using System;
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;
using Microsoft.Maui.Graphics;

namespace ObnoZa.Lib.Core.Responses;

public class GetSolidColorResFactory : AtResponseFactory<GetSolidColorResponse>
{
    public override string Identifier => "+SC";
    public override void ProcessResponse(string[] parameters)
    {
        // Convert.ToByte only accepts 0–255, so "300" throws OverflowException.
        var res = new GetSolidColorResponse(new SolidColor(Convert.ToByte(parameters[0]), Color.FromArgb(parameters[1])));
        OnResponseReceived(res);
    }
}

public class ReceivePatternLineResFactory : AtResponseFactory<ReceivePatternLineResponse>
{
    public override string Identifier => "+CP";
    public override void ProcessResponse(string[] parameters)
    {
        // This needs four parameters. Fewer throws IndexOutOfRangeException before any response is
        // raised.
        var res = new ReceivePatternLineResponse(new PatternLine(Convert.ToByte(parameters[0]), Color.FromArgb(parameters[1]),
            Convert.ToInt32(parameters[2]), Convert.ToInt32(parameters[3])));
        OnResponseReceived(res);
    }
}
