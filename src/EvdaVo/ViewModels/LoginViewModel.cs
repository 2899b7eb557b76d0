/*
 * Drives the login window: it remembers local users, checks for updates, signs in, loads vehicle
 * data and then hands over to the main window. At construction, known users are read from an XML
 * settings file into a dictionary. Picking a user name fills in that user's saved password and
 * remember flag from the dictionary. After the view loads, an update check runs first and may end
 * the program; after it, the most recent user is preselected. Login connects to the vehicle
 * server, authenticates, saves the user list and loads data in a fixed order, and only then swaps
 * the login window for the main one.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Caliburn.Micro;
using Telerik.Windows.Controls;
using System.Windows.Input;
using AlreTraUI;
using EvdaVo.Models;
using AlreTraServiceSystem.DomainModel;
using ClientServer;
using AlreTraUtils;
using System.Diagnostics;
using EvdaVo.Views;
using AlreTraCommon;

namespace EvdaVo.ViewModels
{
    [Export(typeof(IShell))]
    public class LoginViewModel : PropertyChangedBase, IShell
    {
        /// <summary>
        /// One remembered account as stored in the XML file. LastLoginTime orders the name list,
        /// and Password is kept only when RemenberPassword is set.
        /// </summary>
        private class LocalUser
        {
            public string UserName { get; set; }

            public string Password { get; set; }

            public DateTime LastLoginTime { get; set; }

            public bool RemenberPassword { get; set; }
        }

        private string _userDataFilePath = AppDomain.CurrentDomain.BaseDirectory + "Settings\\userData.xml";

        /// <summary>
        /// Keyed by user name, so each name appears once. It is the source for both UserNameList
        /// and the fields filled in by the UserName setter.
        /// </summary>
        private Dictionary<string, LocalUser> _userDic = new Dictionary<string, LocalUser>();

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyOfPropertyChange(() => UserName);

                // Choosing a known name restores its saved password and flag. Any other name
                // clears both, so a newly typed name never keeps the previous user's password.
                if (_userDic.ContainsKey(UserName))
                {
                    Password = _userDic[UserName].Password;
                    RemenberPassword = _userDic[UserName].RemenberPassword;
                }
                else
                {
                    Password = "";
                    RemenberPassword = false;
                }
            }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyOfPropertyChange(() => Password);
            }
        }

        private bool _remenberPassword;
        public bool RemenberPassword
        {
            get { return _remenberPassword; }
            set
            {
                _remenberPassword = value;
                NotifyOfPropertyChange(() => RemenberPassword);
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; NotifyOfPropertyChange(() => IsBusy); }
        }

        private string _busyContent;
        public string BusyContent
        {
            get { return _busyContent; }
            set { _busyContent = value; NotifyOfPropertyChange(() => BusyContent); }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; NotifyOfPropertyChange(() => ErrorMessage); }
        }

        private LoginView _view;

        public IEnumerable<string> UserNameList
        {
            get
            {
                // Newest login first, so the first entry is the user who signed in last. ToArray
                // takes a snapshot of the dictionary at the time of reading.
                return _userDic.Values.OrderByDescending(u => u.LastLoginTime).Select(u => u.UserName).ToArray();
            }
        }

        public LoginViewModel()
        {
            initUserDic();
        }

        public async void ViewLoaded(LoginView view)
        {
            _view = view;
            // Shutdown is explicit: closing this window without a login ends the program.
            _view.Closed += exitOnClose;

            // The update check runs to completion before the most recently used name is
            // preselected.
            await checkUpdate();
            UserName = UserNameList.FirstOrDefault();
        }

        public void KeyDown(KeyEventArgs eventArgs)
        {
            if (eventArgs.Key == Key.Return)
            {
                Login();
            }
        }

        public async void Login()
        {
            // Clears any message from an earlier attempt before validation can set a new one.
            ErrorMessage = String.Empty;

            if (!checkFieldValid())
            {
                return;
            }

            IsBusy = true;
            BusyContent = "正在登录……";

            // Each failure path below sets its message and turns IsBusy off before returning, so
            // the form is usable again for another try.
            bool result = await IoC.Get<Server>("VehicleServer").Run();
            if (!result)
            {
                ErrorMessage = "无法连接到车辆服务器";
                IsBusy = false;
                return;
            }

            Result loginResult = await Authentication.Login(UserName, Password);
            if (!loginResult.IsSuccessed)
            {
                ErrorMessage = "登录失败：" + loginResult.ErrorMessage;
                IsBusy = false;
                return;
            }

            // Saved right after authentication succeeds, so the user list and LastLoginTime are
            // written even if the data loading below fails.
            saveUser();

            BusyContent = "正在加载数据……";
            await VehicleTypeManager.Instance.InitAsync();

            // Groups load only if vehicles loaded. The same variable then holds whichever result
            // failed, so one check covers both steps.
            Result vehicleManagerResult = await VehicleManager.Instance.InitDataAsync();
            if (vehicleManagerResult.IsSuccessed)
            {
                vehicleManagerResult = await VehicleGroupManager.Instance.InitDataAsync();
            }

            if (!vehicleManagerResult.IsSuccessed)
            {
                ErrorMessage = "加载数据失败：" + vehicleManagerResult.ErrorMessage;
                IsBusy = false;
                return;
            }

            // Started only once types, vehicles and groups have loaded.
            Models.AlarmManager.Instance.Init();
            DynamicDataCenter.Instance.Start();
            LocationReportStore.Instance.SubscribeVehicles();

            IsBusy = false;
            // Unhooked first so that closing the login window after a successful login does not
            // trigger exitOnClose.
            _view.Closed -= exitOnClose;
            _view.Close();
            showMainWindow();
        }

        private void exitOnClose(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private async void showMainWindow()
        {
            // Waits 200 ms after the login window is closed. It then builds the main view model
            // and fills its imports from the container exported in the bootstrapper.
            await Util.Delay(200);
            var mainViewModel = new MainViewModel();
            IoC.Get<CompositionContainer>().ComposeParts(mainViewModel);
            
            var windowManager = IoC.Get<IWindowManager>();
            windowManager.ShowWindow(mainViewModel, null, null);
        }

        private bool checkFieldValid()
        {
            // Whitespace-only values count as empty. The first failing field sets the message
            // shown to the user.
            if (String.IsNullOrWhiteSpace(UserName))
            {
                ErrorMessage = "用户名不能为空";
                return false;
            }

            if (String.IsNullOrWhiteSpace(Password))
            {
                ErrorMessage = "密码不能为空";
                return false;
            }

            return true;
        }

        private async Task checkUpdate()
        {
            IsBusy = true;
            BusyContent = "正在检查更新……";

            Result updateResult = await UpdateHelper.CheckedUpdate();
            if (updateResult.IsSuccessed)
            {
                try
                {
                    string clientFolderPath = AppDomain.CurrentDomain.BaseDirectory;
                    // The updater path is the part of the base directory before "Release" plus
                    // Update\Update.exe. If "Release" is absent, IndexOf gives -1, Substring
                    // throws, and the catch below logs it.
                    string updateFileFullPath = clientFolderPath.Substring(0, clientFolderPath.IndexOf("Release")) + "Update\\Update.exe";
                    if (File.Exists(updateFileFullPath))
                    {
                        // Arguments are one comma-joined string: download URL, executable name,
                        // then version.
                        System.Diagnostics.Process.Start(updateFileFullPath, UpdateHelper.UpdateFileURL + ",EvdaVo.exe,"+UpdateHelper.Version);
                        // Only a started updater ends the program; otherwise the error is logged
                        // and login goes on.
                        System.Windows.Application.Current.Shutdown();
                    }
                    else
                    {
                        Logger.Error("更新错误，未找到更新程序:" + updateFileFullPath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("更新错误，错误消息:" + ex.Message);
                }
            }
            else
            {
                Logger.Error(updateResult.ErrorMessage);
            }

            IsBusy = false;
        }

        private void initUserDic()
        {
            _userDic.Clear();

            // Without a settings file, a single default entry is seeded and nothing is read.
            if (!File.Exists(_userDataFilePath))
            {
                var user = new LocalUser()
                {
                    UserName = "yanshi",
                    Password = "123456",
                    LastLoginTime = DateTime.Now,
                    RemenberPassword = true,
                };

                _userDic.Add(user.UserName, user);

                return;
            }

            // Each User element must carry all four attributes. A missing attribute or an
            // unparsable date or flag throws, and a repeated user name makes Add throw.
            XElement rootXEle = XElement.Load(_userDataFilePath);

            var userXEles = rootXEle.Elements("User");
            foreach (var userXEle in userXEles)
            {
                var user = new LocalUser()
                {
                    UserName = userXEle.Attribute("UserName").Value,
                    Password = unprotectPassword(userXEle.Attribute("Password").Value),
                    LastLoginTime = DateTime.Parse(userXEle.Attribute("LastLoginTime").Value),
                    RemenberPassword = bool.Parse(userXEle.Attribute("RemenberPassword").Value)
                };

                _userDic.Add(user.UserName, user);
            }
        }

        public void saveUser()
        {
            if (!_userDic.ContainsKey(UserName))
            {
                var user = new LocalUser()
                {
                    UserName = this.UserName,
                };

                _userDic.Add(user.UserName, user);
            }

            var userData = _userDic[this.UserName];
            userData.RemenberPassword = this.RemenberPassword;
            // An unchecked remember flag stores an empty password, which protectPassword writes as
            // an empty attribute.
            userData.Password = this.RemenberPassword ? this.Password : "";
            userData.LastLoginTime = DateTime.Now;

            XElement rootXEle = new XElement("Users");

            // The whole file is rewritten from the dictionary each time, so every known user is
            // kept, not only the one signing in.
            foreach (var user in _userDic.Values)
            {
                rootXEle.Add(new XElement("User", new XAttribute("UserName", user.UserName),
                                        new XAttribute("Password", protectPassword(user.Password)),
                                        new XAttribute("LastLoginTime", user.LastLoginTime),
                                        new XAttribute("RemenberPassword", user.RemenberPassword)));
            }

            string settingFolderPath = Path.GetDirectoryName(_userDataFilePath);
            if (!Directory.Exists(settingFolderPath))
            {
                Directory.CreateDirectory(settingFolderPath);
            }

            rootXEle.Save(_userDataFilePath);
        }

        private static string protectPassword(string password)
        {
            if (String.IsNullOrEmpty(password))
            {
                return "";
            }

            // Uses DPAPI with CurrentUser scope, so only the same Windows account can unprotect
            // the result. The Base64 text goes into the XML attribute.
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        private static string unprotectPassword(string storedPassword)
        {
            if (String.IsNullOrEmpty(storedPassword))
            {
                return "";
            }

            // A value that is not Base64, or that cannot be unprotected for this Windows account,
            // is returned as stored rather than failing the load. For example, an attribute
            // holding plain text comes back unchanged.
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(storedPassword), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return storedPassword;
            }
            catch (CryptographicException)
            {
                return storedPassword;
            }
        }
    }
}
