/*
 * Holds one proceeds record bound to an order, seller, property, payee and address, serialized as
 * a data contract and tracked through the base class's GetProperty and SetProperty calls. Related
 * objects (profile, payer tax ID, closing agent, closing-agent choices, notes) are looked up
 * lazily through services from Site and cached in fields that are not serialized. Notes are loaded
 * into a change-tracking collection. OnSerializing copies its removed and dirty notes into
 * serialized lists, and OnAcceptChanges clears those lists and rebuilds the collection from the
 * returned result. Tags are kept in a dictionary that travels as one XML string, and reset rules
 * are published by wrapping every property descriptor.
 */
using GarroTix.ClientModel;
using GarroTix.ClientModel.Linq;
using GarroTix.ClientModel.Proxies;
using GarroTix.ClientModel.Validations;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Notes;
using GarroTix.Select.Client.Positions;
using GarroTix.Select.Client.Profiles;
using GarroTix.Select.Client.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;
using System.Collections;
using GarroTix.ClientModel.Scripting;
using GarroTix.ClientModel.Rules;

namespace GarroTix.ProceedsTracking.Client
{
	/// <summary>
	/// Only members marked DataMember are serialized. Here those are the private fields below plus
	/// TagsXml, so every cache field is empty after deserialization and is filled again on first
	/// use.
	/// </summary>
	[DataContract(Namespace = "http://schemas.example/select/proceedstracking/2011/07")]
	internal class Record : ConcurrentDomainObject, IRecord, INotesContainer, ISearchable<RecordSubmissionSearch>, ICanReset
	{
		/// <summary>
		/// Starts a new record with an empty payee and address, all flags false and the correction
		/// status at its not-corrected default. The profile ID is taken from the active profile
		/// only if that profile has an OrdersCreatedAs entry; otherwise _profileID stays
		/// Guid.Empty.
		/// </summary>
		public Record(IServiceProvider site)
            : base(site)
        {
            // ID has no setter, so this value changes only when _id is deserialized.
            _id = Utils.NewSequentialGuid();

            _orderID = _sellerID = _propertyID = null;
            _orderNumber = null;
            _closingAgent = null;
            _settlementDate = null;
            // Both children get this record as their parent. HydrateChildren restores that link on
            // instances that were not built by this constructor.
            _payee = new Payee(this, Site);
            _address = new Property(this, Site);

            _correctionStatus = CorrectionStatusType.NotACorrectedReturn;

            _salePrice = _buyersPartOfTax = null;

            _propertyOrServiceReceived = false;
            _foreignPerson = false;
            _isExempt = false;
            _hasCopyBeenGivenToSeller = false;
            _isSolicitationSigned = false;
            _specialData = null;
            _payerTaxID = null;

            _tags = new Dictionary<string, string>();

            IProfileManager profileManager = (IProfileManager)site.GetService(typeof(IProfileManager));
            IProfile activeProfile = profileManager.ActiveProfile;
            if (activeProfile != null)
            {
                // Only the presence of the entry matters; its value is never read.
                object ordersCreatedAs = activeProfile["OrdersCreatedAs"];
                if (ordersCreatedAs != null)
                {
                    _profileID = activeProfile.ID;
                }
            }
        }

        /// <summary>
        /// The given profile replaces whatever ID the chained constructor took from the active
        /// profile, so profile must not be null.
        /// </summary>
        public Record(IServiceProvider site, IProfileInfo profile)
			: this(site)
		{
			_profileID = profile.ID;
		}

		/// <summary>
		/// Call after deserialization, because DataContractSerializer does not run constructors and
		/// the children would otherwise keep no link to this record.
		/// </summary>
		internal void HydrateChildren()
		{
			_payee._parentRecord = this;
			_address._parentRecord = this;
		}

		public Guid ID
        {
            get { return GetProperty(() => ID, _id); }
        }

        public Guid ProfileID
        {
            get { return GetProperty(() => ProfileID, _profileID); }
            // The setter is private; Profile's setter calls it so the serialized ID follows the
            // chosen profile.
            private set { SetProperty(() => ProfileID, ref _profileID, value); }
        }

        public IProfileInfo Profile
        {
            get
            {
                // The match is cached. If no profile has _profileID, _profile stays null and the
                // search runs again on every read.
                if (_profile == null)
                {
                    IProfileManager profileManager = Site.GetService<IProfileManager>();
                    _profile = profileManager.Profiles.Where(p => p.ID == _profileID).FirstOrDefault();
                }

                return GetProperty(() => Profile, _profile);
            }
            set
            {
                SetProperty(() => Profile, ref _profile, value);
                // Reads the ID from the value just stored, so assigning null throws
                // NullReferenceException.
                ProfileID = _profile.ID;
            }
		}

		public string PayerTaxID
		{
			get
			{
				// Computed once from the profile's PayerTaxID entry. A missing profile or entry
				// caches string.Empty, so later reads return the cache and never query the profile
				// manager again.
				if (_payerTaxID == null)
				{
					object rawPayerTaxID = null;

					IProfileManager profileManager = Site.GetService<IProfileManager>();
					IProfile profile = profileManager.GetProfile(_profileID);
					if (profile != null)
						rawPayerTaxID = profile["PayerTaxID"];

					if (rawPayerTaxID != null)
						_payerTaxID = rawPayerTaxID.ToString();
					else
						_payerTaxID = string.Empty;
				}

				return GetProperty(() => PayerTaxID, _payerTaxID);
			}
		}

        /// <summary>
        /// Private serialized property that carries the tag dictionary. For example, {"A":"1"} is
        /// written as a Tags element holding a single Tag element with Name="A" and Value="1".
        /// </summary>
        [DataMember]
        private string TagsXml
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The using block disposes the writer before sb is read, which flushes the output;
                // reading sb inside the block could return partial XML.
                using (XmlWriter xmlWriter = XmlWriter.Create(sb))
                {
                    xmlWriter.WriteStartElement("Tags");
                    foreach (KeyValuePair<string, string> kvp in _tags)
                    {
                        xmlWriter.WriteStartElement("Tag");
                        xmlWriter.WriteAttributeString("Name", kvp.Key);
                        xmlWriter.WriteAttributeString("Value", kvp.Value);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }

                return sb.ToString();
            }

            set
            {
                // Always starts from a new dictionary, so a null value leaves the record with no
                // tags.
                _tags = new Dictionary<string, string>();
                if (value != null)
                {
                    using (StringReader stringReader = new StringReader(value))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(stringReader))
                        {
                            // If there is no Tag element, this returns false, GetAttribute then
                            // yields null, the entry is skipped and the loop ends at the first
                            // ReadToNextSibling.
                            xmlReader.ReadToDescendant("Tag");
                            do
                            {
                                string name = xmlReader.GetAttribute("Name");
                                string val = xmlReader.GetAttribute("Value");

                                // Tags with a missing or empty Name are dropped; a missing Value
                                // is stored as null.
                                if (!string.IsNullOrEmpty(name))
                                {
                                    // For duplicate names the later Tag wins. For example, A=1
                                    // followed by A=2 leaves A=2.
                                    if (!_tags.ContainsKey(name))
                                    {
                                        _tags.Add(name, val);
                                    }
                                    else
                                    {
                                        _tags[name] = val;
                                    }
                                }
                            }
                            while (xmlReader.ReadToNextSibling("Tag"));
                        }
                    }
                }
            }
        }

		public Guid? OrderID
        {
            get { return GetProperty(() => OrderID, _orderID); }
            set { SetProperty(() => OrderID, ref _orderID, value); }
        }

        public int? OrderRootID
        {
            get { return GetProperty(() => OrderRootID, _orderRootID); }
            set { SetProperty(() => OrderRootID, ref _orderRootID, value); }
        }

        /// <summary>
        /// Whether this has a value decides almost every answer in ICanReset.CanReset.
        /// </summary>
        public Guid? SellerID
        {
            get { return GetProperty(() => SellerID, _sellerID); }
            set { SetProperty(() => SellerID, ref _sellerID, value); }
        }
        public Guid? PropertyID
		{
			get { return GetProperty(() => PropertyID, _propertyID); }
			set { SetProperty(() => PropertyID, ref _propertyID, value); }
		}

        public int? SellerContactID
        {
            get { return GetProperty(() => SellerContactID, _sellerContactID); }
            set { SetProperty(() => SellerContactID, ref _sellerContactID, value); }
        }

		/// <summary>
		/// Declares that the order number is required and at most 20 characters long, and adds the
		/// record read-only and from-order constraints.
		/// </summary>
		[NotNullOrEmptyValidation(Message = "An order number is required to save the Pro1099 record.")]
		[StringLengthValidation(Minimum = 0, Maximum = 20, Message = "The order number can only be 20 characters.")]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public string OrderNumber
        {
            get { return GetProperty(() => OrderNumber, _orderNumber); }
            set { SetProperty(() => OrderNumber, ref _orderNumber, value); }
        }

        /// <summary>
        /// The allowed-values path ends with the name of the private ClosingAgentAllowedValues
        /// method below, so the two names must stay in step.
        /// </summary>
        [DisplayAs("{DisplayName}")]
		[AllowedValues("path://./ClosingAgentAllowedValues", DisplayMembers = "FullName,Name", DisplayMembersAs = "Full Name, User Name")]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public ISecurityIdentity ClosingAgent
        {
            get
            {
                // Only _closingAgentID is serialized. The identity is looked up from it on demand,
                // and an ID with no match leaves the cache null, so the lookup repeats on the next
                // read.
                if (_closingAgent == null)
                {
	                if (_closingAgentID != null)
	                {
		                // Copies the ID into a local so the query lambda captures a fixed Guid.
		                Guid identityID = _closingAgentID.Value;
		                ISecurityManager securityManager = Site.GetService<ISecurityManager>();
		                _closingAgent = securityManager.Identities.Where(i => i.ID == identityID).Take(1).FirstOrDefault();
	                }
	                else
	                {
		                _closingAgent = null;
	                }
                }

                return GetProperty(() => ClosingAgent, _closingAgent);
            }
            set
            {
                SetProperty(() => ClosingAgent, ref _closingAgent, value);
                // Keeps the serialized ID in step with the identity object; clearing the agent
                // also clears the ID.
                if (value != null)
                    _closingAgentID = value.ID;
                else
                    _closingAgentID = null;
            }
        }

		/// <summary>
		/// Reads and writes the field directly and does not go through GetProperty or SetProperty.
		/// </summary>
		public Guid? ClosingAgentID
		{
			get { return _closingAgentID; }
			private set { _closingAgentID = value; }
		}

		/// <summary>
		/// Builds the cached choice list: enabled, non-deleted, non-group, non-system identities
		/// that hold the escrow officer/closer position, ordered by Name. If that position is not
		/// found, the method returns null and tries again on the next call.
		/// </summary>
		private List<ISecurityIdentity> ClosingAgentAllowedValues()
		{
			if (_closingAgents == null)
			{
				ISecurityManager securityManager = Site.GetService<ISecurityManager>();
				IPositionManager positionManager = Site.GetService<IPositionManager>();
				IPosition escrowOfficerCloserPosition = positionManager.Positions.FirstOrDefault(p => p.ID == Constants.EscrowOfficerCloserPositionID);
				if (escrowOfficerCloserPosition != null)
				{
					_closingAgents = securityManager.Identities.Where(si => !si.IsGroup && !si.Deleted && si.Enabled && !si.IsSystem)
						.HavingPosition(escrowOfficerCloserPosition)
						.OrderBy(si => si.Name)
						.ToList();
				}
			}

			return _closingAgents;
		}

		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public Date? SettlementDate
        {
            get { return GetProperty(() => SettlementDate, _settlementDate); }
            set { SetProperty(() => SettlementDate, ref _settlementDate, value); }
        }

        /// <summary>
        /// Payee and Address have no setters. Callers edit the child objects in place, and the
        /// objects themselves are replaced only through deserialization.
        /// </summary>
        public IPayee Payee { get { return GetProperty(() => Payee, _payee); } }

        public IProperty Address { get { return GetProperty(() => Address, _address); } }

		[RecordReadOnlyValidation]
		public CorrectionStatusType CorrectionStatus
		{
			get { return GetProperty(() => CorrectionStatus, _correctionStatus); }
			set { SetProperty(() => CorrectionStatus, ref _correctionStatus, value); }
		}

		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;DisplayZeroAs=;AllowNegatives=false")]
		[DecimalPrecisionAttribute(14, 2, Range.Inclusive)]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public decimal? SalePrice
        {
            get { return GetProperty(() => SalePrice, _salePrice); }
            set { SetProperty(() => SalePrice, ref _salePrice, value); }
        }

		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;DisplayZeroAs=;AllowNegatives=false")]
		[DecimalPrecisionAttribute(14, 2, Range.Inclusive)]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public decimal? BuyersPartOfTax
		{
			get { return GetProperty(() => BuyersPartOfTax, _buyersPartOfTax); }
		    set { SetProperty(() => BuyersPartOfTax, ref _buyersPartOfTax, value); }
		}

		[DefaultValue(false)]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public bool PropertyOrServiceReceived
		{
			get { return GetProperty(() => PropertyOrServiceReceived, _propertyOrServiceReceived); }
			set { SetProperty(() => PropertyOrServiceReceived, ref _propertyOrServiceReceived, value); }
		}

		[DefaultValue(false)]
		[RecordReadOnlyValidation]
		public bool ForeignPerson
		{
			get { return GetProperty(() => ForeignPerson, _foreignPerson); }
			set { SetProperty(() => ForeignPerson, ref _foreignPerson, value); }
		}

		/// <summary>
		/// Carries one more constraint than the other flags, the IsExempt read-only constraint.
		/// </summary>
		[DefaultValue(false)]
		[RecordReadOnlyValidation]
        [Validations.RecordFromOrderConstraint]
        [Validations.IsExemptReadOnlyConstraint]
		public bool IsExempt
		{
			get { return GetProperty(() => IsExempt, _isExempt); }
			set { SetProperty(() => IsExempt, ref _isExempt, value); }
		}

		[DefaultValue(false)]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public bool HasCopyBeenGivenToSeller
		{
			get { return GetProperty(() => HasCopyBeenGivenToSeller, _hasCopyBeenGivenToSeller); }
			set { SetProperty(() => HasCopyBeenGivenToSeller, ref _hasCopyBeenGivenToSeller, value); }
		}

		[DefaultValue(false)]
		[RecordReadOnlyValidation]
		[Validations.RecordFromOrderConstraint]
		public bool IsSolicitationSigned
		{
			get { return GetProperty(() => IsSolicitationSigned, _isSolicitationSigned); }
			set { SetProperty(() => IsSolicitationSigned, ref _isSolicitationSigned, value); }
		}

        /// <summary>
        /// At most 60 characters. CanReset allows this property even on records that have a seller.
        /// </summary>
        [StringLengthValidation(Minimum = 0, Maximum = 60, Message = "The special data can only be 60 characters.")]
        [RecordReadOnlyValidation]
        public string SpecialData
        {
            get { return GetProperty(() => SpecialData, _specialData); }
            set { SetProperty(() => SpecialData, ref _specialData, value); }
        }

	    #region Notes

        public IList<INote> Notes
        {
            get
            {
                // Notes are loaded once, keyed by the IRecord type GUID together with this
                // record's ID. Cast<Note> throws if the provider returns any other INote type.
                if (_notesCollection == null)
                {
                    // Retrieve the notes using the notes provider
                    INotesProvider notesProvider = Site.GetService<INotesProvider>();
                    ObjectIdentifier oid = new ObjectIdentifier(typeof(IRecord).GUID, _id);
                    var notes = notesProvider.GetNotes(oid).Cast<Note>();

                    _notesCollection = new ChangeTrackingCollection<Note>(notes);
                    // The handler gives each note added later this record's Site.
                    _notesCollection.ListChanged += _notesCollection_ListChanged;
                }

                return GetCollectionProperty(() => Notes, _notesCollection);
            }
        }

        public IList<Note> ChangedNotes
        {
            get
            {
                // ChangedNotes and RemovedNotes are serialized lists. OnSerializing fills them and
                // OnAcceptChanges clears them.
                if (_changedNotes == null)
                    _changedNotes = new List<Note>();

                return GetCollectionProperty(() => ChangedNotes, _changedNotes);
            }
        }

        public IList<Note> RemovedNotes
        {
            get
            {
                if (_removedNotes == null)
                    _removedNotes = new List<Note>();

                return GetCollectionProperty(() => RemovedNotes, _removedNotes);
            }
        }

        /// <summary>
        /// Creates a note keyed to this record but does not add it to Notes; the caller must add
        /// it.
        /// </summary>
        public INote NewNote()
        {
            ObjectIdentifier oid = new ObjectIdentifier(typeof(IRecord).GUID, _id);
            Note note = new Note(Site, oid);
            return note;
        }

        /// <summary>
        /// Copies only Content and IsInternal into a new note keyed to this record, then hooks the
        /// edit-permission check to it.
        /// </summary>
        public INote CopyNote(INote note)
        {
			ObjectIdentifier oid = new ObjectIdentifier(typeof(IRecord).GUID, _id);
			Note newNote = new Note(Site, oid);

	        newNote.Content = note.Content;
	        newNote.IsInternal = note.IsInternal;

            newNote.CheckEditability += _note_CheckEditability;

            return newNote;
        }

        /// <summary>
        /// Not cached: each read asks the security manager for the notes edit permission again.
        /// </summary>
        public bool NotesAreEditable
        {
            get
            {
                ISecurityManager securityManager = Site.GetService<ISecurityManager>();
                return securityManager.HasPermission(GarroTix.Select.Client.Constants.SystemDescriptor, Constants.Permissions.Notes.Edit);
            }
        }

        private void _note_CheckEditability(object sender, Note.EditabilityEventArgs e)
        {
            if (NotesAreEditable == false)
            {
                e.MarkUneditable();
            }
        }

        private void _notesCollection_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions are handled. The new note is read back through Notes at e.NewIndex
            // and given this record's Site.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var note = (Note)Notes[e.NewIndex];
                note.SetSite(Site);
            }
        }

        #endregion

        /// <summary>
        /// Passed out in the built result and replaced from the result when changes are accepted.
        /// </summary>
        internal List<string> Warnings { get; set; }

        protected override ApplyChangesResult OnBuildResult()
		{
			ApplyChangesResult baseResult = base.OnBuildResult();

			// Unhooks and drops the cached collection so the Notes read below reloads the notes
			// from the provider; the result then carries the notes as the provider returns them.
			if (_notesCollection != null)
			{
				_notesCollection.ListChanged -= _notesCollection_ListChanged;
				_notesCollection = null;
			}

            var notes = Notes.Cast<Note>().ToList();

			// Copies the version stamp and the last-modified fields from the base result and adds
			// the notes and the current warnings.
			RecordApplyChangesResult result = new RecordApplyChangesResult(baseResult.VersionStamp, baseResult.LastModifiedBy, baseResult.LastModifiedOn, notes, Warnings);
	        return result;
		}

		protected override void OnAcceptChanges(ApplyChangesResult result)
		{
			base.OnAcceptChanges(result);

			// Pending note edits are accepted and both serialized lists are cleared, but only if
			// the collection was loaded.
			if (_notesCollection != null)
			{
				_notesCollection.AcceptChanges();
				if (_changedNotes != null)
					_changedNotes.Clear();
				if (_removedNotes != null)
					_removedNotes.Clear();
			}

			RecordApplyChangesResult recordResult = result as RecordApplyChangesResult;
			if (recordResult != null)
			{
				// The handler is detached first so the old collection no longer calls back into
				// this record.
				if (_notesCollection != null)
				{
					_notesCollection.ListChanged -= _notesCollection_ListChanged;
				}
				// The returned notes become the new baseline and keep the ListChanged handler.
				// Warnings are copied from the result as a new list.
				_notesCollection = new ChangeTrackingCollection<Note>(recordResult.Notes);
                _notesCollection.ListChanged += _notesCollection_ListChanged;

                Warnings = recordResult.Warnings.ToList();
			}
		}

		protected override void OnSerializing()
		{
			base.OnSerializing();

			// The lists are refilled only when the collection is loaded and has structural changes
			// or dirty notes; otherwise they keep their current contents.
			if (_notesCollection != null)
			{
				if (_notesCollection.HasChanges || _notesCollection.Any(n => n.IsDirty))
				{
					ChangedNotes.Clear();
					RemovedNotes.Clear();

					foreach (var note in _notesCollection.RemovedItems)
					{
						RemovedNotes.Add(note);
					}

					// Materialized first, so ChangedNotes is filled from a snapshot of the dirty
					// notes.
					var changedNotes = _notesCollection.Where(n => n.IsDirty).ToList();
					foreach (var note in changedNotes)
					{
						ChangedNotes.Add(note);
					}
				}
			}
		}

		/// <summary>
		/// A record with a SellerID can reset only SpecialData. Otherwise each named flag can reset
		/// only while it is true, CorrectionStatus only while it is not NotACorrectedReturn,
		/// SettlementDate only while it is set, and any other property always. For example, with no
		/// seller and IsExempt false, CanReset("IsExempt") returns false.
		/// </summary>
		bool ICanReset.CanReset(string property)
		{
			switch (property)
			{
				case "HasCopyBeenGivenToSeller":
					return !_sellerID.HasValue && _hasCopyBeenGivenToSeller;
				case "IsSolicitationSigned":
					return !_sellerID.HasValue && _isSolicitationSigned;
				case "IsExempt":
					return !_sellerID.HasValue && _isExempt;
				case "ForeignPerson":
					return !_sellerID.HasValue && _foreignPerson;
				case "PropertyOrServiceReceived":
					return !_sellerID.HasValue && _propertyOrServiceReceived;
				case "CorrectionStatus":
					return !_sellerID.HasValue && _correctionStatus != CorrectionStatusType.NotACorrectedReturn;
				case "SettlementDate":
					return !_sellerID.HasValue && _settlementDate.HasValue;
				case "SpecialData": // Does not apply to seller records
					return true;
				default:
					return !_sellerID.HasValue;
			}
		}

		void ICanReset.Reset(string property)
		{
			// Intentionally left blank
		}

		protected override IEnumerable<PropertyDescriptor> GetProperties()
		{
			// Passing true skips this object's custom type descriptor, so the descriptors come
			// from the reflected members and not from this override.
			PropertyDescriptorCollection baseProperties = TypeDescriptor.GetProperties(this, true);
			List<PropertyDescriptor> decoratedProperties = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor baseProperty in baseProperties)
			{
				// Every property, whether or not it appears in CanReset, is wrapped so its reset
				// rule is routed through ICanReset.
				decoratedProperties.Add(new CanResetPropertyDescriptor(baseProperty));
			}

			return decoratedProperties;
		}

        string IRecord.GetTag(string name)
        {
            string value;
            // A missing name returns string.Empty, so callers cannot tell a missing tag from an
            // empty one. A null name throws ArgumentNullException from the dictionary.
            if (_tags.TryGetValue(name, out value))
                return value;

            return string.Empty;
        }

        void IRecord.SetTag(string name, string value)
        {
            // Adds the tag or overwrites it; a null value is stored as given.
            if (!_tags.ContainsKey(name))
                _tags.Add(name, value);
            else
                _tags[name] = value;
        }

		#region IRecord Members

		/// <summary>
		/// The explicit IRecord members pass straight through to the base class's values.
		/// </summary>
		DateTime? IRecord.LastModifiedOn
		{
			get { return base.LastModifiedOn; }
		}

		string IRecord.LastModifiedBy
		{
			get { return base.LastModifiedBy; }
		}

		bool IRecord.IsNew
		{
			get { return IsNew; }
		}

		bool IRecord.IsDirty
		{
			get { return base.IsDirty; }
		}

		#endregion

		#region Fields

        /// <summary>
        /// Each Name fixes the serialized element name, so a field can be renamed without changing
        /// the contract; changing a Name changes the contract.
        /// </summary>
        [DataMember(Name = "ID")]
        private Guid _id;

        [DataMember(Name = "ProfileID")]
        private Guid _profileID;

        [DataMember(Name = "OrderID")]
        private Guid? _orderID;

        [DataMember(Name = "OrderRootID")]
        private int? _orderRootID;

        [DataMember(Name = "SellerID")]
        private Guid? _sellerID;

        [DataMember(Name = "SellerContactID")]
        private int? _sellerContactID;

        [DataMember(Name = "OrderNumber")]
        private string _orderNumber;

        [DataMember(Name = "PropertyID")]
        private Guid? _propertyID;

        [DataMember(Name = "ClosingAgentID")]
        private Guid? _closingAgentID;

        /// <summary>
        /// Not serialized; it is rebuilt from _closingAgentID when ClosingAgent is read.
        /// </summary>
        private ISecurityIdentity _closingAgent;

        [DataMember(Name = "SettlementDate")]
        private Date? _settlementDate;

        [DataMember(Name = "Payee")]
        private Payee _payee;

        [DataMember(Name = "Address")]
        private Property _address;

		[DataMember(Name = "CorrectionStatus")]
		private CorrectionStatusType _correctionStatus = CorrectionStatusType.NotACorrectedReturn;

		[DataMember(Name = "SalePrice")]
		private decimal? _salePrice;

		[DataMember(Name = "BuyersPartOfTax")]
		private decimal? _buyersPartOfTax;

		[DataMember(Name = "PropertyOrServiceReceived")]
		private bool _propertyOrServiceReceived;

		[DataMember(Name = "ForeignPerson")]
		private bool _foreignPerson;

		[DataMember(Name = "IsExempt")]
		private bool _isExempt;

		[DataMember(Name = "HasCopyBeenGivenToSeller")]
		private bool _hasCopyBeenGivenToSeller;

		[DataMember(Name = "IsSolicitationSigned")]
		private bool _isSolicitationSigned;

        [DataMember(Name = "SpecialData")]
        private string _specialData;

        [DataMember(Name = "ChangedNotes")]
        List<Note> _changedNotes;

        [DataMember(Name = "RemovedNotes")]
        List<Note> _removedNotes;

        /// <summary>
        /// Serialized only through TagsXml. On deserialized instances this field is set only when
        /// TagsXml's setter runs.
        /// </summary>
        Dictionary<string, string> _tags;

		/// <summary>
		/// Not serialized; only the changed and removed lists travel with the record.
		/// </summary>
		ChangeTrackingCollection<Note> _notesCollection;

        IProfileInfo _profile;

        private string _payerTaxID;

        /// <summary>
        /// Cache for ClosingAgentAllowedValues; it stays null until the escrow officer/closer
        /// position is found.
        /// </summary>
        private List<ISecurityIdentity> _closingAgents;
        #endregion
    }
}
