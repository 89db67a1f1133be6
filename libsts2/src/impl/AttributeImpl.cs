namespace com.brirenix.idm.sts.library.impl
{
    /// <summary>
    /// Attribute data held by write-only properties and read back through the Attribute getter
    /// methods. Unset fields read as null.
    /// </summary>
    class AttributeImpl : Attribute
    {
        private string name;
        private string nameFormat;
        private string value;

        public string Name
        {
            set { this.name = value; }
        }

        public string NameFormat
        {
            set { this.nameFormat = value; }
        }

        public string Value
        {
            set { this.value = value; }
        }

        public string GetName()
        {
            return this.name;
        }

        public string GetNameFormat()
        {
            return this.nameFormat;
        }

        public string GetValue()
        {
            return this.value;
        }
    }
}
