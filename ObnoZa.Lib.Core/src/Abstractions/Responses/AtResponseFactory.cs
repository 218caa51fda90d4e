/*
 * Base for reply factories that receive a reply's parameters through ProcessResponse. By default a
 * reply matches only when its identifier equals Identifier exactly, using an ordinal,
 * case-sensitive comparison.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public abstract class AtResponseFactory<TResponse> : ResponseFactory<TResponse>, IAtResponseFactory<TResponse>
{
    
    public abstract void ProcessResponse(string[] parameters);
    
    public virtual bool MatchesIdentifier(string identifier) => Identifier == identifier;
}
