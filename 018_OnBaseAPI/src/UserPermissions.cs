/*
 * Holds six per-user flags: creating and viewing revisions, creating and viewing versions,
 * creating documents and reindexing. All six are set once through the constructor, in that order.
 */
namespace OnBaseAPI
{
	public class UserPermissions
	{

        public bool canCreateRevision { get; private set; }
        public bool canViewRevision { get; private set; }
        public bool canCreateVersion { get; private set; }
        public bool canViewVersion { get; private set; }
        public bool canCreateDocument { get; private set; }
        public bool canReindex { get; private set; }

		public UserPermissions(bool cRev, bool vr, 
			bool cVers, bool vv, bool dCrt, bool ri )
		{
			canCreateRevision=cRev;
			canViewRevision=vr;
			canCreateVersion=cVers;
			canViewVersion=vv;
			canCreateDocument=dCrt;
			canReindex=ri;
		}
	}
}
