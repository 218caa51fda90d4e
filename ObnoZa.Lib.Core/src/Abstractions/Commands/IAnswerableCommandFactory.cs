/*
 * Marks command factories whose command expects a reply; CompositeAtCommand waits on the returned
 * factory's ResponseReceived.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public interface IAnswerableCommandFactory : ICommandFactory
{
    
    IResponseFactory<IResponse> CreateResponseFactory();
}
