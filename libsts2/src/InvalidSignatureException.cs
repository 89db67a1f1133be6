namespace com.brirenix.idm.sts.library
{
	/// <summary>
	/// Has no message; the type alone signals the condition.
	/// </summary>
	public class InvalidSignatureException:STSException
	{
		// Zusammenfassung:
		//     Erzeugt eine neue Ausnahme.
		public InvalidSignatureException() { }
	}
}
