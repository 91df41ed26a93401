/*
 * Hashes every file directly inside one folder, keyed and sorted by file name. ToString renders
 * the set as md5sum-style lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tormera.Devices.DataCollection.ADR.Properties;

namespace Tormera.Devices.DataCollection.ADR6000
{
	internal class FileSignatureCollection : SortedList<string, FileSignature>
	{
		public FileSignatureCollection(DirectoryInfo directory)
		{
			if (directory == null)
			{
				throw new ArgumentNullException("directory", Resources.NullDirectoryNotAllowed);
			}

			foreach (var file in directory.GetFiles())
			{
				var sig = new FileSignature(file.Name, file.OpenRead());
				Add(sig.Name, sig);
			}
		}

		public override string ToString()
		{
			var s = new StringBuilder();
			foreach (var sig in Values)
			{
				// Writes hash, space, asterisk, name, for example "<hash> *main.cnf", always
				// ending in "\n".
				s.AppendFormat("{0} *{1}\n", sig.HashValue, sig.Name);
			}
			return s.ToString();
		}
	}
}
