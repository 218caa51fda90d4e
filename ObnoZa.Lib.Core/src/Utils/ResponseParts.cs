/*
 * Splits a raw reply line into identifier, parameters and an event flag; lines starting with
 * "+evn" are parsed as events, all others as regular replies.
 */
namespace ObnoZa.Lib.Core.Utils;

public class ResponseParts(string identifier, string[] parameters, bool isEvent)
{
    public string Identifier => identifier;
    public string[] Parameters => parameters;
    public bool IsEvent => isEvent;

    public static ResponseParts ParseResponse(string response)
    {
        return ResponseIsEvent(response) 
            ? ParseEventResponse(response) : 
            ParseRegularResponse(response);
    }

    private static bool ResponseIsEvent(string response)
    {
        return response.StartsWith("+evn");
    }

    private static ResponseParts ParseRegularResponse(string response)
    {
        // Splitting at the first colon only keeps later colons inside the parameters: "ab:1,2"
        // gives "ab" with ["1","2"], and "ok" gives "ok" with no parameters.
        var identifierParameterSplit = response.Split(':', 2);
        if (identifierParameterSplit.Length == 1)
            return new ResponseParts(identifierParameterSplit[0], [], false);

        var parameters = identifierParameterSplit[1].Split(',');
        return new ResponseParts(identifierParameterSplit[0], parameters, false);
    }

    private static ResponseParts ParseEventResponse(string response)
    {
        var identifierParameterSplit = response.Split(':', 2);
        if (identifierParameterSplit.Length == 1)
            throw new InvalidOperationException(
                "Event has no identifier, or is malformed.");

        // The identifier is the first comma field after the colon, and the rest stays one unsplit
        // parameter: "+evn:up,0.5,x" gives "up" with ["0.5,x"].
        var parameterSplit = identifierParameterSplit[1].Split(',', 2);
        if (parameterSplit.Length == 1)
            throw new InvalidOperationException(
                "Event has no parameter, or is malformed.");

        return new ResponseParts(parameterSplit[0], [parameterSplit[1]], true);
    }
}
