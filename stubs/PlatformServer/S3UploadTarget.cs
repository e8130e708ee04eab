// Stand-in for the S3 multipart upload target of the video platform's session uploads. A key is
// "<session upload id>/<file name>"; completed files go to that session upload's folder.
using System.Security.Cryptography;
using System.Xml.Linq;

namespace PlatformServer;

public class S3UploadTarget
{
    private static readonly XNamespace S3 = "http://s3.amazonaws.com/doc/2006-03-01/";

    private readonly SessionUploads _uploads;
    private readonly Dictionary<string, (string FilePath, Dictionary<int, byte[]> Parts)> _multipartUploads = new();

    public S3UploadTarget(SessionUploads uploads)
    {
        _uploads = uploads;
    }

    public async Task HandleAsync(HttpContext context, string key)
    {
        var request = context.Request;
        var response = context.Response;
        var slash = key.IndexOf('/');
        var fileName = slash < 0 ? string.Empty : key[(slash + 1)..];
        if (fileName.Length == 0 || Path.GetFileName(fileName) != fileName || !Guid.TryParse(key[..slash], out var id) || _uploads.Find(id) == null)
        {
            response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }

        var uploadId = request.Query["uploadId"].ToString();
        (string FilePath, Dictionary<int, byte[]> Parts) upload;
        lock (_multipartUploads)
        {
            _multipartUploads.TryGetValue(uploadId, out upload);
        }

        if (HttpMethods.IsPost(request.Method) && request.Query.ContainsKey("uploads"))
        {
            uploadId = Guid.NewGuid().ToString("N");
            lock (_multipartUploads)
            {
                _multipartUploads[uploadId] = (Path.Combine(_uploads.FolderOf(id), fileName), new Dictionary<int, byte[]>());
            }

            await WriteXmlAsync(response, new XElement(S3 + "InitiateMultipartUploadResult",
                new XElement(S3 + "Bucket", "Upload"), new XElement(S3 + "Key", key), new XElement(S3 + "UploadId", uploadId)));
        }
        else if (upload.Parts != null && HttpMethods.IsPut(request.Method) && int.TryParse(request.Query["partNumber"], out var partNumber))
        {
            using var part = new MemoryStream();
            await request.Body.CopyToAsync(part);
            lock (_multipartUploads)
            {
                upload.Parts[partNumber] = part.ToArray();
            }

            response.Headers.ETag = ETag(part.ToArray());
        }
        else if (upload.Parts != null && HttpMethods.IsPost(request.Method))
        {
            await CompleteAsync(context, key, uploadId, upload.FilePath, upload.Parts);
        }
        else
        {
            response.StatusCode = StatusCodes.Status400BadRequest;
        }
    }

    /// <summary>
    /// Joins the listed parts, in ascending part order and with the ETags that their uploads answered, into the file.
    /// </summary>
    private async Task CompleteAsync(HttpContext context, string key, string uploadId, string filePath, Dictionary<int, byte[]> parts)
    {
        var complete = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
        var listed = complete.Root!.Elements().Where(e => e.Name.LocalName == "Part")
            .Select(p => (Number: int.Parse(Child(p, "PartNumber")), ETag: Child(p, "ETag"))).ToList();
        byte[][] contents;
        lock (_multipartUploads)
        {
            if (listed.Where((p, i) => !parts.TryGetValue(p.Number, out var bytes) || ETag(bytes) != p.ETag || (i > 0 && listed[i - 1].Number >= p.Number)).Any())
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            contents = listed.Select(p => parts[p.Number]).ToArray();
            _multipartUploads.Remove(uploadId);
        }

        await File.WriteAllBytesAsync(filePath, contents.SelectMany(c => c).ToArray());
        var etag = $"\"{Convert.ToHexStringLower(MD5.HashData(contents.SelectMany(MD5.HashData).ToArray()))}-{contents.Length}\"";
        await WriteXmlAsync(context.Response, new XElement(S3 + "CompleteMultipartUploadResult",
            new XElement(S3 + "Location", $"https://{context.Request.Host}/Talmevel/Upload/{key}"),
            new XElement(S3 + "Bucket", "Upload"), new XElement(S3 + "Key", key), new XElement(S3 + "ETag", etag)));
    }

    private static string Child(XElement element, string localName) =>
        element.Elements().FirstOrDefault(e => e.Name.LocalName == localName)?.Value ?? string.Empty;

    private static string ETag(byte[] bytes) => $"\"{Convert.ToHexStringLower(MD5.HashData(bytes))}\"";

    private static async Task WriteXmlAsync(HttpResponse response, XElement element)
    {
        response.ContentType = "application/xml";
        await response.WriteAsync(new XDocument(new XDeclaration("1.0", "UTF-8", null), element).ToString());
    }
}
