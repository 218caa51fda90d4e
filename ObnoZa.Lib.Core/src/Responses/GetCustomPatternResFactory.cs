/*
 * Assembles a multi-line custom-pattern reply. Pattern-line sub-responses are collected in order
 * until an OK sub-response arrives, and then a single GetCustomPatternResponse carrying all the
 * lines is raised. ProcessSubResponse routes each sub-response by identifier to the line factory
 * or the OK factory, and their events fill the shared list and set Completed.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Responses;

public class GetCustomPatternResFactory : CompositeAtResponseFactory<GetCustomPatternResponse>
{
    private readonly ReceivePatternLineResFactory _lineResFactory = new();

    private readonly OkResFactory _okResponseFactory = new();

    private readonly List<PatternLine> _patternLines = [];

    public GetCustomPatternResFactory()
    {
        _lineResFactory.ResponseReceived += LineResReceived;
        _okResponseFactory.ResponseReceived += OkResponseReceived;
    }

    public override string Identifier => "Composite+CP";

    public override bool Completed { get; protected set; }

    public override bool ExpectingResponse(string identifier)
    {
        // While the reply is incomplete every identifier is claimed; after completion only line
        // and OK identifiers are.
        return !Completed || _lineResFactory.MatchesIdentifier(identifier) ||
               _okResponseFactory.MatchesIdentifier(identifier);
    }

    public override void ProcessResponse(string[] parameters)
    {
        // The OK handler sets Completed before calling this method, so its own call passes the
        // check.
        if (!Completed) throw new InvalidOperationException("CompositeResponse has not completed before being processed.");

        // Detaching both handlers means a second OK or any later line no longer reaches this
        // instance, so the response is not raised again through them.
        _lineResFactory.ResponseReceived -= LineResReceived;
        _okResponseFactory.ResponseReceived -= OkResponseReceived;

        GetCustomPatternResponse response = new GetCustomPatternResponse(_patternLines);
        OnResponseReceived(response);
    }

    public override void ProcessSubResponse(string identifier, string[] parameters)
    {
        if (_lineResFactory.MatchesIdentifier(identifier))
            _lineResFactory.ProcessResponse(parameters);
        else if (_okResponseFactory.MatchesIdentifier(identifier)) _okResponseFactory.ProcessResponse(parameters);
    }

    private void LineResReceived(ReceivePatternLineResponse response)
    {
        // Lines that arrive after OK are dropped.
        if (Completed) return;
        _patternLines.Add(response.PatternLine);
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
