/*
 * Stores raw bytes as files in the app's persistent data folder, naming each one by a caller-given
 * name plus the CacheType name as its extension. A separate pair of helpers encrypts and decrypts
 * byte arrays with AES, deriving the key and IV from a built-in passphrase and salt on every call.
 * To save encrypted data, a caller passes EncryptBytes output to CacheSave; to read it back, it
 * runs CacheLoad and then DecryptBytes.
 */
using UnityEngine;
using System.IO;

using System.Security.Cryptography;
using System.Text;


/// <summary>
/// キャッシュタイプ
/// </summary>
public enum CacheType
{
	/// <summary>
	/// The enum member name becomes the file extension, so CACHE and SAVE data with the same name
	/// live in separate files.
	/// </summary>
	CACHE,
  	SAVE, dat
}

/// <summary>
/// 外部キャッシュ処理
/// </summary>
public static class ExternalCacheSystem
{
	static string password = "CACHE_PASSWORD_PLACEHOLDER";

	/// <summary>
	/// キャッシュパスからバイナリデータの取得
	/// </summary>
	public static byte[] CacheLoad (string name,CacheType type)
	{
		// For example, name "user" with SAVE gives persistentDataPath/user.SAVE.
		string path = Application.persistentDataPath + "/" + name + "." + System.Enum.GetName (typeof(CacheType), type);
    Log.d(path);
		// データがあるか確認
		if (File.Exists (path)) {
			// ファイルからバイナリデータを読み込み
			return File.ReadAllBytes (path);
		}
		// Null means the file is absent, so callers must test for it before decrypting.
		return null;
	}

	/// <summary>
	/// キャッシュパスにバイナリデータの保存
	/// </summary>
	public static void CacheSave (string name, byte[] data, CacheType type)
	{
		string path = Application.persistentDataPath + "/" + name + "." + System.Enum.GetName (typeof(CacheType), type);
		// Creates the file or replaces it entirely; no backup is kept.
		File.WriteAllBytes (path, data);
	}

	/// <summary>
	/// Cachesの中にファイルがあるかチェック
	/// </summary>
	public static bool CacheDataCheck (string name,CacheType type)
	{
		string path = Application.persistentDataPath + "/" + name + "." + System.Enum.GetName (typeof(CacheType), type);
    Log.d(path);
		// データがあるか確認
		return (File.Exists (path));
	}

	public static void CacheDelete (string name,CacheType type)
	{
		string path = Application.persistentDataPath + "/" + name + "." + System.Enum.GetName (typeof(CacheType), type);
		// File.Delete does not throw when the file is already absent.
		File.Delete (path);
	}

	/// <summary>
	/// bytes to AES encrypt.
	/// </summary>
	/// <param name="strBytes">String bytes.</param>
	public static byte[] EncryptBytes (byte[] strBytes)
	{
		RijndaelManaged encryptor = new RijndaelManaged ();
		
		byte[] key, iv;
		// Both directions derive the same key and IV, which is the only reason encrypted bytes can
		// be read back. RijndaelManaged defaults to a 256-bit key and 128-bit block, giving 32 key
		// bytes and 16 IV bytes.
		GenerateKeyFromPassword (password, encryptor.KeySize, out key, encryptor.BlockSize, out iv);
		encryptor.Key = key;
		encryptor.IV = iv;

		ICryptoTransform encTransform = encryptor.CreateEncryptor ();
		byte[] resultBytes = encTransform.TransformFinalBlock (strBytes, 0, strBytes.Length);
		encTransform.Dispose ();

		return resultBytes;
	}

	/// <summary>
	/// AES decrypt bytes.
	/// </summary>
	/// <param name="strBytes">bytes.</param>
	public static byte[] DecryptBytes (byte[] strBytes)
	{
		RijndaelManaged decryptor = new RijndaelManaged ();
		
		byte[] key, iv;
		GenerateKeyFromPassword (password, decryptor.KeySize, out key, decryptor.BlockSize, out iv);
		decryptor.Key = key;
		decryptor.IV = iv;

		ICryptoTransform decTransform = decryptor.CreateDecryptor ();
		// Bytes that were not produced by EncryptBytes, or that were altered, usually fail the
		// padding check and throw CryptographicException.
		byte[] resultBytes = decTransform.TransformFinalBlock (strBytes, 0, strBytes.Length);
		decTransform.Dispose ();

		return resultBytes;
	}

	/// <summary>
	/// パスワードベースで鍵のサイズに合った値を生成.
	/// </summary>
	/// <param name="password">パスフレーズ.</param>
	/// <param name="keySize">使いたい鍵の長さ.</param>
	/// <param name="key">取得した鍵.</param>
	/// <param name="blockSize">使いたい初期化ベクタの長さ.</param>
	/// <param name="iv">取得した初期化ベクタ.</param>
	private static void GenerateKeyFromPassword (string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
	{
		byte[] salt = Encoding.UTF8.GetBytes ("SALT_PLACEHOLDER");
		
		Rfc2898DeriveBytes algo = new Rfc2898DeriveBytes (password, salt);
		algo.IterationCount = 1000;
		// The key and IV come from one derived stream, key first; changing this order, the salt or
		// the iteration count makes files saved earlier undecryptable.
		key = algo.GetBytes (keySize / 8);
		iv = algo.GetBytes (blockSize / 8);
	}

	/// <summary>
	/// iPhone キャッシュパス取得
	/// </summary>
	public static string GetiPhoneCachePath ()
	{
		return Application.temporaryCachePath;
	}

}
