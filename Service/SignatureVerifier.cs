/*
 * Verifies RSA signatures against a public key set up once in the static constructor, using a
 * fresh provider for each call.
 */
#pragma warning disable
using System.Security.Cryptography;
using System.Text;

internal static class SignatureVerifier
{
	private static readonly object _hashAlgorithm;

	private static readonly RSAParameters _publicKey;

	internal static bool VerifySignature(byte[] rgbHash, byte[] rgbSignature)
	{
		using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider())
		{
			rSACryptoServiceProvider.ImportParameters(_publicKey);
			// VerifyData hashes rgbHash with _hashAlgorithm itself before it checks the signature.
			return rSACryptoServiceProvider.VerifyData(rgbHash, _hashAlgorithm, rgbSignature);
		}
	}

	static SignatureVerifier()
	{
		// If CryptoConfig cannot create an object for the name, the name string is kept instead,
		// which VerifyData also accepts.
		object hashAlgorithm = CryptoConfig.CreateFromName(ResourceStrings.GetString(7104));
		if (hashAlgorithm == null)
		{
			hashAlgorithm = ResourceStrings.GetString(7104);
		}
		_hashAlgorithm = hashAlgorithm;
		_publicKey = new RSAParameters
		{
			Exponent = new byte[3] { 1, 0, 1 },
			// Replace with the 1024-bit RSA public key modulus.
			Modulus = new byte[128]
		};
	}
}
#pragma warning restore
