/*
 * Reports how far the upload of a named file has progressed.
 */
namespace ObnoZa.Lib.Core.Utils;

public class FileUploadProgress(string fileName, double progress)
{
    public string FileName => fileName;
    public double Progress => progress;
}
