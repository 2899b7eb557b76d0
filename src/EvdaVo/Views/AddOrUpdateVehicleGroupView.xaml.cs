/*
 * A dialog adds a custom vehicle group when it is given no group, or renames the group it is
 * given. The name must not be empty before VehicleGroupManager is called. The window closes only
 * when the call succeeds.
 */
using AlreTraCommon;
using EvdaVo.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace EvdaVo.Views
{
    /// <summary>
    /// AddOrUpdateVehicleGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class AddOrUpdateVehicleGroupView : RadWindow
    {
        /// <summary>
        /// Stays null in add mode; otherwise it is the group being renamed, and it is updated in
        /// place when the rename succeeds.
        /// </summary>
        VehicleGroup _group;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddOrUpdateVehicleGroupView(VehicleGroup Group = null)
        {
            InitializeComponent();

            _group = Group;
            this.groupName.Text = _group == null ? "" : _group.GroupName;
            this.Header = _group == null ? "添加车组" : "更改车组";
        }

        /// <summary>
        /// 添加/更改车组
        /// </summary>
        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            // Clears the error from the previous attempt, so only the result of this click is
            // shown.
            this.error.Text = "";
            // This only rejects null or empty text, so a name made of spaces is still sent.
            if (string.IsNullOrEmpty(this.groupName.Text))
            {
                this.error.Text = "组名不能为空";
                return;
            }

            // Disabling the window while the request runs stops repeated clicks from sending
            // duplicate add or update calls.
            this.IsEnabled = false;
            Result result = null;
            if (_group == null)
            {
                result = await VehicleGroupManager.Instance.AddCustomGroup(this.groupName.Text);
            }
            else 
            {
                result = await VehicleGroupManager.Instance.UpdateVehicleGroup(_group.GroupId, this.groupName.Text);
            }

            this.IsEnabled = true;
            // The error text is shown before the success check, so a failure stays visible and the
            // window stays open for another try.
            this.error.Text = result.ErrorMessage;
            if (result.IsSuccessed)
            {
                if (_group != null)
                {
                    // The local object is updated only after the server has accepted the rename.
                    _group.GroupName = this.groupName.Text;
                }
                this.Close();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
