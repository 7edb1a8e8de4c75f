using System;
using System.Runtime.Serialization;

/// <summary>
/// Raised for errors in BZip2 data. The Serializable attribute and the protected serialization
/// constructor let the exception be serialized along with its message and inner exception.
/// </summary>
[Serializable]
public class BZip2Exception : SharpZipBaseException
{
		#region Constructors

		/// <summary>
		/// Initialise a new instance of <see cref="BZip2Exception"></see>.
		/// </summary>		
		public BZip2Exception() {}
		
		/// <summary>
		/// Initialise a new instance of <see cref="BZip2Exception"></see>
		/// </summary>
		public BZip2Exception(string message) : base(message) {}
		
		/// <summary>
		/// Initialise a new instance of <see cref="BZip2Exception"></see>.
		/// </summary>
		/// <param name="message">A message describing the exception.</param>
		/// <param name="exception">The exception that is the cause of the current exception.</param>		
		public BZip2Exception(string message, Exception exception) : base(message, exception) {}

		/// <summary>
		/// Initializes a new instance of the BZip2Exception class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected BZip2Exception(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#endregion
}
