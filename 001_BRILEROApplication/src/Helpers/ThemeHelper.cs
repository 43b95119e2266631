/*
 * An attached Theme property holds a resource-dictionary URI. Setting it on a framework element
 * loads that dictionary and inserts it first in the element's merged dictionaries, then removes
 * one other merged dictionary so the earlier theme is replaced. On other object types the value is
 * stored but nothing is applied.
 */
using System;
using System.Windows;

namespace BRILERO.Application.Helpers
{
    public class ThemeHelper : DependencyObject
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(Uri), typeof(ThemeHelper), 
            new UIPropertyMetadata(null, OnThemeChanged));

        public static Uri GetTheme(DependencyObject obj)
        {
            return (Uri)obj.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject obj, Uri value)
        {
            obj.SetValue(ThemeProperty, value);
        }

        private static void OnThemeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement)
            {
                ApplyTheme(obj as FrameworkElement, GetTheme(obj));
            }
        }

        /// <summary>
        /// When a dictionary is inserted at index 0, the loop skips it and removes the one that was
        /// first before. With a null URI nothing is inserted, so the current first dictionary is
        /// removed. Leaving the loop right after Remove keeps the enumerator from running over a
        /// changed collection.
        /// </summary>
        private static void ApplyTheme(FrameworkElement targetElement, Uri dictionaryUri)
        {
            if (targetElement == null)
                return;

            ResourceDictionary dictionary = null;
            if (dictionaryUri != null)
            {
                dictionary = new ResourceDictionary();
                dictionary.Source = dictionaryUri;

                targetElement.Resources.MergedDictionaries.Insert(0, dictionary);
            }

            foreach (var item in targetElement.Resources.MergedDictionaries)
            {
                if (dictionary != item)
                {
                    targetElement.Resources.MergedDictionaries.Remove(item);
                    break;
                }
            }
        }
    }
}
