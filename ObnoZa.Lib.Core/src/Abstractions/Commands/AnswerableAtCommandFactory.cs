/*
 * Combines the default "AT+Identifier" command with a factory that handles the device's reply.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public abstract class AnswerableAtCommandFactory : AtCommandFactory, IAnswerableCommandFactory
{
  
    public abstract IResponseFactory<IResponse> CreateResponseFactory();
}
