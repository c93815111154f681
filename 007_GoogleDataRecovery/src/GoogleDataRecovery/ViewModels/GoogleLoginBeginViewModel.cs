/*
 * Builds the login start page's view model, whose constructor points the shared static Google data
 * object at Instance().
 */
using UltData_Android.Functions.GoogleDataRecovery.Helper;

namespace GoogleDataRecovery.ViewModels {
    public class GoogleLoginBeginViewModel : ViewModelBase {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GoogleLoginBeginViewModel() {
            _googleClass = GoogleDriveCLR.AndroidGoogleDataClass.Instance();
        }
    }
}
