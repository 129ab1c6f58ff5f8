/*
 * Builds a signed stream URL. GetUrl checks the key and URL, then signs the query string plus a
 * stream_id field with HMAC-SHA256 using the key. It appends hdnts carrying the query string and
 * the lowercase hex hmac. The stream_id is signed but not sent in the URL.
 */
using System.Security.Cryptography;
using System.Text;

namespace FenveDex.Core.Tokenization;

public class FastlyTokenGenerator
{
    private const string Delimiter = "~";
    private readonly FastlyTokenConfig config;

    public FastlyTokenGenerator(FastlyTokenConfig config)
    {
        this.config = config;
    }

    public string GetUrl()
    {
        if (string.IsNullOrEmpty(config.Key))
            throw new Exception("Secret key cannot be null for tokenization");

        if (string.IsNullOrEmpty(config.StreamUrl))
            throw new Exception("Stream Url cannot be null for tokenization");

        string hashSource = GetHashSource();
        string hmac = GetToken(hashSource, config.Key);

        string url = config.StreamUrl;
        if (url.Contains("?"))
            url += "&";
        else
            url += "?";

        // With StartTime 10 and EndTime 100 and no IP, the suffix is hdnts=st=10~exp=100~hmac=
        // followed by 64 hex digits.
        return url + $"hdnts={GetQueryString()}{Delimiter}hmac={hmac}";
    }

    private string GetToken(string message, string secret)
    {
        ASCIIEncoding encoding = new ASCIIEncoding();

        byte[] keyByte = encoding.GetBytes(secret);
        byte[] messageBytes = encoding.GetBytes(message);
        using (var hmacsha256 = new HMACSHA256(keyByte))
        {
            byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
            return ByteArrayToString(hashmessage).ToLower();
        }
    }

    private string ByteArrayToString(byte[] bytes)
    {
        // BitConverter gives uppercase byte pairs joined by dashes. Removing the dashes leaves 64
        // characters for the 32-byte hash, which the caller lowercases.
        return BitConverter.ToString(bytes).Replace("-", "");
    }

    private string GetQueryString()
    {
        // Order of the Args is important for the HMAC generation and Fastly Checks
        var args = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(config.IPField))
            args.Add("ip", config.IPField);
        if (config.StartTime != 0)
            args.Add("st", config.StartTime.ToString());
        // A zero EndTime throws here, so GetHashSource fails before any hash is computed.
        if (config.EndTime == 0)
            throw new Exception("End time cannot be null when creating tokenized stream");

        args.Add("exp", config.EndTime.ToString());

        return string.Join(Delimiter, args.Select(a => a.Key + "=" + a.Value));
    }

    private string GetHashSource()
    {
        if (string.IsNullOrEmpty(config.StreamId))
            throw new Exception("Fastly Stream Id cannot be empty when creating tokenized stream");

        return GetQueryString() + Delimiter + "stream_id=" + config.StreamId;
    }
}
