/*
 * Search object that adds two profile filters, a TCC and a payer tax ID, to the base search. It
 * names its filter "Pro1099RecordComplexSearch" and, when the filter is built, appends both values
 * as "tcc" and "payerTaxID" parameters after the base parameters. Pro1099SearchObject fixes the
 * generic arguments to IPro1099RecordSearchFields and ProceedsTrackingCriteria.
 */
using System;
using System.Linq.Expressions;
using GarroTix.ClientModel;
using GarroTix.ClientModel.Linq;

namespace GarroTix.ProceedsTracking.Client
{
    /// <summary>
    /// C needs a parameterless constructor and must derive from Criteria, as the base SearchObject
    /// requires.
    /// </summary>
    internal class Pro1099RecordSearch<T, C> : SearchObject<T, C>, IPro1099SearchObject
        where C : Criteria, new()
    {
        private string _TCC;
        private string _payerTaxID;

        public Pro1099RecordSearch(Expression<Func<T, bool>> expr)
            : base(expr)
        {
        }

        public string PayerTaxIDProfileFilter
        {
            get { return _payerTaxID; }
            set { _payerTaxID = value; }
        }

        public string TCCProfileFilter
        {
            get { return _TCC; }
            set { _TCC = value; }
        }

        /// <summary>
        /// Filter name sent with the search; the server-side filter is looked up by this exact
        /// string.
        /// </summary>
        protected override string FilterName
        {
            get
            {
                return "Pro1099RecordComplexSearch";
            }
        }

        /// <summary>
        /// Base parameters go first. Both profile parameters are always added, carrying null when a
        /// filter was not set.
        /// </summary>
        internal override void AddAdditionalParameters(DataFilter filter)
        {
            base.AddAdditionalParameters(filter);
            filter.Parameters.Add(new DataFilter.DataFilterParameter("tcc", _TCC));
            filter.Parameters.Add(new DataFilter.DataFilterParameter("payerTaxID", _payerTaxID));
        }
    }

    internal class Pro1099SearchObject : Pro1099RecordSearch<IPro1099RecordSearchFields, ProceedsTrackingCriteria>
    {
        public Pro1099SearchObject(Expression<Func<IPro1099RecordSearchFields, bool>> expr)
            : base(expr)
        {
        }
    }
}
