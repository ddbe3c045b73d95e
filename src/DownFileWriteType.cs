/// <summary>
/// How HttpDownloadFile writes what it downloaded.
/// </summary>
public enum DownFileWriteType
{
    NoChange,   // the raw bytes
    Decrypt,    // AES-decrypted
    XOREncrypt, // AES-decrypted, then XOR-protected
}
