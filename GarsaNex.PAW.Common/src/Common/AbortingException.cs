namespace GarsaNex.PAW.Common
{
	using System;

	/// <summary>
	/// Exception fired when an operation is aborted.
	/// </summary>
	public class AbortingException : Exception
	{
		#region constructor
		/// <summary>
		/// Carries no message; the type alone signals that work was aborted.
		/// </summary>
		public AbortingException():base()
		{			
		}
		#endregion
	}
}
