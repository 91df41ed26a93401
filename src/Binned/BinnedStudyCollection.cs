/*
 * Holds an ordered list of binned studies that reports BinnedStudy's properties through ITypedList
 * for data binding, and finds either the first study holding every requested heading type or the
 * study with the most headings matching any requested type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    public sealed class BinnedStudyCollection : List<BinnedStudy>, System.ComponentModel.ITypedList
    {

        #region ITypedList Members

        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return "Studies";
        }

        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return System.ComponentModel.TypeDescriptor.GetProperties(typeof(BinnedStudy));
        }

        #endregion


        public int FirstStudyWithDataFor(BinnedStudyHeadingType first, BinnedStudyHeadingType second = BinnedStudyHeadingType.None, BinnedStudyHeadingType third = BinnedStudyHeadingType.None)
        {
            // Returns -1 when no study qualifies; None as second or third skips that test, but
            // None as first never matches, because HeadingIndexFor returns -1 for it.
            return FindIndex(0, p =>
                p.HeadingIndexFor(first) >= 0 &&
                (second == BinnedStudyHeadingType.None || p.HeadingIndexFor(second) >= 0) &&
                (third == BinnedStudyHeadingType.None || p.HeadingIndexFor(third) >= 0)
           );
        }

        public int? BestMatchFor(params BinnedStudyHeadingType[] headings)
        {
            int? retval = null;
            var score = 0;

            for (var x = 0; x < this.Count; x++)
            {
                var study = this[x];
                var matchCount = study.Headings.Count(p => headings.Any(h => p.Type == h));

                // The strict comparison keeps the earliest study on ties, and null comes back when
                // the list is empty or no heading matches.
                if (matchCount > score)
                {
                    retval = x;
                    score = matchCount;
                }
            }
            return retval;
        }
    }
}
