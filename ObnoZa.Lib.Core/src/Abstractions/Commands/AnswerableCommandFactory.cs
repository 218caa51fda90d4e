/*
 * Base for answerable commands whose subclass builds the command itself and also supplies a reply
 * factory.
 */
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public abstract class AnswerableCommandFactory : CommandFactory, IAnswerableCommandFactory
{
    public abstract IResponseFactory<IResponse> CreateResponseFactory();
}
