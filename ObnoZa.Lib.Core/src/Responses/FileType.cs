/*
 * Tells a file entry, value 0, from a directory entry, value 1.
 */
namespace ObnoZa.Lib.Core.Responses;

public enum FileType
{
    File = 0,
    Directory = 1
}
