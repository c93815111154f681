/*
 * Code-behind for the function selection view. Its constructor only builds the layout declared in
 * the XAML.
 */
using AppService.VVM;
namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// SelectFunctionView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFunctionView
    {
        #region 构造函数

        public SelectFunctionView()
        {
            InitializeComponent();
        }

        #endregion
       
    }
}
