/*
 * Event data that pairs an affected record with its warnings, both set once at construction.
 * ProceedsManager passes null warnings for deletions.
 */
using System;
using System.Collections.Generic;

namespace GarroTix.ProceedsTracking.Client
{
    public sealed class RecordEventArgs : EventArgs
    {
        internal RecordEventArgs(IRecordInfo record, List<string> warnings)
        {
            Record = record;
            this.Warnings = warnings;
        }

        public IRecordInfo Record
        {
            get;
            private set;
        }

        public List<string> Warnings
        {
            get;
            private set;
        }
    }
}
