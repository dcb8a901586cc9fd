using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace TellaRa.Services.WebUtils;

/// <summary>
/// Pins the public keys the app's hosts may present. The keys are a setting (the environment
/// variable TELLARA_CERTIFICATE_PINS: base64 SHA-256 hashes of the certificates' public keys,
/// comma separated); without it only the system's own certificate check applies.
/// </summary>
public static class CertificatePinningUtils
{
    public const string PinsSettingName = "TELLARA_CERTIFICATE_PINS";

    private static HashSet<string> _pinnedPublicKeys = new HashSet<string>();

    /// <summary>
    /// Reads the pinned keys once at start-up, before the first request goes out.
    /// </summary>
    public static void Init()
    {
        var setting = Environment.GetEnvironmentVariable(PinsSettingName) ?? string.Empty;
        _pinnedPublicKeys = setting
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToHashSet();
    }

    /// <summary>
    /// A server passes when the system accepts its certificate and, with keys pinned, one key of
    /// its chain is pinned.
    /// </summary>
    public static bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
    {
        if (errors != SslPolicyErrors.None)
            return false;

        if (_pinnedPublicKeys.Count == 0)
            return true;

        var chainCertificates = chain?.ChainElements.Select(element => element.Certificate) ?? new[] { certificate };
        return chainCertificates.Any(chainCertificate => _pinnedPublicKeys.Contains(PublicKeyHash(chainCertificate)));
    }

    private static string PublicKeyHash(X509Certificate2 certificate)
    {
        return Convert.ToBase64String(SHA256.HashData(certificate.PublicKey.ExportSubjectPublicKeyInfo()));
    }
}
