// Stand-in for ES2Settings (Easy Save 2): keeps the encryption settings it is given; the stand-in's files are never encrypted.
public class ES2Settings
{
	public enum EncryptionType { AES128 }

	public bool encrypt;
	public EncryptionType encryptionType;
	public string encryptionPassword;
}
