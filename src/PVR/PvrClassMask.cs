/*
 * Reads, writes and prints a four-byte class mask for each sensor array, stored as one
 * BYTEFieldArray per array and keyed from zero. The constructor fixes the array count and reads at
 * once, so every stream passed to Read or Write is laid out as that many four-byte groups in array
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrClassMask : IBinaryData
    {
        public Dictionary<int, BYTEFieldArray> Classes { get; private set; }

        private readonly int _numberOfArrays = 0;

        public PvrClassMask(Stream input, int numberOfArrays)
        {
            _numberOfArrays = numberOfArrays;
            Classes = new Dictionary<int, BYTEFieldArray>();
            Read(input);
        }

        public void Read(Stream input)
        {
            // Clearing first lets Read run again on the same instance without Add throwing on keys
            // already present.
            Classes.Clear();
            for (int array = 0; array < _numberOfArrays; ++array)
            {
                var classGroup = new BYTEFieldArray(4, $"Array {array + 1}");
                classGroup.Read(input);
                Classes.Add(array, classGroup);
            }
        }

        public bool Write(Stream output)
        {
            for (int array = 0; array < _numberOfArrays; ++array)
            {
                Classes[array].Write(output);
            }

            return true;
        }

        public override string ToString()
        {
            var writer = new StringWriter();

            writer.WriteLine(PvrClassMaskText.HeaderTitle);

            for (int i = 0; i < _numberOfArrays; ++i)
            {
                int classMask = 0x00;
                for (byte j = 0; j < 4; j++)
                    classMask |= Classes[i][j].Val << ((3 - j) * 8);

                writer.Write(PvrClassMaskText.MaskFieldFormat, classMask);
                writer.WriteLine(PvrClassMaskText.DescriptionFieldFormat, (i + 1), _numberOfArrays);
            }

            return writer.ToString().Trim();
        }
    }
}
