/*
 * Fills a selector from an enum type set in the attached Enum property. Each enum value becomes a
 * pair of the value and its display name. The selector shows Value and selects by Key, so
 * SelectedValue holds the enum value itself.
 */
using AlreTraUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Attach
{
    public class EnumOptions
    {
        public static readonly DependencyProperty EnumProperty =
            DependencyProperty.RegisterAttached("Enum", typeof(Type), typeof(EnumOptions), new PropertyMetadata(null, OnEnumChanged));

        public static Type GetEnum(DependencyObject target)
        {
            return (Type)target.GetValue(EnumProperty);
        }

        public static void SetEnum(DependencyObject target, Type value)
        {
            target.SetValue(EnumProperty, value);
        }

        private static void OnEnumChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var combo = sender as Selector;

            // Non-selector targets and a cleared Enum are ignored, and the items already there
            // stay.
            if (combo != null && e.NewValue != null)
            {
                combo.ItemsSource = EnumToList(e.NewValue as Type);
                combo.DisplayMemberPath = "Value";
                combo.SelectedValuePath = "Key";
            }
        }

        public static List<KeyValuePair<Enum, string>> EnumToList(Type t)
        {
            var list = new List<KeyValuePair<Enum, string>>();

            // Entries keep the order in which Enum.GetValues returns the values.
            foreach (Enum r in Enum.GetValues(t).Cast<Enum>())
            {
                list.Add(new KeyValuePair<Enum, string>(r, r.GetDisplayName()));
            }

            return list;
        }
    }
}
