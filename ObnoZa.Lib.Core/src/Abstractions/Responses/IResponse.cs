namespace ObnoZa.Lib.Core.Abstractions.Responses;

/// <summary>
/// The common type of a parsed reply.
/// </summary>
public interface IResponse;
