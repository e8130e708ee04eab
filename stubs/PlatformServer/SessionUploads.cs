// Stand-in for the video platform's REST session uploads. Each upload has a folder in the storage
// folder, which holds the files sent to its upload target.
using System.Text;
using System.Text.Json;

namespace PlatformServer;

/// <summary>
/// The wire format, as the plug-in's JavaScriptSerializer writes and reads it.
/// </summary>
public class SessionUpload
{
    public Guid ID { get; set; }
    public Guid FolderId { get; set; }
    public Guid? SessionId { get; set; }
    public string? UploadTarget { get; set; }
    public int State { get; set; }
}

public class SessionUploads
{
    private const int UploadComplete = 1;

    private readonly string _storage;
    private readonly Dictionary<Guid, SessionUpload> _uploads = new();

    public SessionUploads(string storage)
    {
        _storage = Path.GetFullPath(storage);
        Directory.CreateDirectory(_storage);
    }

    public string FolderOf(Guid id) => Path.Combine(_storage, id.ToString());

    public SessionUpload Create(SessionUpload sent, string origin)
    {
        var upload = new SessionUpload { ID = Guid.NewGuid(), FolderId = sent.FolderId, State = sent.State };
        upload.UploadTarget = $"{origin}/Talmevel/Upload/{upload.ID}";
        Directory.CreateDirectory(FolderOf(upload.ID));
        lock (_uploads)
        {
            _uploads[upload.ID] = upload;
        }

        return upload;
    }

    public SessionUpload? Find(Guid id)
    {
        lock (_uploads)
        {
            return _uploads.GetValueOrDefault(id);
        }
    }

    /// <summary>
    /// Marking the upload complete makes its session.
    /// </summary>
    public SessionUpload? Update(Guid id, SessionUpload sent)
    {
        lock (_uploads)
        {
            var upload = _uploads.GetValueOrDefault(id);
            if (upload != null)
            {
                upload.State = sent.State;
                if (upload.State == UploadComplete && upload.SessionId == null)
                {
                    upload.SessionId = Guid.NewGuid();
                }
            }

            return upload;
        }
    }

    public SessionUpload? Delete(Guid id)
    {
        lock (_uploads)
        {
            if (!_uploads.Remove(id, out var upload))
            {
                return null;
            }

            Directory.Delete(FolderOf(id), true);
            return upload;
        }
    }

    public static async Task<SessionUpload> ReadAsync(HttpRequest request) =>
        await JsonSerializer.DeserializeAsync<SessionUpload>(request.Body) ?? new SessionUpload();

    public static IResult Reply(SessionUpload? upload, int statusCode = StatusCodes.Status200OK) =>
        upload == null ? Results.NotFound() : Results.Text(JsonSerializer.Serialize(upload), "application/json", Encoding.UTF8, statusCode);
}
