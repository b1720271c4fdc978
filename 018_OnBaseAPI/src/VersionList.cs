/*
 * Links a version ID to a revision ID and a file type ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnBaseAPI
{
    public class Version
    {
        public long vID { get; set; }
        public long rvID { get; set; }
        public long ftID { get; set; }

        public Version(long v, long r, long ft)
        {
            this.vID = v;
            this.rvID = r;
            this.ftID = ft;
        }
    }

    public class VersionList : List<Version>
    {
        public int LastIndexOr0
        {
            // Gives the index of the last item, or 0 for one item or none. For example, 3 items
            // give 2.
            get { return (this.Count <= 1) ? 0 : (this.Count - 1); } 
        }
    };
}
