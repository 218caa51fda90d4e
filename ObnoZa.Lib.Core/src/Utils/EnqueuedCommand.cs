/*
 * Pairs a queued command factory with the completion source its response resolves and the time
 * allowed for that response.
 */
using ObnoZa.Lib.Core.Abstractions.Commands;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Utils;

public class EnqueuedCommand(ICommandFactory commandFactory, 
    TaskCompletionSource<IResponse> completionSource, 
    TimeSpan timeout)
{
    public ICommandFactory CommandFactory = commandFactory;
    public TaskCompletionSource<IResponse> CompletionSource = completionSource;
    public TimeSpan Timeout = timeout;
}
