/*
 * Shows a ServiceInfo taken from the DataContext and lets the user switch between a read-only
 * state and an editing state using the edit, ok and cancel buttons. Starting an edit takes a
 * RollbackObject snapshot of the bound object. Cancelling, unloading the control or changing the
 * DataContext restores the object from that snapshot and leaves edit mode. OK saves through
 * ServiceInfoStore and, if anything changed, records an OperateHistory entry. It then leaves edit
 * mode and takes a fresh snapshot.
 */
using System;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using Telerik.Windows.Controls;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraUI;
using AlreTraUtils;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class ServiceInfoEditView : UserControl
    {
        public ServiceInfoEditView()
        {
            this.InitializeComponent();

            DataContextChanged += new DependencyPropertyChangedEventHandler(View_DataContextChanged);
            Unloaded += new RoutedEventHandler(View_Unloaded);

            // Runs the handler once by hand so the fields and the edit button match the
            // DataContext present at construction; the handler ignores the event args.
            View_DataContextChanged(null, new DependencyPropertyChangedEventArgs());
        }

        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            // Undoes any unsaved edit on the old object and leaves edit mode before the reference
            // is replaced.
            Cancel_Click(null, null);
            // The snapshot of the previous object is dropped, so no later cancel or unload rolls it back again.
            _rollback = null;
            // A null DataContext or one of another type gives null here, which disables the edit
            // button below.
            _serviceInfo = DataContext as ServiceInfo;

            edit.IsEnabled = (_serviceInfo != null);
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Leaving the visual tree discards pending edits in the same way as pressing cancel.
            Cancel_Click(sender, e);
        }

        /// <summary>
        /// Snapshot taken on entering edit mode and after each successful save; null until the
        /// first edit of the current object.
        /// </summary>
        RollbackObject _rollback;
        ServiceInfo _serviceInfo;
        /// <summary>
        /// false 显示模式，true编辑模式
        /// </summary>
        public bool Editable
        {
            get { return (bool)GetValue(EditableProperty); }
            set { SetValue(EditableProperty, value); }
        }
        public static readonly DependencyProperty EditableProperty =
            DependencyProperty.Register("Editable",
                                        typeof(bool),
                                        typeof(ServiceInfoEditView),
                                        new PropertyMetadata(false, new PropertyChangedCallback(onEditableChanged)));

        /// <summary>
        /// The property system calls this only when the value actually changes, so Cancel_Click
        /// setting false while already false leaves ErrorMessage untouched.
        /// </summary>
        private static void onEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ServiceInfoEditView self = (d as ServiceInfoEditView);
            self.ErrorMessage = string.Empty;

            if ((bool)e.NewValue)
            {
                self.edit.Visibility = Visibility.Collapsed;
                self.ok.Visibility = Visibility.Visible;
                self.cancel.Visibility = Visibility.Visible;
            }
            else
            {
                self.edit.Visibility = Visibility.Visible;
                self.ok.Visibility = Visibility.Collapsed;
                self.cancel.Visibility = Visibility.Collapsed;
            }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage",
                                        typeof(string),
                                        typeof(ServiceInfoEditView),
                                        new PropertyMetadata(string.Empty));

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            Editable = true;
            // The snapshot is taken before the user can change anything, so it holds the values
            // shown in read-only mode.
            createRollback();
        }

        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            // The changes are read before the await, by comparing the current values with the
            // snapshot.
            string changes = _rollback.GetChanges();

            Result result = await ServiceInfoStore.Instance.Update(_serviceInfo);
            if (!result.IsSuccessed)
            {
                ErrorMessage = result.ErrorMessage;
                // On failure the view stays in edit mode with the snapshot intact, so the user can
                // retry or cancel to restore the earlier values.
                return;
            }

            // An empty change list means nothing differs from the snapshot, so no history entry is
            // written.
            if (!string.IsNullOrEmpty(changes))
            {
                OperateHistory history = new OperateHistory() { VehicleId = _serviceInfo.VehicleId, Title = "服务信息修改", Content = changes, OperateTime = DateTime.Now, Operator = Authentication.CurrentUser.FullName, OperateType = OperateType.VehicleBaseInfo };
                Result historyResult = await OperateHistoryStore.Instance.InsertOperatedHistory(history);
                if (!historyResult.IsSuccessed)
                {
                    // A failed history write is only logged, because the save itself succeeded and
                    // the view still leaves edit mode.
                    Logger.Error("添加\"" + history.Title + "\"纪录失败:" + historyResult.ErrorMessage, false);
                }
            }

            Editable = false;
            // Re-snapshotting the saved values means a later cancel, unload or DataContext change
            // restores what was saved, not the pre-edit state.
            createRollback();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (_rollback != null)
            {
                // The snapshot is kept after restoring, so repeated cancels restore the same
                // values.
                _rollback.rollback();
            }

            Editable = false;
        }

        private void createRollback()
        {
            if (_serviceInfo != null)
            {
                _rollback = new RollbackObject(_serviceInfo);
            }
        }
    }
}
