/*
 * Static helpers that turn strings into lowercase MD5 or uppercase SHA-256 hex digests and apply a
 * repeating-key character XOR; both hashes encode their input as UTF-8 first.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class HashAndEncryption
{
	public static string MD5 (string _str)
	{
		UTF8Encoding _utf8Encoding = new UTF8Encoding ();
		byte[] _utf8Bytes = _utf8Encoding.GetBytes (_str);

		MD5CryptoServiceProvider _md5Encoding = new MD5CryptoServiceProvider ();
		byte[] _mD5Hash = _md5Encoding.ComputeHash (_utf8Bytes);

		string _s = string.Empty;
		for (int _i = 0; _i < _mD5Hash.Length; _i++) {
			// Each byte becomes two lowercase hex digits, so 0x0A gives "0a".
			_s += System.Convert.ToString (_mD5Hash [_i], 16).PadLeft (2, '0');
		}

		return _s.PadLeft (32, '0');
	}

	/// <summary>
	/// All arguments are joined with no separator, so ("ab","c") and ("a","bc") hash the same.
	/// </summary>
	public static string SHA256 (params string[] _str)
	{
		StringBuilder sb = new StringBuilder();
		foreach (var _s in _str) 
		{
			sb.Append (_s);
		}

		SHA256Managed _crypt 	= new SHA256Managed();

		byte[] _crypto 			= _crypt.ComputeHash (Encoding.UTF8.GetBytes (sb.ToString()));

		sb.Length = 0;
		for (int _i = 0; _i < _crypto.Length; _i++) 
		{
			sb.Append (System.Convert.ToString (_crypto [_i], 16).PadLeft (2, '0'));
		}
		return sb.ToString().PadLeft (21, '0').ToUpper();
	}

	public static string XOR(string _str, string _key)
	{
		StringBuilder _encryptedString = new StringBuilder(_str);
		StringBuilder _decryptedString = new StringBuilder(_str.Length);

		for (int _i = 0; _i < _str.Length; ++_i)
		{
			char _unicode = _encryptedString[_i];

			// Cycling the key by index modulo its length repeats it over the text; XOR-ing the
			// result again with the same key restores the original, and an empty key throws on the
			// modulo.
			_unicode ^= _key[(_i % _key.Length)];

			_decryptedString.Append(_unicode);
		}

		return _decryptedString.ToString();
	}
}
