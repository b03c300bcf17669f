using System;
using System.Diagnostics;

namespace Brimeto.Rw.Core.Utils
{
	/// <summary>
	/// Represents an HRESULT, a 32-bit value indicating the status of an operation.
	/// </summary>
	[DebuggerDisplay("Code={Code} (Facility={Facility})")]
	public readonly struct HResult
	{
		/// <summary>
		/// Bit 31 is severity, then 30 R, 29 C, 28 N, 27 X, bits 16–26 facility and the low 16 bits
		/// code; 0x80070005 gives error, facility 7, code 5. The uint mask in IsSeverityError
		/// promotes the &amp; to long, where the sign-extended value still has bit 31 set.
		/// Facility's arithmetic shift is cut back to 11 bits by 0x7FF.
		/// </summary>
		private readonly int value;

		/// <summary>
		/// Initialize a new instance of <see cref="HResult" /> based off of an exception.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns>A new <see cref="HResult" /> value.</returns>
		public static HResult FromException(Exception exception) => new HResult(exception);

		/// <summary>
		/// Initializes a new instance of the <see cref="HResult" /> struct, bases off of an exception.
		/// </summary>
		/// <param name="exception">The exception; <see langword="null" /> gives a zero value.</param>
		public HResult(Exception exception)
		{
			// A null exception, like default(HResult), gives 0: not an error, facility 0, code 0.
			this.value = exception?.HResult ?? 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HResult" /> struct, bases off of an integer.
		/// </summary>
		/// <param name="hresult">The HResult of the error condition.</param>
		public HResult(int hresult)
		{
			this.value = hresult;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HResult" /> struct, bases off of an unsigned integer.
		/// </summary>
		/// <param name="hresult">The HResult of the error condition.</param>
		public HResult(uint hresult)
		{
			// Keeps the bit pattern in the default unchecked context: 0x80004005u becomes
			// -2147467259.
			this.value = (int)hresult;
		}

		/// <summary>
		/// Gets a value indicating whether the severity bit marks a failure.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the operation failed; otherwise, <see langword="false" />.
		/// </value>
		public bool IsSeverityError => (this.value & 0x80000000) != 0;

		/// <summary>
		/// Gets a value indicating whether the reserved (R) bit is set.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the reserved bit is set; otherwise, <see langword="false" />.
		/// </value>
		public bool IsReserved => (this.value & 0x40000000) != 0;

		/// <summary>
		/// Gets a value indicating whether the customer (C) bit is set.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if this status code is customer-defined; otherwise, <see langword="false" />.
		/// </value>
		public bool IsCustomer => (this.value & 0x20000000) != 0;

		/// <summary>
		/// Gets a value indicating whether the NTSTATUS (N) bit is set.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if this status code maps an NTSTATUS value; otherwise, <see langword="false" />.
		/// </value>
		public bool IsNtStatus => (this.value & 0x10000000) != 0;

		/// <summary>
		/// Gets a value indicating whether the reserved (X) bit is set.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the reserved bit is set; otherwise, <see langword="false" />.
		/// </value>
		public bool IsReservedBit => (this.value & 0x08000000) != 0;

		/// <summary>
		/// Gets the facility code of the HRESULT.
		/// </summary>
		public int Facility => (this.value >> 16) & 0x7FF;

		/// <summary>
		/// Gets the status code.
		/// </summary>
		public int Code => (this.value) & 0xFFFF;
	}
}
