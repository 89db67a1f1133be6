/*
 * Holds the culture for DlgMisc's localized resources and reloads the language dictionaries
 * through LanguageResourceManager whenever that culture changes. ReadResourceDLL must run first,
 * because it creates the manager and, outside design time, sets German, which triggers the first
 * load through the setter.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using MVShared.Model;
using MVShared.MView.Helper;

namespace DlgMisc.Shared.MView
{
    public class DlgMiscVMFactory
    {
        public CultureInfo CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                // Setting an equal culture does nothing, so dictionaries are read only on an
                // actual change; the first set always loads, because the field starts null.
                if (!value.Equals(_currentLanguage))
                {
                    _currentLanguage = value;
                    LanguageResourceManager.ReadLanguageDicts(_currentLanguage, "DlgMiscLoc");
                }
            }
        }

        private CultureInfo _currentLanguage;

        public LanguageResourceManager<DlgMiscResourceContainer> LanguageResourceManager { get; private set; }

        public void ReadResourceDLL()
        {
            LanguageResourceManager = new LanguageResourceManager<DlgMiscResourceContainer>();
            
            if (!HelperDesignTime.IsInDesignTime)
            {
                CurrentLanguage = new CultureInfo("de", false);
                
             }
        }
    }
}
