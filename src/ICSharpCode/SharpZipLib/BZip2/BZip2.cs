using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.BZip2
{
	/// <summary>
	/// BZip2 offers Stream based Compression and Decompression primitives.
	/// </summary>
	public static class BZip2
	{
        #region Decompress
        /// <summary>
        /// Decompress input writing the result to the supplied output stream.
        /// </summary>
        /// <param name="inStream">The seekable input stream containing the bzip compressed data; if this parameter is NULL, throws Exception</param>
        /// <param name="outStream">The output stream receiving decompressed data; if this parameter is NULL, throws Exception</param>
        /// <param name="isStreamOwner">If true the output stream will be closed when this method completes</param>
        public static void Decompress(Stream inStream, Stream outStream, bool isStreamOwner)
        {
            // Throws before the try, so with a null argument neither stream is closed.
            if (inStream == null || outStream == null)
                throw new System.Exception("Null Stream");

    		try {
        		using ( BZip2InputStream bzipInput = new BZip2InputStream(inStream) ) {
						bzipInput.IsStreamOwner = isStreamOwner;
						// Copies through a 4096-byte buffer until the compressed input is
						// exhausted.
						StreamUtils.Copy(bzipInput, outStream, new byte[4096]);
				}
   		    }
		    finally {
				// With isStreamOwner false, both streams stay open for the caller.
				if (isStreamOwner) {
	    			// inStream is closed by the BZip2InputStream if stream owner
					outStream.Close();
				}
			}
		}
		#endregion

		#region Compress
        ///<summary>
        /// Compress the data in the input stream
        ///</summary>
        /// <param name="inStream">The source seekable stream containing uncompressed data, if this parameter is NULL, throws Exception</param>
        /// <param name="outStream">The output stream receiving compressed data; if this parameter is NULL, throws Exception</param>
        /// <param name="isStreamOwner">If true the output stream will be closed when this method completes</param>
		/// <param name="level">Block size acts as compression level (1 to 9) with 1 giving
        /// the lowest compression and 9 the highest.</param>
		public static void Compress(Stream inStream, Stream outStream, bool isStreamOwner, int level)
		{
			if ( inStream == null || outStream == null )
				throw new Exception("Null Stream");
			
			try {
				// Disposing bzipOutput at the end of the using writes the final block, so
				// outStream holds complete data only after this method returns.
				using ( BZip2OutputStream bzipOutput = new BZip2OutputStream(outStream, level)	) {
					bzipOutput.IsStreamOwner = isStreamOwner;
					StreamUtils.Copy(inStream, bzipOutput, new byte[4096]);
				}
			}
			finally {
				// With isStreamOwner false, inStream and outStream are both left open.
				if (isStreamOwner) {
					// inStream is closed by the BZip2OutputStream if stream owner
					inStream.Close();
				}
			}
		}
		#endregion

	}
}
