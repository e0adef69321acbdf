// The stand-ins' TLS certificate, for the clients that accept only https (Azure.Identity's token requests, and with it
// Microsoft Graph and Azure Key Vault): a self-signed certificate for 127.0.0.1, kept beside the program and trusted for
// this user's .NET programs (CurrentUser Root store) when the stand-ins start; an older one of the same port is removed.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace StandIns
{
    public static class Tls
    {
        public static X509Certificate2 Certificate(int port)
        {
            string subject = "CN=eInspectionPlus stand-ins " + port;
            string path = Path.Combine(AppContext.BaseDirectory, "standins-" + port + ".pfx");
            if (!File.Exists(path))
            {
                using RSA key = RSA.Create(2048);
                CertificateRequest request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddIpAddress(IPAddress.Loopback);
                names.AddDnsName("localhost");
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
                File.WriteAllBytes(path, made.Export(X509ContentType.Pfx));
            }
            X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12FromFile(path, null);

            using X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (X509Certificate2 old in store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false))
            {
                if (old.Thumbprint != certificate.Thumbprint) store.Remove(old);
            }
            store.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
            return certificate;
        }
    }
}
