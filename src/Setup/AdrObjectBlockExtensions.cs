using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// Additional (extension) methods that operate on <see cref="AdrObjectBlock"/>.
	/// </summary>
	public static class AdrObjectBlockExtensions
	{
		/// <summary>
		/// Convert a <see cref="AdrObjectBlock"/> into an equivalent <see cref="XElement"/>.
		/// </summary>
		/// <param name="block">The block to convert.</param>
		/// <exception cref="System.NotSupportedException">Thrown if the type of the block doesn't support conversion.</exception>
		/// <returns>An XML element derived from the block.</returns>
		public static XElement ToXElement(this IAdrObjectBlock block)
		{
			// Only blocks that implement IXmlConvertible can be converted; any other block throws
			// NotSupportedException.
			var convertableBlock = block as IXmlConvertible;
			if (convertableBlock != null)
			{
				// The scratch document only serves as an element factory. Reparsing OuterXml gives
				// an XElement that is detached from it.
				var tempDoc = new System.Xml.XmlDocument();
				var element = convertableBlock.ToXmlElement( tempDoc );
				return XElement.Parse(element.OuterXml);
			}

			throw new NotSupportedException("The underlying type does not support conversion to an XElement.");
		}

		/// <summary>
		/// Copy from an item to an item of the same type, and return a strongly typed object.
		/// </summary>
		/// <typeparam name="T">The type of block to copy.</typeparam>
		/// <param name="block">The block to clone.</param>
		/// <returns>A new block of the same type as <paramref name="block"/>.</returns>
		public static T Clone<T>(this T block)
			where T : IAdrObjectBlock, new()
		{
			var newItem = new T();
			newItem.CopyFrom(block);

			return newItem;
		}

		/// <summary>
		/// Copy from <paramref name="source"/> into the instance referred to by <paramref name="destination"/>.
		/// </summary>
		/// <typeparam name="T">The type of block to copy.</typeparam>
		/// <param name="destination">The block to clone into.</param>
		/// <param name="source">The block to clone from.</param>
		public static void CopyFrom<T>(this T destination, T source)
			where T : IAdrObjectBlock
		{
			using (var stream = new MemoryStream())
			{
				// The copy goes through the binary form. Destination gets only what source.Write
				// emits, and Read must accept that many bytes in full.
				source.Write( stream );
				byte[] data = stream.ToArray();
				// Uses the IEnumerable<byte> overload of Read; any remainder it returns is
				// discarded.
				destination.Read( data, data.Length );
			}
		}

		/// <summary>
		/// Indicate whether the two blocks, that must be of the same type, are equivalent and have the same data values.
		/// </summary>
		/// <typeparam name="T">The type of the two blocks.</typeparam>
		/// <param name="first">The first of the two blocks to compare.</param>
		/// <param name="second">The second of the two blocks to compare.</param>
		/// <returns><c>true</c> if the two blocks are equivalent, <c>false</c> otherwise.</returns>
		public static bool IsEquivalentTo<T>(this T first, T second)
			where T : IAdrObjectBlock
		{
			byte[] firstBytes, secondBytes;

			using (var stream = new MemoryStream())
			{
				// Two blocks are equivalent only if their serialized bytes are identical. Fields
				// that Write does not emit are ignored, and the same values in a different byte
				// order count as different.
				first.Write( stream );
				firstBytes = stream.ToArray();
			}

			using ( var stream = new MemoryStream() )
			{
				second.Write( stream );
				secondBytes = stream.ToArray();
			}

			return firstBytes.SequenceEqual( secondBytes );
		}
	}
}
