// Stand-in for Caliburn.Micro 1.x (not served): the Message.Attach attached property. Forms understood:
//   "M"                                   Click (of a button or menu item) runs method M
//   "[Event E] = [Action M(a, b)]"        event E runs method M with arguments
//   "[Event E] = [Action P = DataContext]" event E sets property P of the target to the element's DataContext
// several joined by ';'. Arguments: $source, $eventArgs, an element's name (that element) or
// name.Property (a property path read from it).
// The target is the nearest DataContext up the tree (logical or visual parents, an item container's
// ItemsControl, a ContextMenu's PlacementTarget) that has the method or property. A method M whose target
// has a CanM property runs, and its element is enabled, only while CanM is true.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Expression = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "Triggers", typeof(List<ActionTrigger>), typeof(Message), new PropertyMetadata(null));

        private static readonly Regex LongForm = new Regex(
            @"^\[\s*Event\s+(?<event>\w+)\s*\]\s*=\s*\[\s*Action\s+(?<action>.*)\]$", RegexOptions.Singleline);

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            var element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }
            var old = (List<ActionTrigger>)d.GetValue(TriggersProperty);
            if (old != null)
            {
                old.ForEach(t => t.Detach());
            }
            var triggers = Parse(element, (string)e.NewValue);
            d.SetValue(TriggersProperty, triggers);
        }

        private static List<ActionTrigger> Parse(FrameworkElement element, string text)
        {
            var triggers = new List<ActionTrigger>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return triggers;
            }
            foreach (var part in Split(text, ';'))
            {
                var trimmed = part.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }
                string eventName;
                string actionText;
                var match = LongForm.Match(trimmed);
                if (match.Success)
                {
                    eventName = match.Groups["event"].Value;
                    actionText = match.Groups["action"].Value.Trim();
                }
                else
                {
                    // The short form always attaches to Click here, whatever the element's type.
                    // Caliburn instead takes the default event for the element's type from its
                    // conventions.
                    eventName = "Click";
                    actionText = trimmed;
                }
                triggers.Add(new ActionTrigger(element, eventName, ActionMessage.Parse(actionText)));
            }
            return triggers;
        }

        /// <summary>
        /// Splits at the separator where it is outside parentheses and brackets.
        /// </summary>
        internal static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            var depth = 0;
            foreach (var c in text)
            {
                if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == ')' || c == ']')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }

    /// <summary>
    /// One parsed action: a method with its argument texts, or a property to set from a source.
    /// </summary>
    internal class ActionMessage
    {
        private static readonly Regex PropertyForm = new Regex(@"^(?<name>\w+)\s*=\s*(?<source>[^()]+)$");
        private static readonly Regex MethodForm = new Regex(@"^(?<name>\w+)\s*(\((?<args>.*)\))?$", RegexOptions.Singleline);

        public string Name { get; private set; }

        public bool IsProperty { get; private set; }

        public List<string> Arguments { get; private set; }

        public static ActionMessage Parse(string text)
        {
            var property = PropertyForm.Match(text);
            if (property.Success)
            {
                return new ActionMessage
                {
                    Name = property.Groups["name"].Value,
                    IsProperty = true,
                    Arguments = new List<string> { property.Groups["source"].Value.Trim() }
                };
            }
            var method = MethodForm.Match(text);
            if (!method.Success)
            {
                throw new ArgumentException("Cannot parse the action \"" + text + "\".");
            }
            var args = method.Groups["args"].Success && method.Groups["args"].Value.Trim().Length > 0
                ? Message.Split(method.Groups["args"].Value, ',').Select(a => a.Trim()).ToList()
                : new List<string>();
            return new ActionMessage { Name = method.Groups["name"].Value, Arguments = args };
        }

        /// <summary>
        /// Whether the object has this action's method or property.
        /// </summary>
        public bool IsHandledBy(object target)
        {
            if (IsProperty)
            {
                var property = target.GetType().GetProperty(Name, BindingFlags.Public | BindingFlags.Instance);
                return property != null && property.CanWrite;
            }
            return FindMethod(target.GetType()) != null;
        }

        public MethodInfo FindMethod(Type type)
        {
            var candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == Name && !m.IsGenericMethodDefinition)
                .ToList();
            return candidates.FirstOrDefault(m => m.GetParameters().Length == Arguments.Count)
                ?? candidates.FirstOrDefault();
        }

        /// <summary>
        /// The CanName property of the target, if it has one.
        /// </summary>
        public PropertyInfo FindGuard(object target)
        {
            if (IsProperty)
            {
                return null;
            }
            var guard = target.GetType().GetProperty("Can" + Name, BindingFlags.Public | BindingFlags.Instance);
            return guard != null && guard.PropertyType == typeof(bool) && guard.CanRead ? guard : null;
        }
    }

    /// <summary>
    /// Runs an action when an event of the element fires, and keeps the element's IsEnabled in step with
    /// the action's guard.
    /// </summary>
    internal class ActionTrigger
    {
        private readonly FrameworkElement _element;
        private readonly ActionMessage _message;
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private INotifyPropertyChanged _guardSource;
        private PropertyInfo _guard;

        public ActionTrigger(FrameworkElement element, string eventName, ActionMessage message)
        {
            _element = element;
            _message = message;
            _event = FindEvent(element.GetType(), eventName);
            if (_event == null)
            {
                throw new ArgumentException("Message.Attach: " + element.GetType().Name + " has no event " + eventName + ".");
            }
            _handler = CreateHandler(_event.EventHandlerType);
            _event.AddEventHandler(element, _handler);

            if (!_message.IsProperty)
            {
                _element.Loaded += OnLoaded;
                _element.Unloaded += OnUnloaded;
                _element.DataContextChanged += OnDataContextChanged;
                if (_element.IsLoaded)
                {
                    UpdateGuard();
                }
            }
        }

        public void Detach()
        {
            _event.RemoveEventHandler(_element, _handler);
            _element.Loaded -= OnLoaded;
            _element.Unloaded -= OnUnloaded;
            _element.DataContextChanged -= OnDataContextChanged;
            ReleaseGuard();
        }

        private static EventInfo FindEvent(Type type, string name)
        {
            // The most derived declaration wins (a control may hide a base event with "new").
            for (var t = type; t != null; t = t.BaseType)
            {
                var info = t.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    return info;
                }
            }
            return null;
        }

        private Delegate CreateHandler(Type handlerType)
        {
            var invoke = handlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var eventArgs = parameters.Length > 1
                ? (Expression)Expression.Convert(parameters[parameters.Length - 1], typeof(object))
                : Expression.Constant(null, typeof(object));
            var body = Expression.Call(Expression.Constant(this), typeof(ActionTrigger).GetMethod("OnEvent"), eventArgs);
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }

        public void OnEvent(object eventArgs)
        {
            // Click bubbles from a sub-menu item to its parents: only the clicked item's action runs.
            var routed = eventArgs as RoutedEventArgs;
            if (_element is MenuItem && routed != null && routed.OriginalSource is MenuItem && routed.OriginalSource != _element)
            {
                return;
            }
            var target = FindTarget();
            if (target == null)
            {
                // Caliburn throws by default when no target is found for a method. This stub only
                // writes a trace warning and skips the action.
                Trace.TraceWarning("Message.Attach: no target found for " + _message.Name + " on " + _element.GetType().Name + ".");
                return;
            }

            if (_message.IsProperty)
            {
                var property = target.GetType().GetProperty(_message.Name, BindingFlags.Public | BindingFlags.Instance);
                property.SetValue(target, MessageBinder.CoerceValue(property.PropertyType, Evaluate(_message.Arguments[0], eventArgs)), null);
                return;
            }

            var guard = _message.FindGuard(target);
            if (guard != null && !(bool)guard.GetValue(target, null))
            {
                return;
            }

            var method = _message.FindMethod(target.GetType());
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var value = i < _message.Arguments.Count ? Evaluate(_message.Arguments[i], eventArgs) : null;
                values[i] = MessageBinder.CoerceValue(parameters[i].ParameterType, value);
            }
            try
            {
                method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// The value of an argument text.
        /// </summary>
        private object Evaluate(string text, object eventArgs)
        {
            switch (text.ToLowerInvariant())
            {
                case "$source":
                    return _element;
                case "$eventargs":
                    return eventArgs;
                // Only $source, $eventArgs and a bare DataContext are special here, in any case.
                // Caliburn's $dataContext, $view and $executionContext are not recognised: they
                // fail FindNamed's name test and evaluate to null.
                case "datacontext":
                    return _element.DataContext;
            }
            // An element name gives the element itself here. Caliburn instead passes the value of
            // that element's default property, such as a TextBox's Text. A literal such as 5 or
            // 'text' fails the name test and gives null, whereas Caliburn passes the literal
            // value.
            var named = FindNamed(text);
            if (named == null && text.IndexOf('.') > 0)
            {
                // "element.Property.Property": a property path read from the named element.
                var steps = text.Split('.');
                object value = FindNamed(steps[0]);
                for (var i = 1; value != null && i < steps.Length; i++)
                {
                    var property = value.GetType().GetProperty(steps[i], BindingFlags.Public | BindingFlags.Instance);
                    value = property == null ? null : property.GetValue(value, null);
                }
                named = value;
            }
            return named;
        }

        /// <summary>
        /// The element of that name in the namescopes up the tree, or null.
        /// </summary>
        private object FindNamed(string name)
        {
            if (!Regex.IsMatch(name, @"^[A-Za-z_]\w*$"))
            {
                return null;
            }
            for (var node = (DependencyObject)_element; node != null; node = ParentOf(node))
            {
                var fe = node as FrameworkElement;
                if (fe != null)
                {
                    var found = fe.FindName(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The nearest DataContext up the tree that has the action's method or property.
        /// </summary>
        private object FindTarget()
        {
            object checkedContext = null;
            for (var node = (DependencyObject)_element; node != null; node = ParentOf(node))
            {
                var fe = node as FrameworkElement;
                var context = fe != null ? fe.DataContext : null;
                if (context == null || ReferenceEquals(context, checkedContext))
                {
                    continue;
                }
                checkedContext = context;
                if (_message.IsHandledBy(context))
                {
                    return context;
                }
            }
            return null;
        }

        private static DependencyObject ParentOf(DependencyObject node)
        {
            var contextMenu = node as ContextMenu;
            if (contextMenu != null && contextMenu.PlacementTarget != null)
            {
                return contextMenu.PlacementTarget;
            }
            var owner = ItemsControl.ItemsControlFromItemContainer(node);
            if (owner != null)
            {
                return owner;
            }
            var logical = LogicalTreeHelper.GetParent(node);
            if (logical != null)
            {
                return logical;
            }
            if (node is Visual)
            {
                return VisualTreeHelper.GetParent(node);
            }
            return null;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateGuard();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ReleaseGuard();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_element.IsLoaded)
            {
                UpdateGuard();
            }
        }

        /// <summary>
        /// Finds the target again, listens to its guard property, and applies the guard now.
        /// </summary>
        private void UpdateGuard()
        {
            ReleaseGuard();
            var target = FindTarget();
            if (target == null)
            {
                return;
            }
            _guard = _message.FindGuard(target);
            if (_guard == null)
            {
                return;
            }
            _guardSource = target as INotifyPropertyChanged;
            if (_guardSource != null)
            {
                _guardSource.PropertyChanged += OnTargetPropertyChanged;
            }
            ApplyGuard(target);
        }

        private void ReleaseGuard()
        {
            if (_guardSource != null)
            {
                _guardSource.PropertyChanged -= OnTargetPropertyChanged;
            }
            _guardSource = null;
            _guard = null;
        }

        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_guard != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _guard.Name))
            {
                ApplyGuard(sender);
            }
        }

        private void ApplyGuard(object target)
        {
            var guard = _guard;
            if (guard == null)
            {
                return;
            }
            var enabled = (bool)guard.GetValue(target, null);
            if (_element.Dispatcher.CheckAccess())
            {
                _element.IsEnabled = enabled;
            }
            else
            {
                _element.Dispatcher.BeginInvoke(new System.Action(() => _element.IsEnabled = enabled));
            }
        }
    }
}
