using System;

// ReSharper disable once CheckNamespace
namespace Alrinor.Sprout.Extensions
{
	/// <summary>
	/// Define extensions for the <see cref="Guid"/> class.
	/// </summary>
	public static class GuidExtensions
	{
		/// <summary>
		/// Apply a binary "<c>Xor</c>"-operation to two <see cref="Guid"/> values.
		/// </summary>
		/// <param name="left">
		/// The left argument of the <c>Xor</c>-operation.
		/// </param>
		/// <param name="right">
		/// The right argument of the <c>Xor</c>-operation.
		/// </param>
		/// <returns>
		/// The result of the <c>Xor</c>-operation.
		/// </returns>
		public static Guid Xor(
			this Guid left,
			Guid right)
		{
			var lhs = left.ToByteArray();
			var rhs = right.ToByteArray();

			// Both arrays always hold 16 bytes, the size of a Guid. XOR works byte by byte in
			// ToByteArray order, and new Guid(lhs) reads that same order back.
			for (var i = 0;
				i < 16;
				i++)
			{
				lhs[i] ^= rhs[i];
			}

			return new Guid(lhs);
		}
	}
}
