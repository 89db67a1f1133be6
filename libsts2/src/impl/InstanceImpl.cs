using System;

namespace com.brirenix.idm.sts.library.impl
{
	/// <summary>
	/// Encapsulates user specific information for a specific brirenix-dienst. User instances about the availability
    /// of brirenix dienste are returned as part of <see cref="com.brirenix.idm.sts.library.SecurityTokenService.Authenticate(System.String, System.String, System.String[])"/>.
	/// </summary>
	/// <since>1.8.0</since>
    /// <version>$LastChangedRevision: 2678 $</version>
    /// <see cref="com.brirenix.idm.sts.library.SecurityTokenService.Authenticate(System.String, System.String, System.String[])"/>
	public class InstanceImpl : Instance {

        String inid;
        String instanceType;

        /// <summary>
        /// These setters are write-only and protected, so subclasses may replace the values given
        /// to the constructor. The getters return whatever was set last, null included.
        /// </summary>
        protected String Inid {
            set { inid = value; }
        }

        protected String InstanceType {
            set { instanceType = value; }
        }

		public InstanceImpl(String inid, String instanceType) {
            this.inid = inid;
            this.instanceType = instanceType;		
        }

        /// <see cref="Instance.GetINID()"/>
		public String GetINID() {
			return inid;
		}

		/// <see cref="Instance.GetInstanceType()"/>
		public String GetInstanceType() {
			return instanceType;
		}
	}
}
