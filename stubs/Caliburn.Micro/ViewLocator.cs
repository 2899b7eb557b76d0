// Stand-in for Caliburn.Micro 1.x (not served): finds and creates the view of a view model by name
// (X.ViewModels.FooViewModel -> X.Views.FooView), looking in the model's assembly and AssemblySource.Instance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        /// <summary>
        /// The view type name for a model type name.
        /// </summary>
        public static string TransformName(string modelTypeName)
        {
            var name = modelTypeName.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("ViewModel", StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - "Model".Length);
            }
            return name;
        }

        /// <summary>
        /// The view type for a model type (its base types are tried in turn), or null.
        /// </summary>
        public static Type LocateTypeForModelType(Type modelType)
        {
            for (var type = modelType; type != null && type != typeof(object); type = type.BaseType)
            {
                var viewName = TransformName(type.FullName);
                if (viewName == type.FullName)
                {
                    continue;
                }
                var assemblies = new List<Assembly> { type.Assembly, modelType.Assembly };
                assemblies.AddRange(AssemblySource.Instance);
                foreach (var assembly in assemblies.Distinct())
                {
                    var viewType = assembly.GetType(viewName, false);
                    if (viewType != null && typeof(UIElement).IsAssignableFrom(viewType) && !viewType.IsAbstract)
                    {
                        return viewType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The view for the model: the one the model already has (unless it is a window, which cannot
        /// be shown twice), else a new instance of the type found by name, else a TextBlock saying none
        /// was found.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            var viewAware = model as IViewAware;
            if (viewAware != null)
            {
                var existing = viewAware.GetView(context) as UIElement;
                if (existing != null && !(existing is Window))
                {
                    return existing;
                }
            }
            var viewType = LocateTypeForModelType(model.GetType());
            if (viewType == null)
            {
                return new TextBlock { Text = "Cannot find view for " + model.GetType().FullName + "." };
            }
            return (UIElement)Activator.CreateInstance(viewType);
        }
    }
}
