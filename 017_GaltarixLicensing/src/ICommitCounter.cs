namespace Galtarix.Licensing {
	/// <summary>
	/// Provides access to a read-only commit count.
	/// </summary>
	internal interface ICommitCounter : System.IDisposable {
		/// <summary>
		/// If non-null, specifies the commit count expected after a read.
		/// </summary>
		System.Nullable<long> ExpectedCommitCount { get; }
		/// <summary>
		/// Reads the commit count.
		/// </summary>
		/// <returns>The number of commits.</returns>
		long ReadCommitCount();
	}
}
