/*
 * Tracks the reply sequence for setting a custom pattern. Continue sub-responses are forwarded to
 * a continue factory supplied by the caller. An OK sub-response completes the sequence and raises
 * one OkResponse. The OK handler sets Completed before calling ProcessResponse, which then
 * detaches that handler.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;
using ObnoZa.Lib.Core.Utils;

namespace ObnoZa.Lib.Core.Responses;

public class SetCustomPatternResFactory : CompositeAtResponseFactory<OkResponse>
{
    /// <summary>
    /// Injected rather than created here, so its supplier keeps its own event subscriptions; this
    /// class only forwards matching sub-responses to it.
    /// </summary>
    private readonly ContinueResFactory _continueResponseFactory;

    private readonly OkResFactory _okResponseFactory = new();

    public SetCustomPatternResFactory(ContinueResFactory continueResponseFactory)
    {
        _continueResponseFactory = continueResponseFactory;
        _okResponseFactory.ResponseReceived += OkResponseReceived;
    }

    public override string Identifier => "Composite-SetCP";

    public override bool Completed { get; protected set; }

    public override bool ExpectingResponse(string identifier)
    {
        // Before completion any identifier is claimed; afterwards continue and OK identifiers
        // still are.
        return !Completed || _continueResponseFactory.MatchesIdentifier(identifier) ||
               _okResponseFactory.MatchesIdentifier(identifier);
    }

    public override void ProcessResponse(string[] parameters)
    {
        if (!Completed) throw new InvalidOperationException("CompositeResponse has not completed before being processed.");

        // Only the OK handler is detached, because the continue factory's subscriptions belong to
        // its supplier.
        _okResponseFactory.ResponseReceived -= OkResponseReceived;

        OkResponse response = new OkResponse();
        OnResponseReceived(response);
    }

    public override void ProcessSubResponse(string identifier, string[] parameters)
    {
        // Continue is checked first, so an identifier that matches both factories goes only to the
        // continue factory.
        if (_continueResponseFactory.MatchesIdentifier(identifier))
            _continueResponseFactory.ProcessResponse(parameters);
        else if (_okResponseFactory.MatchesIdentifier(identifier)) _okResponseFactory.ProcessResponse(parameters);
    }

    private void OkResponseReceived(OkResponse response)
    {
        Completed = true;
        ProcessResponse([]);
    }
}
