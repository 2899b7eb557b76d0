/*
 * Provides an edit / OK / cancel strip that takes a RollbackObject snapshot of CommandParameter
 * and can call rollback on it. Edit_Click turns Editable on and takes the snapshot. OK_Click turns
 * it off, writes the changes to the console and takes a fresh snapshot. Cancel_Click, and
 * unloading, turn it off and call rollback. The Editable change callback swaps which buttons are
 * visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlreTraUtils;

namespace Controls
{
    public partial class EditBar : UserControl
    {
        /// <summary>
        /// Holds the RollbackObject from the latest createRollback call; it stays null until a
        /// snapshot is taken with a non-null CommandParameter, and cancelling never clears it.
        /// </summary>
        private RollbackObject _rollback;

        public EditBar()
        {
            InitializeComponent();
            this.Unloaded += EditBar_Unloaded;
        }

        private void EditBar_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading goes through the same path as the cancel button, including the rollback
            // call on any snapshot.
            Cancel_Click(null, null);
        }

        public static readonly DependencyProperty EditableProperty = DependencyProperty.Register("Editable", typeof(bool), typeof(EditBar), new PropertyMetadata(false, onEditableChanged));
        public bool Editable
        {
            get { return (bool)GetValue(EditableProperty); }
            set { SetValue(EditableProperty, value); }
        }

        /// <summary>
        /// Runs only when Editable actually changes; true shows ok and cancel and hides edit, false
        /// does the reverse.
        /// </summary>
        private static void onEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editBar = d as EditBar;
            if ((bool)e.NewValue)
            {
                editBar.edit.Visibility = System.Windows.Visibility.Collapsed;
                editBar.ok.Visibility = System.Windows.Visibility.Visible;
                editBar.cancel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                editBar.edit.Visibility = System.Windows.Visibility.Visible;
                editBar.ok.Visibility = System.Windows.Visibility.Collapsed;
                editBar.cancel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(EditBar), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// The object that createRollback snapshots and whose display name prefixes the change log
        /// written by OK_Click.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(EditBar), new PropertyMetadata(null));
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(EditBar), new PropertyMetadata(null));
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            Editable = true;
            createRollback();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Editable = false;
            if (_rollback != null)
            {
                Console.WriteLine(AlreTraUtils.ExtensionFunction.GetDisplayName(CommandParameter) + _rollback.GetChanges());
            }
            // Taking a new snapshot after OK means a later cancel, including the one on unload,
            // calls rollback on an object taken at this OK rather than the one taken at Edit.
            createRollback();
        }

        /// <summary>
        /// 未保存就取消,则取消所有修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Editable = false;
            if (_rollback != null)
            {
                _rollback.rollback();
            }
        }

        private void createRollback()
        {
            // With no CommandParameter, any earlier _rollback is kept unchanged.
            if (CommandParameter != null)
            {
                _rollback = new RollbackObject(CommandParameter);
            }
        }

    }
}
