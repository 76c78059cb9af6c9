/// <summary>
/// The container for the public key.
/// </summary>
public static class GooglePublicKeys
{
    /// <summary>
    /// Modulus.
    /// </summary>
    public static string ModulusBase64 = "YOUR_RSA_MODULUS_BASE64";

    /// <summary>
    /// Exponent.
    /// </summary>
    public static string ExponentBase64 = "AQAB";

    /// <summary>
    /// Public key.
    /// </summary>
    public static string PublicBase64 = "YOUR_PUBLIC_KEY_BASE64";
}
