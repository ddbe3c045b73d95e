/// <summary>
/// App-wide constants.
/// </summary>
public static class GlobalConstant
{
    /// <summary>
    /// Key of the bundles' AES transport encryption (16 bytes, AES-128) and of the XOR cache protection.
    /// </summary>
    public const string AESKey = "b7Q2xN9pL4mW8zR1";
}
