// The keys of one run. The app encrypts an account's password (and hashes and encrypts some values)
// with keys a deployment gives it; they are no part of the code. The launcher makes fresh ones each
// run and gives them to the app through its settings (environment variables MainActivity reads:
// ELNOREX_RIJNDAEL_KEY and ELNOREX_RIJNDAEL_IV in Base64, ELNOREX_AES256_IV of 16 and
// ELNOREX_AES256_KEY of 32 characters, ELNOREX_MD5_SALT) and the password's key and IV to the
// trading server's stand-in, which decrypts the password with them.
using System;
using System.Security.Cryptography;

static class RunKeys
{
	public static void Give(ElnoRex.StandIns.TradingServerStandIn server)
	{
		string key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
		string iv = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
		Environment.SetEnvironmentVariable("ELNOREX_RIJNDAEL_KEY", key);
		Environment.SetEnvironmentVariable("ELNOREX_RIJNDAEL_IV", iv);
		Environment.SetEnvironmentVariable("ELNOREX_AES256_IV", Convert.ToHexString(RandomNumberGenerator.GetBytes(8)));
		Environment.SetEnvironmentVariable("ELNOREX_AES256_KEY", Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
		Environment.SetEnvironmentVariable("ELNOREX_MD5_SALT", Convert.ToHexString(RandomNumberGenerator.GetBytes(8)));
		server.UseKeys(key, iv);
	}
}
