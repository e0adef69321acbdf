// Stand-in for the APNs sender library the notification part was built with (not served by any registry): it sends
// one push to Apple Push Notification service over HTTP/2 with a provider token (ES256 JWT signed with the .p8 key).
// The host comes from the setting APNCertificateHostname; an address with a scheme (http://127.0.0.1:.../apns) is used
// as it is, which is how the APNs stand-in of stubs/StandIns is reached.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace eInspectionPlus.Common
{
    public class ApnHttp2SenderByToken
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string _p8Key;
        private readonly string _keyId;
        private readonly string _teamId;
        private readonly string _bundleId;
        private readonly string _host;

        public ApnHttp2SenderByToken(string p8Key, string keyId, string teamId, string bundleId, string host)
        {
            _p8Key = p8Key;
            _keyId = keyId;
            _teamId = teamId;
            _bundleId = bundleId;
            _host = host;
        }

        public Task<HttpResponseMessage> SendAsync(string deviceToken, JObject payload, string apnsId, string apnsExpiration, string apnsPriority)
        {
            string baseUrl = _host.Contains("://") ? _host.TrimEnd('/') : "https://" + _host;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, baseUrl + "/3/device/" + deviceToken)
            {
                Version = HttpVersion.Version20,
                VersionPolicy = HttpVersionPolicy.RequestVersionOrLower,
                Content = new StringContent(payload.ToString(), Encoding.UTF8, "application/json")
            };
            request.Headers.TryAddWithoutValidation("authorization", "bearer " + CreateToken());
            request.Headers.TryAddWithoutValidation("apns-topic", _bundleId);
            request.Headers.TryAddWithoutValidation("apns-expiration", apnsExpiration);
            request.Headers.TryAddWithoutValidation("apns-priority", apnsPriority);
            if (!string.IsNullOrEmpty(apnsId))
            {
                request.Headers.TryAddWithoutValidation("apns-id", apnsId);
            }
            return Client.SendAsync(request);
        }

        private string CreateToken()
        {
            ECDsa key = ECDsa.Create();
            string pem = _p8Key.Replace("-----BEGIN PRIVATE KEY-----", "").Replace("-----END PRIVATE KEY-----", "").Replace("\n", "").Replace("\r", "").Trim();
            key.ImportPkcs8PrivateKey(Convert.FromBase64String(pem), out _);
            JwtSecurityToken token = new JwtSecurityToken(_teamId, null, new[] { new Claim("iat", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64) },
                null, null, new SigningCredentials(new ECDsaSecurityKey(key) { KeyId = _keyId }, SecurityAlgorithms.EcdsaSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
