using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace MVShared.MView.Helper
{
    /// <summary>
    /// Holds one resource dictionary of localized texts per dialog, each in a property of its own.
    /// </summary>
    public abstract class BaseLanguageResourceContainer
    {
    }

    /// <summary>
    /// Reads the dictionaries of a container for a language and puts them into windows' resources.
    /// </summary>
    public class LanguageResourceManager<T> where T : BaseLanguageResourceContainer, new()
    {
        private T _container = new T();

        /// <summary>
        /// Loads each dictionary property P of the container from the XAML resource "FOLDER/LANGUAGE/P.xaml" of the
        /// container's assembly, for example DlgMiscLoc/de/DlgTProgress.xaml.
        /// </summary>
        public void ReadLanguageDicts(CultureInfo language, string folder)
        {
            var container = new T();
            string assembly = typeof(T).Assembly.GetName().Name;
            foreach (PropertyInfo property in DictionaryProperties())
            {
                var uri = new Uri(string.Format("/{0};component/{1}/{2}/{3}.xaml", assembly, folder, language.TwoLetterISOLanguageName, property.Name), UriKind.Relative);
                property.SetValue(container, (ResourceDictionary)Application.LoadComponent(uri));
            }
            _container = container;
        }

        /// <summary>
        /// Puts the dictionaries of the current language into the collection in place of any of this manager.
        /// </summary>
        public void ChangeResourceDict(Collection<ResourceDictionary> dictionaries)
        {
            foreach (ResourceDictionary old in dictionaries.Where(d => d.Contains(typeof(T))).ToList())
            {
                dictionaries.Remove(old);
            }
            foreach (PropertyInfo property in DictionaryProperties())
            {
                var dictionary = (ResourceDictionary)property.GetValue(_container);
                if (dictionary != null)
                {
                    dictionary[typeof(T)] = property.Name;
                    dictionaries.Add(dictionary);
                }
            }
        }

        private static PropertyInfo[] DictionaryProperties()
        {
            return typeof(T).GetProperties().Where(p => p.PropertyType == typeof(ResourceDictionary)).ToArray();
        }
    }

    public static class HelperDesignTime
    {
        public static bool IsInDesignTime
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }
    }
}
