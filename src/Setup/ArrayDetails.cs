using System.Linq;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	///<summary>
	/// This type collect all detail data related to a defined group of sensors, typically from one host device to another.
	///</summary>
	/// <seealso cref="ArrayDetailsExtensions"/>
	public class ArrayDetails : SetupObjectCollection<ArraySettingDetail>, IArrayDetails
	{
		/// <summary>
		/// Handles reading and writing from <see cref="ArraySettingDetail.ArrayType"/> items.
		/// </summary>
		private SetupObjectValueReaderWriter<ArraySettingDetail, ADRSensorArrayType, SetupObjectEnumeratedValue<ADRSensorArrayType>> arrayReader = new SetupObjectValueReaderWriter<ArraySettingDetail, ADRSensorArrayType, SetupObjectEnumeratedValue<ADRSensorArrayType>>();

		/// <summary>
		/// Provide an object by type from an internal id.
		/// </summary>
		/// <param name="blockId">The setup identifier to create a new object for.</param>
		/// <returns>An object implementing <see cref="IAdrObjectBlock"/> that knows how to read and write its value from a setup block.</returns>
		protected internal override IAdrObjectBlock GetSetupObject( ArraySettingDetail blockId )
		{
			IAdrObjectBlock newObject;

			switch ( blockId )
			{
				case ArraySettingDetail.ArrayType:
					// A new block starts as NotConfigured. DirectionForFlow leaves the direction
					// unchanged for that type.
					newObject = new SetupObjectEnumeratedValue<ADRSensorArrayType>( ADRSensorArrayType.NotConfigured );
					break;
				case ArraySettingDetail.CountRatio:
					newObject = new SetupObjectNumericValue( 999 );
					break;
				case ArraySettingDetail.Timeout:
					newObject = new SetupObjectNumericValue( 999 );
					break;
				case ArraySettingDetail.AutocalibrationAxleNumber:
					newObject = new SetupObjectNumericValue( 20 );
					break;
				case ArraySettingDetail.AutocalibrationClass:
					newObject = new SetupObjectNumericValue( 64 );
					break;
				case ArraySettingDetail.ArrayDimensions:
					newObject = new ArrayDimensions();
					break;
				case ArraySettingDetail.PrimaryDirection:
					// A new block reads -1, which DirectionForFlow treats as an undefined
					// direction.
					newObject = new SetupObjectNumericValue( 359 ) { Value = -1 };
					break;
				// The base implementation throws the needed exception for unknown identifiers.
				default:
					newObject = base.GetSetupObject( blockId );
					break;
			}

			return newObject;		
		}

		/// <summary>
		/// The configured array type for this set of sensors, when defined.
		/// </summary>
		public ADRSensorArrayType? ArrayType
		{
			get
			{
				return arrayReader.GetValue( this, ArraySettingDetail.ArrayType );
			}
			set
			{
				arrayReader.SetValue( this, ArraySettingDetail.ArrayType, value );
			}
		}

		/// <summary>
		/// The primary direction of travel for the array, in degrees, if configured.
		/// </summary>
		public int? PrimaryDirection
		{
			get
			{
				return RetrieveAsInteger( ArraySettingDetail.PrimaryDirection );
			}
			set
			{
				SetFromInteger( ArraySettingDetail.PrimaryDirection, value );
			}
		}

		#region Equatability

		/// <summary>
		/// Return a value indicating whether the objects, presumed of this type, are actually equal.
		/// </summary>
		/// <param name="obj">Another object to compare to.</param>
		/// <returns><c>true</c> if the items are of the same type and hold the same values. <c>false</c> otherwise, or if the item is not of this type.</returns>
		public override bool Equals( object obj )
		{
			// Only ArrayType and PrimaryDirection are compared. Count ratio, timeout,
			// autocalibration and dimensions do not affect equality. Two unset (null) values count
			// as equal.
			bool result = true;
			ArrayDetails other = obj as ArrayDetails;

			if ( other == null )
			{
				result = false;
			}
			if ( other != null && other.ArrayType != ArrayType ) result = false;
			if ( other != null && other.PrimaryDirection != PrimaryDirection ) result = false;

			return result;
		}

		/// <summary>
		/// Generate a hashcode for this item. The value generated is the sum of the hashcodes of the two values stored.
		/// </summary>
		/// <returns>A 32-bit integer.</returns>
		public override int GetHashCode()
		{
			// Uses the same two values as Equals, and an unset value hashes as 0. The values are
			// read live, so the hash changes when the settings change. Do not use the object as a
			// dictionary key while it is being edited.
			return ArrayType.GetHashCode() + PrimaryDirection.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Build a new ArrayDetails.
		/// </summary>
		public ArrayDetails()
		{
		}
	}
}
