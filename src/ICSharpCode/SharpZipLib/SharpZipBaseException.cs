using System;
using System.Runtime.Serialization;
#if !NETCF_1_0
using System.Security.Permissions;
#endif
namespace ICSharpCode.SharpZipLib
{
	/// <summary>
	/// SharpZipBaseException is the base exception class for SharpZipLib.
	/// All exceptions thrown by SharpZipLib inherit from this class.
	/// </summary>
	[Serializable]
	public class SharpZipBaseException : ApplicationException
	{
		#region Constructors

#if !NETCF_1_0

		/// <summary>
		/// Deserialization constructor 
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> for this constructor</param>
		/// <param name="context"><see cref="StreamingContext"/> for this constructor</param>
		protected SharpZipBaseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
#endif

		/// <summary>
		/// Initializes a new instance of the <see cref="SharpZipBaseException"/> class.
		/// </summary>
		public SharpZipBaseException ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharpZipBaseException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">A message describing the exception.</param>
		public SharpZipBaseException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initialise a new instance of <see cref="SharpZipBaseException"></see>.
		/// </summary>
		/// <param name="message">A message describing the exception.</param>
		/// <param name="innerException">The original exception thrown.</param>
		public SharpZipBaseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	
		#endregion
	}
}
