/*
 * Computes an MD5 digest of a stream and keeps it beside a name, so a folder's files can be listed
 * and checked against md5sums.txt. Each constructor hashes once, reading the stream to its end and
 * then closing it.
 */
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;

namespace Tormera.Devices.DataCollection.ADR6000
{
	internal class FileSignature
	{
		private readonly MD5 hash = MD5.Create();
		private string signatureName;
		private string signatureHash;

		public FileSignature(string name, Stream stream)
		{
			GetSignature(name, stream);
		}

		public FileSignature(string filename)
		{
			var info = new FileInfo(filename);
			GetSignature(info.Name, info.OpenRead());
		}

		private void GetSignature(string name, Stream stream)
		{
			signatureName = name;
			var signature = hash.ComputeHash(stream);
			var sigHex = new SoapHexBinary(signature);
			// Lowercased so comparisons against stored hash text match in case.
			signatureHash = sigHex.ToString().ToLowerInvariant();
			stream.Close();
		}

		public string Name
		{
			get { return signatureName; }
		}

		public string HashValue
		{
			get { return signatureHash; }
		}
	}
}
