/*
 * Turns uploaded byte counts into a whole-number percentage for an output listener, passing -1 as
 * the second argument on every report. Start reports 0, AddProgress adds to a running total and
 * reports a share capped at 99, and only Finish reports 100.
 */
using System;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.AmazonS3
{
    public class TotalProgressListener : ITotalProgressListener
    {
        private readonly IOutputListener _outputListener;
        private readonly long _totalFileSize;
        private long _totalBytesUploaded;

        public TotalProgressListener(
            long totalFileSize,
            IOutputListener outputListener)
        {
            // Rejecting a total of zero or less also keeps the division in AddProgress from
            // dividing by zero.
            if (totalFileSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(totalFileSize));
            }

            _totalFileSize = totalFileSize;
            _outputListener = outputListener ?? throw new ArgumentNullException(nameof(outputListener));
        }

        /// <summary>
        /// Initializes <see cref="TotalProgressListener"/>.
        /// </summary>
        public void Start()
        {
            _outputListener.ReportOutputProgress(0, -1);
        }

        /// <summary>
        /// Adds progress.
        /// </summary>
        /// <param name="bytesUploaded">The bytes uploaded.</param>
        public void AddProgress(long bytesUploaded)
        {
            // Counts of zero or less are ignored, so the running total never decreases.
            if (bytesUploaded <= 0)
            {
                return;
            }

            _totalBytesUploaded += bytesUploaded;

            // Limit progress to 99%, to account for butler upload after S3 upload.
            var percentageComplete = Math.Min(99, (int)((_totalBytesUploaded / (double)_totalFileSize) * 100));
            // With a total of 1,000 bytes and 455 uploaded, 45.5 truncates to 45; at 1,000
            // uploaded the value would be 100, but it is capped at 99.
            _outputListener.ReportOutputProgress(percentageComplete, -1);
        }

        /// <summary>
        /// Finishes <see cref="TotalProgressListener"/>.
        /// </summary>
        public void Finish()
        {
            _outputListener.ReportOutputProgress(100, -1);
        }
    }
}
