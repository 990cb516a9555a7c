namespace GarroTix.ProceedsTracking.Client
{
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Indicates the state in which the correction is in
	/// </summary>
	[DataContract(Namespace = "http://schemas.garrotixcorp.example/select/proceedstracking/2011/07")]
	public enum CorrectionStatusType
	{
		/// <summary>
        /// Not applicable.
        /// </summary>
		[EnumMember]
        [GarroTix.ClientModel.ComponentModel.FieldDisplayName("")]
		NA = -1,
		
		/// <summary>
		/// This is not a correction.
		/// </summary>
		[EnumMember]
		[GarroTix.ClientModel.ComponentModel.FieldDisplayName("This is not a corrected return")]
		NotACorrectedReturn = 0,
		
		/// <summary>
		/// A one part correction or the first part of a two-part correction.
		/// </summary>
		[EnumMember]
		[GarroTix.ClientModel.ComponentModel.FieldDisplayName("One part or first of two part correction")]
		OnePartOrFirstPartOfCorrection = 1,
		
		/// <summary>
		/// Second part of a two-part correction.
		/// </summary>
		[EnumMember]
		[GarroTix.ClientModel.ComponentModel.FieldDisplayName("Second of two part correction")]
		SecondOfTwoPartCorrection = 2
		
	}
}
