using System;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	///<summary>
	/// Provides a number of legacy-friendly extensions that extend existing types with new functionality without changing the original types.
	///</summary>
	public static class ArrayDetailsExtensions
	{
		const int UndefinedDirection = -1;

		///<summary>
		/// Calculate the Direction for the flow instance, based on the number of flow instances and the type of sensor configured.
		///</summary>
		///<param name="arrayDetails">The details to draw conclusions from.</param>
		///<param name="flowNumber">The current flow number</param>
		///<exception cref="System.ArgumentOutOfRangeException">The setup's array type is not a valid enumeration type.</exception>
		///<returns>An nominally unsigned short from 0 to 359, indicating the direction of travel of traffic.</returns>
		public static int DirectionForFlow( this ArrayDetails arrayDetails, int flowNumber )
		{
			// An unset or -1 direction returns -1 without checking the array type.
			if ( arrayDetails.PrimaryDirection == null || arrayDetails.PrimaryDirection == UndefinedDirection )
				return UndefinedDirection;

			int primaryDirection = (int) arrayDetails.PrimaryDirection;
			int result = primaryDirection;

			// An unset ArrayType becomes default(ADRSensorArrayType) before the switch.
			switch ( arrayDetails.ArrayType.GetValueOrDefault() )
			{
				case ADRSensorArrayType.Single:
				case ADRSensorArrayType.SingleHorz:
				case ADRSensorArrayType.SingleVert:
				case ADRSensorArrayType.Other:
					break;
				case ADRSensorArrayType.Pair:
				case ADRSensorArrayType.XIntX:
				case ADRSensorArrayType.TwinPairHorz:
				case ADRSensorArrayType.TwinPairVert:
				case ADRSensorArrayType.RangedPairHorz:
				case ADRSensorArrayType.RangedPairVert:
				case ADRSensorArrayType.RangedPair:
				case ADRSensorArrayType.Triple:
				case ADRSensorArrayType.XIntX2:
				case ADRSensorArrayType.Quad:
				case ADRSensorArrayType.Quint:
				case ADRSensorArrayType.Sext:
				case ADRSensorArrayType.Sept:
				case ADRSensorArrayType.Oct:
				case ADRSensorArrayType.Nonet:
				case ADRSensorArrayType.Dectet:
				case ADRSensorArrayType.Hendectet:
				case ADRSensorArrayType.Dodectet:
				case ADRSensorArrayType.TetTwinPairHorz:
				case ADRSensorArrayType.OctTwin:
				case ADRSensorArrayType.TetXIntX2:
				case ADRSensorArrayType.TetRange:
				case ADRSensorArrayType.TetAV:
				case ADRSensorArrayType.TetAC:
					// Odd flows run opposite to the primary direction. For example, primary 270
					// gives 90 for flow 1 and 270 for flows 0 and 2. A negative odd flowNumber has
					// remainder -1, so it is not reversed.
					if ( ( flowNumber % 2 == 1 ) )
					{
						result = ( primaryDirection + 180 ) % 360;
					}
					break;
				case ADRSensorArrayType.NotConfigured:
					break;
				default:
					// Array types not listed here throw, so each new array type needs a case in
					// this switch.
					throw new ArgumentOutOfRangeException();
			}

			return result;
		}
	}
}
