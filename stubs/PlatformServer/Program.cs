// Stand-in for the video platform's servers, so that the plug-in's own code runs against this
// machine: the sign-in page, the OAuth token endpoint, the legacy login, the SOAP folder service,
// the REST session uploads and the S3 multipart upload target, all on https://localhost:443.
// Start: dotnet run --project stubs/PlatformServer -- --CertFile <pem> --KeyFile <pem> --Storage <folder>
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.WebUtilities;
using PlatformServer;

var builder = WebApplication.CreateBuilder(args);
var certificate = X509Certificate2.CreateFromPemFile(builder.Configuration["CertFile"]!, builder.Configuration["KeyFile"]);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ListenLocalhost(443, listen => listen.UseHttps(certificate)));
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var platform = new Platform(builder.Configuration["UserName"] ?? "Test User");
var uploads = new SessionUploads(builder.Configuration["Storage"]!);
var s3 = new S3UploadTarget(uploads);

// The S3 client sends "<upload target up to /Talmevel/>/Upload/<key>", so the path holds "//".
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? string.Empty;
    var target = path.StartsWith("/Talmevel/", StringComparison.Ordinal) ? path["/Talmevel/".Length..].TrimStart('/') : string.Empty;
    if (target.StartsWith("Upload/", StringComparison.Ordinal))
    {
        await s3.HandleAsync(context, target["Upload/".Length..]);
        return;
    }

    await next();
});

// Sign-in page: the user is taken as signed in and sent back to the app with a code.
app.MapGet("/", (HttpRequest request) =>
{
    var redirectParams = QueryHelpers.ParseQuery(request.Query["redirectParams"].ToString());
    var redirectUri = redirectParams.GetValueOrDefault("redirect_uri").ToString();
    var challenge = redirectParams.GetValueOrDefault("code_challenge").ToString();
    if (redirectUri.Length == 0 || challenge.Length == 0 || redirectParams.GetValueOrDefault("code_challenge_method") != "S256")
    {
        return Results.BadRequest();
    }

    var issuer = "https://" + request.Host;
    var code = platform.IssueCode(redirectUri, challenge, issuer);
    return Results.Redirect($"{redirectUri}#code={code}&access_token={platform.IssueAccessToken(issuer)}");
});

app.MapPost("/Talmevel/oauth2/connect/token", async (HttpRequest request) =>
{
    if (!request.Headers.Authorization.ToString().StartsWith("Basic ", StringComparison.Ordinal))
    {
        return Results.Unauthorized();
    }

    var form = await request.ReadFormAsync();
    var json = form["grant_type"].ToString() switch
    {
        "authorization_code" => platform.RedeemCode(form["code"].ToString(), form["redirect_uri"].ToString(), form["code_verifier"].ToString()),
        "refresh_token" => platform.RedeemRefreshToken(form["refresh_token"].ToString()),
        _ => null,
    };
    // Sent chunked, with no Content-Length, as token endpoints may answer.
    return json == null ? Results.BadRequest() : Results.Stream(body => body.WriteAsync(Encoding.UTF8.GetBytes(json)).AsTask(), "application/json");
});

app.MapGet("/Talmevel/api/v1/auth/legacyLogin", (HttpContext context) =>
{
    if (!platform.IsSignedIn(context.Request))
    {
        return Results.Unauthorized();
    }

    context.Response.Headers.SetCookie = $".ASPXAUTH={platform.IssueCookie(context.Request)}; path=/; secure; HttpOnly";
    return Results.Ok();
});

app.MapPost("/Talmevel/PublicAPI/4.6/SessionManagement.svc", async (HttpRequest request) =>
{
    var user = platform.UserOfCookie(request.Cookies[".ASPXAUTH"]);
    if (user == null)
    {
        return Results.Unauthorized();
    }

    XNamespace tempuri = "http://tempuri.org/";
    var envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
    if (envelope.Descendants(tempuri + "userId").FirstOrDefault()?.Value != user.Id.ToString())
    {
        return Results.Forbid();
    }

    return Results.Text(
        "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
        "<GetPersonalFolderForUserResponse xmlns=\"http://tempuri.org/\"><GetPersonalFolderForUserResult " +
        "xmlns:a=\"http://schemas.datacontract.org/2004/07/Talmevel.Server.Services.PublicAPI.V46.Soap\">" +
        $"<a:Id>{user.PersonalFolderId}</a:Id></GetPersonalFolderForUserResult></GetPersonalFolderForUserResponse></s:Body></s:Envelope>",
        "text/xml; charset=utf-8");
});

var sessionUploads = app.MapGroup("/Talmevel/PublicAPI/REST/sessionUpload").AddEndpointFilter(async (context, next) =>
    platform.IsSignedIn(context.HttpContext.Request) ? await next(context) : Results.Unauthorized());
sessionUploads.MapPost("", async (HttpRequest request) =>
{
    var sent = await SessionUploads.ReadAsync(request);
    if (sent.FolderId != platform.UserOfAccessToken(request)!.PersonalFolderId)
    {
        return Results.BadRequest();
    }

    return SessionUploads.Reply(uploads.Create(sent, "https://" + request.Host), StatusCodes.Status201Created);
});
sessionUploads.MapGet("/{id:guid}", (Guid id) => SessionUploads.Reply(uploads.Find(id)));
sessionUploads.MapPut("/{id:guid}", async (Guid id, HttpRequest request) => SessionUploads.Reply(uploads.Update(id, await SessionUploads.ReadAsync(request))));
sessionUploads.MapDelete("/{id:guid}", (Guid id) => SessionUploads.Reply(uploads.Delete(id)));

app.Run();
