/*
 * Holds four string values of a subject: confirmation, format, name and realm. They are filled in
 * through write-only properties and read back through the Get methods. A value that was never set
 * comes back as null, and no value is checked or converted. String and string name the same type
 * here.
 */
using System;


namespace com.brirenix.idm.sts.library.impl
{
    class SubjectImpl:Subject
    {
        private string confirmation;
        private string format;
        private string name;
        private string realm;

        public String Confirmation
        {
            set { this.confirmation = value; }
        }
        public String Format
        {
            set { this.format = value; }
        }

        public string Name
        {
            set { this.name = value; }
        }

        public string Realm
        {
            set { this.realm = value; }
        }

        public string GetName()
        {
            return this.name;
        }

        public string GetFormat()
        {
           return this.format;
        }

        public string GetRealm()
        {
            return this.realm;
        }

        public string GetConfirmation()
        {
            return this.confirmation;
        }
    }
}
