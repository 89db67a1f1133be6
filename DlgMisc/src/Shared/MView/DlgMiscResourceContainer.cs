/*
 * Declares the resource dictionaries for the three DlgMisc dialogs and maps each PageIDDlgMisc
 * value, as an int, to the name of the matching property. The strings are the property names
 * verbatim, and nothing here keeps the two in step.
 */
using System.Collections.Generic;
using System.Windows;
using MVShared.MView.Helper;

namespace DlgMisc.Shared.MView
{
    public class DlgMiscResourceContainer : BaseLanguageResourceContainer
    {
        #region Properties

        public ResourceDictionary DlgErrorMessage { get; private set; }
        public ResourceDictionary DlgProgress { get; private set; }
        public ResourceDictionary DlgTProgress { get; private set; }
        public Dictionary<int, string> Enum2PropNameTranslation;

        #endregion Properties

        public DlgMiscResourceContainer()
        {
            Enum2PropNameTranslation = new Dictionary<int, string>();

            // Dictionary.Add throws on a duplicate key, so each page ID can appear only once;
            // nothing is left unmapped.
            Enum2PropNameTranslation.Add((int) PageIDDlgMisc.ErrorMessage, "DlgErrorMessage");
            Enum2PropNameTranslation.Add((int) PageIDDlgMisc.Progress, "DlgProgress");
            Enum2PropNameTranslation.Add((int)PageIDDlgMisc.TProgress, "DlgTProgress");
        }
    }

   
}
