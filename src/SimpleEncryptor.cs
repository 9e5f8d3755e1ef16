/*
 * Applies a repeating four-byte XOR mask: byte i is combined with mask byte i mod 4. Because XOR
 * undoes itself, Decrypt uses the same mask and turns each resulting byte into one char.
 */
using System.Text;

public static class SimpleEncryptor
{
	const long KEY_ENCRYPT_DB = 0L;

	static byte[] _securityCode = null;
	/// <summary>
	/// Built lazily on first use and shared by all calls.
	/// </summary>
	static byte[] securityCode {
		get { 
			if (_securityCode == null) {
				_securityCode = new byte[4];
				_securityCode[0] = 0x11;
				_securityCode[1] = 0x22;
				_securityCode[2] = 0x33;
				_securityCode[3] = 0x44;
			}

			return _securityCode;
		}
	}

	public static byte[] Encrypt(string s) {
		return Encrypt(Encoding.UTF8.GetBytes(s));
	}

	public static byte[] Encrypt(byte[] bytes) {
		var security = securityCode;
		var encodedBytes = new byte[bytes.Length];

		// Bytes are handled in groups of four; the inner break stops at the end when the length is
		// not a multiple of 4.
		for(int i = 0; i < bytes.Length ; i+= 4) {
			for(int j = 0; j < 4; j++) {
				if(i+j >= bytes.Length) {
					break;
				}
				var temp = bytes[i+j];
				temp ^= security[j];
				encodedBytes[i+j] = temp;
			}
		}
		return encodedBytes;
	}

	public static string Decrypt(byte[] bytes) {
		var security = securityCode; 
		var encoder = new StringBuilder(bytes.Length);
		for(int i = 0; i < bytes.Length ; i+= 4) {
			for(int j = 0; j < 4; j++) {
				if(i+j >= bytes.Length) {
					break;
				}
				var encodedByte = bytes[i+j];
				var originalChar = (char)(encodedByte ^ security[j]);
				encoder.Append(originalChar);
			}
		}

		return encoder.ToString();
	}
}
