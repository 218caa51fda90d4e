/*
 * Base for reply factories built from several lines. ExpectingResponse says whether a line with a
 * given identifier belongs to this reply, ProcessSubResponse takes each such line, and Completed
 * becomes true only when a subclass sets it.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public abstract class CompositeAtResponseFactory<TResponse> : AtResponseFactory<TResponse>,
    ICompositeAtResponseFactory<TResponse>
{
    
    public virtual bool Completed { get; protected set; }

    public abstract bool ExpectingResponse(string identifier);

    public abstract void ProcessSubResponse(string identifier, string[] parameters);
}
