namespace MWindowsFormsHlp.AAK
{
    /// <summary>
    /// The numeric values are fixed; 1 is not used.
    /// </summary>
    public enum AAKState
    {
        Unknown=0,
        AakLogin=2,
        // 'Systemfehler': Beim Versuch der Konfigurierung wurde ein AAL - Login
        // ausgeloest. Da es zu einem Systemfehler kam, schlug das AAK - Login fehl
        AakInvalidUserData=3,
        // 'Eingegebene Benutzerdaten nicht korrekt'. Beim Versuch der Konfigurierung
        // wurde ein AAK - Login ausgeloest, dabei fuer Benutzer/Passwort falsche
        // Daten eingegeben.
        AakCompletedSuccesfully=4,
        // 'Konfigurierung erfolgreich abgeschlossen'
        AakCompletedWithErrors=5,
        // 'Konfigurierung mit Fehlern abgeschlossen'
        AakAlreadyConfigured=6,
        // 'System bereits konfiguriert'. Beim Versuch der Konfigurierung wurde ein AAL - Login
        // ausgeloest. Dabei wurde festgestellt, dass die Schnittstelle bereits konfiguriert war.
        AakAuthenticationFailed=7,
        // 'Authentifizierung fehlgeschlagen'. Beim Versuch der Konfigurierung wurde ein AAL - Login
        // ausgeloest, dabei wurde das AAK - Login abgewiesen.
        AakInProgress=8,
        // 'Konfiguration wird gerade gerade ausgeführt'. Beim Versuch der Konfigurierung wurde ein AAL - Login
        // ausgeloest, dabei wurde bereits eine Konfiguration ausgeführt.
        AakRdmSystemError=9,
        InternalServerError=10,
    };

}
