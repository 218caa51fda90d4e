/*
 * Contract for reply factories that recognise a reply by its identifier and then take its
 * parameters.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public interface IAtResponseFactory<out TResponse> : IResponseFactory<TResponse>
{
    bool MatchesIdentifier(string identifier);
    
    void ProcessResponse(string[] parameters);
}
