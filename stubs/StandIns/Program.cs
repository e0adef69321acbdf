// Stand-in program for the outside services that eInspectionPlus calls over HTTP and SMTP. It listens on
// 127.0.0.1 only: HTTP on EIP_STUB_PORT (default 5100), one path prefix per service, and an SMTP sink on
// EIP_SMTP_PORT (default 2525). Each service is a file beside this one; they answer from what they are sent
// and from the ERP stand-in database (EIP_DB_PORT), never with canned answers.
using StandIns;

var builder = WebApplication.CreateBuilder(args);
string port = Environment.GetEnvironmentVariable("EIP_STUB_PORT") ?? "5100";
// https for the clients that refuse http (Azure.Identity): EIP_STUB_TLS_PORT, default the HTTP port + 1000.
int tlsPort = int.Parse(Environment.GetEnvironmentVariable("EIP_STUB_TLS_PORT") ?? (int.Parse(port) + 1000).ToString());
builder.WebHost.UseUrls("http://127.0.0.1:" + port, "https://127.0.0.1:" + tlsPort);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = Tls.Certificate(tlsPort)));
builder.Logging.ClearProviders();
var app = builder.Build();

SmtpSink.Start(app, int.Parse(Environment.GetEnvironmentVariable("EIP_SMTP_PORT") ?? "2525"));
AzureAd.Map(app);
Licence.Map(app);
Push.Map(app);
EForms.Map(app);
Bde.Map(app);
Idm.Map(app);
Graph.Map(app);
KeyVault.Map(app);

app.MapGet("/", () => "eInspectionPlus stand-ins");
app.Run();
