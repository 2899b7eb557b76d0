/*
 * Shows a VehicleBase taken from the DataContext with a read-only state and an editing state,
 * following the same snapshot-and-restore pattern as the service info view. Edit takes a
 * RollbackObject snapshot of the bound object. Cancel, unload and DataContext changes restore the
 * object from it. OK saves through VehicleBaseStore, logs an OperateHistory entry when values
 * differ, then ends edit mode and re-snapshots.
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
    public partial class VehicleBaseEditView : UserControl
    {
        public VehicleBaseEditView()
        {
            InitializeComponent();

            DataContextChanged += new DependencyPropertyChangedEventHandler(View_DataContextChanged);
            Unloaded += new RoutedEventHandler(View_Unloaded);

            // The handler is called by hand so a DataContext already set at construction is picked
            // up and the edit button is enabled or disabled to match.
            View_DataContextChanged(null, new DependencyPropertyChangedEventArgs());
        }

        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any pending edit on the previously bound vehicle is restored before the field
            // switches to the new object.
            Cancel_Click(null, null);
            // The snapshot of the previous object is dropped, so no later cancel or unload rolls it back again.
            _rollback = null;
            _vehicleBase = DataContext as VehicleBase;

            // Edit stays unavailable while no VehicleBase is bound, which keeps createRollback
            // from running without a target.
            edit.IsEnabled = (_vehicleBase != null);
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading with unsaved edits restores the snapshot, so the bound object does not
            // keep half-edited values.
            Cancel_Click(sender, e);
        }

        /// <summary>
        /// Holds the values to restore; replaced on each edit start and each successful save.
        /// </summary>
        RollbackObject _rollback;
        VehicleBase _vehicleBase;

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
                                        typeof(VehicleBaseEditView), 
                                        new PropertyMetadata(false, new PropertyChangedCallback(onEditableChanged)));

        /// <summary>
        /// ErrorMessage is cleared on every real change of Editable, so a save error disappears
        /// once the user cancels or starts a new edit.
        /// </summary>
        private static void onEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VehicleBaseEditView self = (d as VehicleBaseEditView);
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
                                        typeof(VehicleBaseEditView), 
                                        new PropertyMetadata(string.Empty));

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            Editable = true;
            // The snapshot is taken when the edit starts, so GetChanges and rollback compare
            // against the values before editing.
            createRollback();
        }

        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            // The comparison happens before the save, while the snapshot still reflects the
            // pre-edit state.
            string changes = _rollback.GetChanges();
            Result result = await VehicleBaseStore.Instance.Update(_vehicleBase);
            if (!result.IsSuccessed)
            {
                ErrorMessage = result.ErrorMessage;
                // The view keeps edit mode and the snapshot after a failed save, so the error
                // shows and cancel can still restore the old values.
                return;
            }
            
            if (!string.IsNullOrEmpty(changes))
            {
                // The history entry records the current user and local time along with the change
                // text produced by the snapshot.
                OperateHistory history = new OperateHistory() { VehicleId = _vehicleBase.VehicleId, Title = "车辆信息修改", Content = changes, OperateTime = DateTime.Now, Operator = Authentication.CurrentUser.FullName, OperateType = OperateType.VehicleBaseInfo };
                Result historyResult = await OperateHistoryStore.Instance.InsertOperatedHistory(history);
                if (!historyResult.IsSuccessed)
                {
                    // A history write failure is only logged and does not undo or block the
                    // completed save.
                    Logger.Error("添加\"" + history.Title + "\"纪录失败:" + historyResult.ErrorMessage, false);
                }
            }

            Editable = false;
            // The new snapshot makes the saved values the baseline for later cancels.
            createRollback();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (_rollback != null)
            {
                // Writes the snapshot values back into the bound vehicle; nothing happens if no
                // edit has started on it.
                _rollback.rollback();
            }

            Editable = false;
        }

        private void createRollback()
        {
            // When nothing is bound, no snapshot is created.
            if (_vehicleBase != null)
            {
                _rollback = new RollbackObject(_vehicleBase);
            }
        }

    }
}
