/*
 * Reports parsed replies for one Identifier through ResponseReceived. The covariant type parameter
 * lets a factory of a specific reply type be used as IResponseFactory<IResponse>.
 */
namespace ObnoZa.Lib.Core.Abstractions.Responses;

public interface IResponseFactory<out TResponse>
{
    string Identifier { get; }

    event Action<TResponse>? ResponseReceived;
}
