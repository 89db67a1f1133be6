using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
namespace com.brirenix.idm.sts.library.STS {

	// CODEGEN: The namespace 'http://sts.idm.brirenix.com/schema/' is defined in multiple files with different XmlSchema.Id properties.  The XmlSchema.Id properties must be identical for types in the same namespace.
	[GeneratedCode("System.Xml", "2.0.50727.3082")]
	[Serializable()]
	[XmlType(Namespace="http://sts.idm.brirenix.com/schema/")]
	public enum SecurityTokenFormatId {
		
		/// <remarks/>
		saml20,
	}
}
