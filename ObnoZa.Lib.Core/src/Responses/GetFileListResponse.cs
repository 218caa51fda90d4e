/*
 * Holds a file listing: Files maps each name to a long value and Directories lists directory
 * names. Both collections are kept as the caller passed them.
 */
using System.Collections.Generic;
using ObnoZa.Lib.Core.Abstractions.Responses;

namespace ObnoZa.Lib.Core.Responses
{
    public class GetFileListResponse : IResponse
    {
        public GetFileListResponse(Dictionary<string, long> files, IEnumerable<string> directories)
        {
            Files = files;
            Directories = directories;
        }

        public Dictionary<string, long> Files { get; }
        public IEnumerable<string> Directories { get; }
    }
}
