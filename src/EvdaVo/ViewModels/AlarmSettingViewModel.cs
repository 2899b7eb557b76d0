/*
 * Exposes the alarm setting items of the shared AlarmSettingManager instance for binding, reading
 * them from the manager on each get.
 */
using EvdaVo.Models;
using System.Collections.Generic;

namespace EvdaVo.ViewModels
{
    public class AlarmSettingViewModel : Caliburn.Micro.PropertyChangedBase
    {
        /// <summary>
        /// 获取报警设置列表
        /// </summary>
        public IEnumerable<AlarmSettingItem> AlarmSettingItemList
        {
            get 
            {
                return AlarmSettingManager.Instance.AlarmSettingItemList;
            }
        }
    }
}
