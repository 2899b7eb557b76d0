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
        /// The view type for a model type, or null.
        /// </summary>
        public static Type LocateTypeForModelType(Type modelType)
        {
            var viewName = TransformName(modelType.FullName);
            var assemblies = new List<Assembly> { modelType.Assembly };
            assemblies.AddRange(AssemblySource.Instance);
            foreach (var assembly in assemblies.Distinct())
            {
                var viewType = assembly.GetType(viewName, false);
                if (viewType != null && typeof(UIElement).IsAssignableFrom(viewType) && !viewType.IsAbstract)
                {
                    return viewType;
                }
            }
            return null;
        }

        /// <summary>
        /// A new view for the model, of the type found by name, else a TextBlock saying none was found.
        /// </summary>
        public static UIElement LocateForModel(object model)
        {
            var viewType = LocateTypeForModelType(model.GetType());
            if (viewType == null)
            {
                return new TextBlock { Text = "Cannot find view for " + model.GetType().FullName + "." };
            }
            return (UIElement)Activator.CreateInstance(viewType);
        }
    }
}
