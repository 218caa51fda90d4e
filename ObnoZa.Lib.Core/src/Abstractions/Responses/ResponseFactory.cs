/*
 * Base for reply factories. A subclass calls OnResponseReceived with a parsed reply, which raises
 * ResponseReceived and does nothing when no handler is attached.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public abstract class ResponseFactory<TResponse> : IResponseFactory<TResponse>
{

    public abstract string Identifier { get; }

    public event Action<TResponse>? ResponseReceived;

    protected void OnResponseReceived(TResponse response)
    {
        ResponseReceived?.Invoke(response);
    }
}
