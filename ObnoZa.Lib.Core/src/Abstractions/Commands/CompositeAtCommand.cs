/*
 * Runs a list of command factories against a device one at a time, in order. For each factory it
 * builds a fresh command and sends it. If the factory is answerable, it then waits until that
 * factory's reply factory raises ResponseReceived or three seconds pass. After every command it
 * pauses 50 ms. Any exception, including a timeout, is written to the console and the loop moves
 * on to the next factory.
 */
using ObnoZa.Lib.Core.Abstractions.Devices;

namespace ObnoZa.Lib.Core.Abstractions.Commands;

public class CompositeAtCommand(IEnumerable<ICommandFactory> commands) : ICompositeAtCommand
{
    
    public virtual IEnumerable<ICommandFactory> Commands { get; } = commands;

    public virtual async Task Execute(IObnoZaDevice device)
    {
        foreach (var commandFactory in Commands)
        {
            var completionSource = new TaskCompletionSource<object?>();
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(3));
            // On timeout the completion source is cancelled, so the await below throws and the
            // catch lets the loop continue.
            var registration = cancellationTokenSource.Token.Register(() => completionSource.TrySetCanceled());

            var responseFactory = commandFactory is IAnswerableCommandFactory answerableCommandFactory
                ? answerableCommandFactory.CreateResponseFactory()
                : null;

            // Subscribing before the command is sent means a reply that arrives while Execute is
            // still running is not missed.
            if (responseFactory != null)
                responseFactory.ResponseReceived += responseHandler;

            var command = commandFactory.CreateCommand();
            try
            {
                await command.Execute(device);
                if (commandFactory is IAnswerableCommandFactory) await completionSource.Task;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            registration.Dispose();
            if (responseFactory != null)
                responseFactory.ResponseReceived -= responseHandler;

            // Keeps a 50 ms gap between sends, even after a timeout or a failure.
            await Task.Delay(TimeSpan.FromMilliseconds(50));

            // The handler unsubscribes itself, so only the first reply completes this step.
            // TrySetResult does nothing if the step was already cancelled.
            void responseHandler(Abstractions.Responses.IResponse _)
            {
                responseFactory!.ResponseReceived -= responseHandler;
                completionSource.TrySetResult(null);
            }
        }
    }
}
