/*
 * Edits the VehicleOwner taken from the data context in place, with snapshot-based undo. Edit
 * switches to edit mode and snapshots the owner. OK saves through VehicleOwnerStore and, when the
 * snapshot reports changes, records an operation history entry. Cancel, unload and a data context
 * change all roll back to the snapshot. Editable drives which buttons are visible, and
 * ErrorMessage shows a failed save until the mode next switches.
 */
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace EvdaVo.Views
{
    public partial class VehicleOwnerEditView : UserControl
    {
        /// <summary>
        /// 编辑状态依赖属性
        /// </summary>
        public static readonly DependencyProperty EditableProperty = DependencyProperty.Register(
            "Editable", typeof(bool), typeof(VehicleOwnerEditView), new PropertyMetadata(false, onEditableChanged));

        public bool Editable
        {
            get
            {
                return (bool)GetValue(EditableProperty);
            }
            set
            {
                SetValue(EditableProperty, value);
            }
        }


        /// <summary>
        /// 编辑状态变化时切换按钮可见性
        /// </summary>
        private static void onEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This callback runs only when Editable actually changes value, so setting false while
            // it is already false leaves the buttons and ErrorMessage untouched.
            var view = d as VehicleOwnerEditView;
            // Any previous save error is cleared whenever the mode switches.
            view.ErrorMessage = string.Empty;
            if ((bool)e.NewValue)
            {
                view.edit.Visibility = Visibility.Collapsed;
                view.ok.Visibility = Visibility.Visible;
                view.cancel.Visibility = Visibility.Visible;
            }
            else
            {
                view.edit.Visibility = Visibility.Visible;
                view.ok.Visibility = Visibility.Collapsed;
                view.cancel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 错误消息依赖属性
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register(
            "ErrorMessage", typeof(string), typeof(VehicleOwnerEditView), new PropertyMetadata(string.Empty));

        public string ErrorMessage
        {
            get
            {
                return (string)GetValue(ErrorMessageProperty);
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }



        /// <summary>
        /// Snapshot of _vehicleOwner taken on Edit and after each successful save; it is null while
        /// there is nothing to roll back.
        /// </summary>
        private RollbackObject _rollback;
        private VehicleOwner _vehicleOwner;

        public VehicleOwnerEditView()
        {
            InitializeComponent();
            this.DataContextChanged += View_DataContextChanged;
            this.Unloaded += View_Unloaded;

            // Applies the initial data-context state, which disables edit when no VehicleOwner is
            // present yet; the default event args are never read.
            View_DataContextChanged(null, default(DependencyPropertyChangedEventArgs));
        }
        /// <summary>
        /// 当数据变化时回滚未保存内容，并根据数据设置编辑按钮是否可用
        /// </summary>
        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsaved edits to the previous owner are reverted before the view switches to the new
            // one.
            Cancel_Click(null, null);
            // The snapshot of the previous object is dropped, so no later cancel or unload rolls it back again.
            _rollback = null;
            _vehicleOwner = this.DataContext as VehicleOwner;
            // Edit stays disabled without an owner, so Edit_Click always creates a snapshot before
            // the OK button can appear.
            edit.IsEnabled = _vehicleOwner!= null ;
        }

        /// <summary>
        /// 控件卸载时事件
        /// </summary>
        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
           // Leaving the visual tree discards unsaved changes the same way Cancel does.
           Cancel_Click(sender ,e);
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
           Editable = true;

           // The snapshot holds the pre-edit values so that Cancel can restore them.
           createRollback();
        }

        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            //获取回滚修改值
            var changesInfo = _rollback.GetChanges();
            // If the update fails, edit mode and the snapshot stay as they are, so the user can
            // correct the input or cancel back to the old values.
            var updateResult =await  VehicleOwnerStore.Instance.Update(_vehicleOwner);
            if (!updateResult.IsSuccessed) 
            {
                ErrorMessage = updateResult.ErrorMessage;return;
            }
     
            //如果修改内容包含信息,加入操作日志
            if (!string.IsNullOrEmpty(changesInfo))
            {
                var operateHistory = new OperateHistory
                {
                    VehicleId = _vehicleOwner.VehicleId,
                    Title = "车主信息修改",
                    Content = changesInfo,
                    OperateTime = DateTime.Now,
                    Operator = Authentication.CurrentUser.FullName,
                    OperateType = OperateType.Update
                }; 
                // A failed history insert is only logged; the owner update has already succeeded,
                // and edit mode still ends.
                var result = await  OperateHistoryStore.Instance.InsertOperatedHistory(operateHistory);
                if (!result.IsSuccessed)
                { 
                    Logger.Error("添加\""+operateHistory.Title+"\"纪录失败:"+result.ErrorMessage);
                }
            }

            // Leaving edit mode also clears ErrorMessage through onEditableChanged.
            Editable = false;
            // A fresh snapshot of the saved values replaces the old one, so a later cancel or
            // unload restores what was saved, not the pre-edit values.
            createRollback();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (_rollback != null)
            {          //存在回滚内容时回滚
                _rollback.rollback();
            }
            // Cancel ends edit mode even when there is no snapshot.
            Editable = false;
        }

        /// <summary>
        /// 创建一个回滚内容
        /// </summary>
        private void createRollback()
        {
            // With no owner, any earlier snapshot is kept unchanged.
            if (_vehicleOwner != null)
            {
                _rollback = new RollbackObject(_vehicleOwner);
            }
        }
    }
}
