/*
 * Pairs a revision ID with the list of file types stored in that revision. RevisionList is a plain
 * list of them.
 */
using System.Collections.Generic;

namespace OnBaseAPI
{
    public class Revision
    {
        public long rvID { get; private set; }
        public FileTypeList ftList { get; private set; }

        public Revision(long id, FileTypeList ftl)
        {
            rvID = id;
            ftList = ftl;
        }

    }

    public class RevisionList : List<Revision>{}

}
