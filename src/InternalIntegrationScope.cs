/*
 * Turns off constraints on a record, its address object and its payee object for as long as the
 * scope lives. Disposing the scope ends all three, so it is meant for a using block around work
 * that must bypass constraints.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using GarroTix.ClientModel;

    internal class InternalIntegrationScope : IDisposable
    {
        DomainObject.DisableConstraintScope _recordScope;
        DomainObject.DisableConstraintScope _propertyScope;
        DomainObject.DisableConstraintScope _payeeScope;

        /// <summary>
        /// Each object is cast to DomainObject, so all three must be DomainObject instances. A null
        /// Address or Payee makes the DisableConstraints call throw.
        /// </summary>
        public InternalIntegrationScope(IRecord record)
        {
            this._recordScope = ((DomainObject)record).DisableConstraints();
            this._propertyScope = ((DomainObject)record.Address).DisableConstraints();
            this._payeeScope = ((DomainObject)record.Payee).DisableConstraints();
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through IDisposable, as a using
        /// statement does. The scopes are ended in the order they were opened.
        /// </summary>
        void IDisposable.Dispose()
        {
            this._recordScope.Dispose();
            this._propertyScope.Dispose();
            this._payeeScope.Dispose();
        }
    }
}
