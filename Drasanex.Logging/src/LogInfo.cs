/*
 * Holds log tallies: Counter counts every recorded event, and Error and Fatal also count events of
 * those levels. SQLiteAppender obtains an instance through SQLiteLogPersistence.GetInfo, bumps it
 * once per stored event through SetInfo, and saves it in the same transaction.
 */
using System.Threading;
using System.Xml.Serialization;

namespace Drasanex.Logging
{
    /// <summary>ログ情報クラスです。</summary>
    public sealed class LogInfo
    {
        private long counter;
        private int error;
        private int fatal;

        public long Counter
        {
            get { return counter; }
            set { counter = value; }
        }

        public int Error
        {
            get { return error; }
            set { error = value; }
        }

        public int Fatal
        {
            get { return fatal; }
            set { fatal = value; }
        }

        internal void Add()
        {
            counter++;
        }

        /// <summary>
        /// An Error event raises both Counter and Error, so Counter already includes the Error and
        /// Fatal events.
        /// </summary>
        internal void AddError()
        {
            Interlocked.Increment(ref this.counter);
            error++;
        }

        internal void AddFatal()
        {
            Interlocked.Increment(ref this.counter);
            fatal++;
        }
    }
}
