/*
 * Immutable description of a flow: the sensor array type, the array number and the flow within
 * that array, all set once by the constructor.
 */
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class FlowDetails
    {
        public FlowDetails(ADRSensorArrayType arrayType, int arrayNumber, int flowWithinArray)
        {
            ArrayType = arrayType;
            ArrayNumber = arrayNumber;
            FlowWithinArray = flowWithinArray;
        }
            
        public ADRSensorArrayType ArrayType {get;private set;}
        
        public int ArrayNumber { get; private set; }

        public int FlowWithinArray { get; private set; }
    }
}
