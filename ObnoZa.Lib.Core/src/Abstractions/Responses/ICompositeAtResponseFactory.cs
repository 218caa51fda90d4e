/*
 * Contract for multi-line reply factories: each line is checked with ExpectingResponse and passed
 * to ProcessSubResponse until Completed is true.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public interface ICompositeAtResponseFactory<out TResponse> : IAtResponseFactory<TResponse>
{
    bool Completed { get; }
    
    bool ExpectingResponse(string identifier);

    void ProcessSubResponse(string identifier, string[] parameters);
}
