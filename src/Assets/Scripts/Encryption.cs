/*
 * Encrypts and decrypts strings, byte arrays and files with Rijndael. The 32-byte key and 16-byte
 * IV come from a password run through Rfc2898DeriveBytes with the fixed class salt. The string
 * forms turn text into UTF-16 bytes, encrypt them, Base64 the result and put Header in front;
 * decryption checks for that prefix, strips it and reverses each step. The file and bundle forms
 * stream raw bytes through a CryptoStream and take ClientManager.main.localkey as the password, so
 * data encrypted here decrypts only with the same local key and salt. getProductName hashes
 * account fields, a source string and that key into a hex string.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class Encryption {
	/// <summary>
	/// Encrypt and Decrypt derive the same key and IV from a password only because they both use
	/// this one salt array, so changing it makes existing ciphertext unreadable.
	/// </summary>
	static byte[] salstz = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }; // SALT_PLACEHOLDER
	
	/// <summary>
	/// This prefix marks ciphertext: the string Encrypt methods refuse text that already starts
	/// with it, and the string Decrypt methods reject text that lacks it.
	/// </summary>
	static string Header = "@Enc@";//this string will attache to begin of encrypted string
	
	
	#region byteFunctions
	
	/// <summary>
	/// Writes the plaintext through an encrypting CryptoStream into memory. FlushFinalBlock adds
	/// the padded last block, so with the default 16-byte block and PKCS7 padding 20 input bytes
	/// give 32 output bytes, and 16 bytes also give 32.
	/// </summary>
	public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
	{
		MemoryStream ms = new MemoryStream();
		Rijndael alg = Rijndael.Create();
		alg.Key = Key;
		alg.IV = IV;
		
		CryptoStream cs=null;
		try {
			cs= new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
		cs.Write(clearData, 0, clearData.Length);}catch(Exception w){Debug.Log(w);}
		finally{cs.FlushFinalBlock();cs.Close();}
		
		// MemoryStream.ToArray still returns the bytes after closing the CryptoStream has closed
		// ms.
		byte[] encryptedData = ms.ToArray();
		
		return encryptedData;
	}
	
	/// <summary>
	/// Reports failure as a returned message string instead of throwing, so callers must compare
	/// the result with those messages. Example: "ab" gives 4 UTF-16 bytes, 16 cipher bytes, 24
	/// Base64 characters and 29 characters once Header is added.
	/// </summary>
	public static string Encrypt(string clearText, string Password) {
		if (!clearText.StartsWith (Header)) {
						try {
								byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes (clearText);
								// The two GetBytes calls read one derived byte stream in turn, so
								// the key must be taken before the IV here and in every Decrypt
								// caller.
								Rfc2898DeriveBytes derbits = new Rfc2898DeriveBytes (Password, salstz);
								byte[] clearTextBytes = Encrypt (clearBytes, derbits.GetBytes (32), derbits.GetBytes (16));
				
								return Header + Convert.ToBase64String (clearTextBytes);
						} catch (Exception w) {
								Debug.LogWarning (w);
								return "Error! on encode";
						}
		} else
			return "Error! AlreadyHave Header";
	}

	/// <summary>
	/// Runs the same pipeline as the string overload but signals failure with false and an empty
	/// res.
	/// </summary>
	public static bool Encrypt(string clearText, string Password,out string res) {
		if (!clearText.StartsWith (Header)) {
						try {
								byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes (clearText);
								Rfc2898DeriveBytes derbits = new Rfc2898DeriveBytes (Password, salstz);
								byte[] clearTextBytes = Encrypt (clearBytes, derbits.GetBytes (32), derbits.GetBytes (16));
				
								res = Header + Convert.ToBase64String (clearTextBytes);
								return true;
						} catch (Exception w) {
								Debug.LogWarning (w);
								res = string.Empty;
								return false;
						}
		} else {
						res = string.Empty;
						return false;
			}
	}
	
	/// <summary>
	/// Reads the source as UTF-8 text and writes the encrypted string to des. If encryption fails,
	/// the error message string is written to the file instead.
	/// </summary>
	public static void EncryptFile(string scr, string des){
		
		string clearTextFile = "";
		using(StreamReader fs = new StreamReader(scr, Encoding.UTF8))
		{
			clearTextFile = fs.ReadToEnd();
			
		}
		string encodedFile = Encryption.Encrypt(clearTextFile,ClientManager.main.localkey);
		using(StreamWriter fso = new StreamWriter(des, false, Encoding.UTF8))
		{
			fso.Write(encodedFile);
			fso.Close();
		}
	}
	/// <summary>
	/// Streams the source in 4 MiB chunks (4194304 = 4 × 1024 × 1024). The last read returns 0, and
	/// writing zero bytes to the stream has no effect.
	/// </summary>
	public static void EncryptBundle(string scr, string des){
		
		FileStream fss =new FileStream(scr, FileMode.Open,FileAccess.ReadWrite);
		FileStream fso = new FileStream(des, FileMode.Create,FileAccess.Write);
		Rfc2898DeriveBytes derbits =  new Rfc2898DeriveBytes(ClientManager.main.localkey, salstz);
		Rijndael alg = Rijndael.Create();
		alg.Key = derbits.GetBytes(32);//bytekey
		alg.IV = derbits.GetBytes(16);//byteiv
		
		var encStream =new CryptoStream(fso, alg.CreateEncryptor(), CryptoStreamMode.Write);
		int bufferLen= 4194304;
		byte[] buffer = new byte[bufferLen];
		int bytesRead;
		do
		{
			bytesRead = fss.Read(buffer, 0, bufferLen);
			encStream.Write(buffer, 0, bytesRead);
		}
		while(bytesRead!=0);
		
		fss.Close();
		// Closing the CryptoStream writes the final padded block and also closes fso.
		encStream.Close();
	}
	/// <summary>
	/// Encrypts the file in place: the whole file is read into memory first, because
	/// FileMode.Create truncates scr before anything could be read from it.
	/// </summary>
	public static void EncryptBundle(string scr)
	{
		MemoryStream fss = new MemoryStream(File.ReadAllBytes(scr));
		
		FileStream fso = new FileStream(scr, FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
		
		Rfc2898DeriveBytes derbits =  new Rfc2898DeriveBytes(ClientManager.main.localkey, salstz);
		
		Rijndael alg = Rijndael.Create();
		alg.Key = derbits.GetBytes(32);//bytekey
		alg.IV = derbits.GetBytes(16);//byteiv
		
		
		var encStream =new CryptoStream(fso, alg.CreateEncryptor(), CryptoStreamMode.Write);
		int bufferLen= 4194304;
		byte[] buffer = new byte[bufferLen];
		int bytesRead;
		do
		{
			bytesRead = fss.Read(buffer, 0, bufferLen);
			encStream.Write(buffer, 0, bytesRead);
		}
		while(bytesRead!=0);
		
		encStream.Close();
	}

	#endregion
	//////////////////////////////////////////////////////
	public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
	{
		// Mirrors the byte Encrypt: FlushFinalBlock checks and removes the padding. An exception
		// it throws, for example from a wrong key, is not caught here and reaches the caller.
		MemoryStream ms = new MemoryStream();
		Rijndael alg = Rijndael.Create();
		
		alg.Key = Key;
		alg.IV = IV;
		
		CryptoStream cs=null;
		try {
		cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
		cs.Write(cipherData, 0, cipherData.Length); } catch(Exception w){Debug.LogWarning(w);} finally{ cs.FlushFinalBlock();cs.Close();}
		
		byte[] decryptedData = ms.ToArray();
	
		return decryptedData;
	}
	
	/// <summary>
	/// Strips Header, decodes the Base64, derives the key and IV, decrypts and reads the bytes as
	/// UTF-16. It returns "MisMathHeader" or "Error! on decode" as text on failure.
	/// </summary>
	public static string Decrypt(string cipherText, string Password) {
		if (cipherText.StartsWith (Header)) {
						try {
								cipherText = cipherText.Remove (0, Header.Length);
								byte[] cipherBytes = Convert.FromBase64String (cipherText);
								Rfc2898DeriveBytes derbits = new Rfc2898DeriveBytes (Password, salstz);
								byte[] clearData = Decrypt (cipherBytes, derbits.GetBytes (32), derbits.GetBytes (16));
				
								return System.Text.Encoding.Unicode.GetString (clearData);
						} catch (Exception w) {
								Debug.LogWarning (w);
								return "Error! on decode";
						}
				} else {
						Debug.LogWarning ("MisMathHeader");
						return ("MisMathHeader");
					}
					
	}
	/// <summary>
	/// Decrypts raw bytes with an explicit password and returns null on any failure.
	/// </summary>
	public static byte[] DecryptBundle(byte[] cipherData, string Password)
	{
		try {

						Rfc2898DeriveBytes derbits = new Rfc2898DeriveBytes (Password, salstz);
						byte[] clearData = Decrypt (cipherData, derbits.GetBytes (32), derbits.GetBytes (16));
						return clearData;
				} catch (Exception w) {
						Debug.LogWarning (w);
						return null;
				}
		

	}
	
	/// <summary>
	/// Decrypts a file into memory in 8 KiB chunks and returns the plaintext bytes. encStream must
	/// be closed before ToArray so the final block reaches fso.
	/// </summary>
	public static byte[] DecryptBundle(string scr)
	{
		FileStream fss =new FileStream(scr, FileMode.Open,FileAccess.Read);
		MemoryStream fso = new MemoryStream();
		Rfc2898DeriveBytes derbits =  new Rfc2898DeriveBytes(ClientManager.main.localkey, salstz);
		Rijndael alg = Rijndael.Create();
		alg.Key = derbits.GetBytes(32);//bytekey
		alg.IV = derbits.GetBytes(16);//byteiv
		
		var encStream =new CryptoStream(fso, alg.CreateDecryptor(), CryptoStreamMode.Write);
		
		
		int bufferLen=  8192;
		byte[] buffer = new byte[bufferLen];
		int bytesRead;
		do
		{
			bytesRead = fss.Read(buffer, 0, bufferLen);
			encStream.Write(buffer, 0, bytesRead);
		}
		while(bytesRead!=0);
		
		encStream.Close();
		fss.Close();
		return fso.ToArray();
	}
	
	/// <summary>
	/// Counterpart of the two-path EncryptBundle: it streams the decrypted bytes into des, and
	/// closing encStream flushes the final block and closes fso.
	/// </summary>
	public static void DecryptBundle(string scr, string des)
	{
		FileStream fss =new FileStream(scr, FileMode.Open,FileAccess.Read);
		FileStream fso = new FileStream(des, FileMode.Create,FileAccess.Write);
		Rfc2898DeriveBytes derbits =  new Rfc2898DeriveBytes(ClientManager.main.localkey, salstz);
		Rijndael alg = Rijndael.Create();
		alg.Key = derbits.GetBytes(32);//bytekey
		alg.IV = derbits.GetBytes(16);//byteiv
		
		var encStream =new CryptoStream(fso, alg.CreateDecryptor(), CryptoStreamMode.Write);
		int bufferLen= 4194304;
		byte[] buffer = new byte[bufferLen];
		int bytesRead;
		do
		{
			bytesRead = fss.Read(buffer, 0, bufferLen);
			encStream.Write(buffer, 0, bytesRead);
		}
		while(bytesRead!=0);

		encStream.Close();
		fss.Close();
	}
	
	/// <summary>
	/// Bool form of the string Decrypt: false with an empty res on a missing header or on any
	/// exception.
	/// </summary>
	public static bool Decrypt(string cipherText, string Password,out string res) {
		if (cipherText.StartsWith (Header)) {
						try {
								cipherText = cipherText.Remove (0, Header.Length);
								byte[] cipherBytes = Convert.FromBase64String (cipherText);
								Rfc2898DeriveBytes derbits = new Rfc2898DeriveBytes (Password, salstz);
								byte[] clearData = Decrypt (cipherBytes, derbits.GetBytes (32), derbits.GetBytes (16));
				
								res = System.Text.Encoding.Unicode.GetString (clearData);
				return true;
						} catch (Exception w) {
								Debug.LogWarning (w);
								res = string.Empty;
								return false;
						}
				} else {
						res = string.Empty;
						return false;
					}
	}
	
	/// <summary>
	/// Counterpart of EncryptFile: reads the file as UTF-8 and decrypts it with the local key. It
	/// can return the Decrypt error strings.
	/// </summary>
	public static string DecryptFile2String(string path)
	{
		string clearText = "";
		using(StreamReader fs = new StreamReader(path, Encoding.UTF8))
		{
			clearText = fs.ReadToEnd();
			
		}
		
		string decodedText = Encryption.Decrypt(clearText, ClientManager.main.localkey);
		return decodedText;
	}

	/// <summary>
	/// MD5 over the ASCII bytes of NickName + src + uniqueID + local key; ASCII encoding turns
	/// non-ASCII characters into '?'. The 16-byte hash becomes 32 lowercase hex characters.
	/// </summary>
	public static string getProductName(string src)
	{
		System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		md5.ComputeHash ( System.Text.ASCIIEncoding.ASCII.GetBytes  (DataManager.dataAccount.NickName+src+DataManager.dataAccount.uniqueID+ClientManager.main.localkey));
		byte[] hash = md5.Hash;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// "x2" gives two lowercase hex digits per byte, for example 0x0A becomes "0a".
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
